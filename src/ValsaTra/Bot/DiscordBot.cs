/*
 * Connects a Discord bot to the gateway, wires its connection, member and message events, and
 * keeps a desktop window's connect button and several saved data sets in step with what happens on
 * the server. RunBotAsync builds the client, command service and service provider, then logs in
 * and blocks forever while the event handlers do the work. Connect and disconnect handlers start
 * and stop shared timers and toggle window flags, and an unexpected disconnect can schedule an
 * automatic reconnect through the retry timer. Incoming messages flow through DM key capture,
 * per-user and per-server statistics, optional automatic translation, and finally mention-prefixed
 * command execution with a CleverBot fallback.
 */
using System;
using System.Threading.Tasks;
using Discord;
using Discord.WebSocket;
using Discord.Commands;
using Microsoft.Extensions.DependencyInjection;
using System.Reflection;
using Cleverbot.Net;
using ValsaTra.Utility;
using System.Windows;
using System.Timers;
using IBM.WatsonDeveloperCloud.LanguageTranslator.v2.Model;
using System.Collections.Generic;
using System.Linq;

namespace ValsaTra.Bot
{
    /// <summary>
    /// Holds the live Discord client plus cached references to the other bot singletons, and reacts
    /// to gateway events by updating stats, translating and dispatching commands.
    /// </summary>
    public class DiscordBot : m_Utility
    {
        /// <summary>
        /// Fires the reconnect check in M_RetryLogin_Elapsed; RunBotAsync arms it at 180000 ms (3
        /// minutes) and the disconnect handler re-arms it at 18000 ms (18 seconds).
        /// </summary>
        public System.Timers.Timer m_RetryLogin = new System.Timers.Timer();
        public DiscordSocketClient m_client;
        public CommandService m_Commands;
        public IServiceProvider m_Services;
        public SocketSelfUser m_Bot;
        /// <summary>
        /// Drives BotBase.Update every 100 ms while connected; stopped on disconnect.
        /// </summary>
        public Timer m_updateTimer = new Timer();
        /// <summary>
        /// Rotates the bot's playing status through the saved text list; started on connect unless
        /// the saved off switch is set.
        /// </summary>
        public Timer m_IsPlayingTimer = new System.Timers.Timer();
        public PersonalityInsightsAnalytics m_PI;
        public LanguageTransloationBase m_LTA;
        /// <summary>
        /// Set when an unexpected disconnect has scheduled a reconnect and cleared once the retry
        /// timer has asked the window to log in, so each disconnect causes at most one pending
        /// retry.
        /// </summary>
        public bool m_onTimeConnectBack;
        /// <summary>
        /// Counts successful gateway connections across reconnects, used only for the log wording.
        /// </summary>
        public int m_LoginCount;
        public bool m_Connected;
        /// <summary>
        /// Static handle to the running instance, assigned in Start.
        /// </summary>
        public static DiscordBot m_BotInstance;
        /// <summary>
        /// Bot token passed to LoginAsync; it must be filled in before RunBotAsync is called.
        /// </summary>
        public static string m_Token = "";
        public BotBase m_BotBase;

        /// <summary>
        /// Index of the status text last shown; M_IsPlayingTimer_Elapsed increments it before use
        /// and wraps it to 0.
        /// </summary>
        public int lastIsPlayingIndex = 0;
        public CleverBotBot m_CleverBot;

        /// <summary>
        /// Caches the singleton instances of the other bot parts; the event handlers below read
        /// m_BotBase, m_PI, m_LTA and m_CleverBot, which are assigned only here.
        /// </summary>
        public override void Start()
        {
            m_BotInstance = this;
            m_CleverBot = CleverBotBot.m_CleverBotInstance;
            m_BotBase = BotBase.m_BotBaseInstance;
            m_PI = PersonalityInsightsAnalytics.m_PIInstance;
            m_LTA = LanguageTransloationBase.m_LanguageInstance;
        }

        /// <summary>
        /// Builds the client and command pipeline, logs in, and then never returns, so callers
        /// should not await it on a thread they need back.
        /// </summary>
        public async Task RunBotAsync()
        {

            // All gateway intents are requested because the handlers read guild members, presence
            // status and message content.
            m_client = new DiscordSocketClient(new DiscordSocketConfig { GatewayIntents = GatewayIntents.All });
            m_Commands = new CommandService();


            // The client and command service are registered as singletons so command modules can
            // receive them through constructor injection.
            m_Services = new ServiceCollection()
                .AddSingleton(m_client)
                .AddSingleton(m_Commands)
                .BuildServiceProvider();

            // Removing before adding keeps exactly one subscription even if RunBotAsync is called
            // more than once on the same instance.
            m_RetryLogin.Elapsed -= new ElapsedEventHandler(M_RetryLogin_Elapsed);
            m_RetryLogin.Elapsed += new ElapsedEventHandler(M_RetryLogin_Elapsed);
            m_RetryLogin.Interval = 180000;
            m_RetryLogin.Enabled = true;
            m_RetryLogin.Start();


            m_client.Log += Logger;

            // Message handlers and command modules are registered before login so no early message
            // is missed.
            await RegisterCommandAsync();
            await m_client.LoginAsync(TokenType.Bot, m_Token, true);
            await m_client.StartAsync();

            m_client.Connected += M_client_Connected;
            m_client.Disconnected += m_ClientDisconnected;

            m_client.UserLeft += M_client_UserLeft;
            m_client.UserJoined += M_client_UserJoined;

            // A delay of -1 waits indefinitely, keeping the bot task alive while events run on the
            // client's own threads.
            await Task.Delay(-1);
        }

        /// <summary>
        /// Updates the joining server's stats record (creating it on first use), renames up to
        /// three configured counter channels, then persists all server stats.
        /// </summary>
        private async Task M_client_UserJoined(SocketGuildUser arg)
        {
            StatsData stats = m_BotBase.m_Stats.Find(x => x.ServerID == arg.Guild.Id);
            // Servers seen for the first time get a fresh stats record so counting starts from
            // this join.
            if (stats == null)
            {
                stats = new StatsData(arg.Guild.Id);
                BotBase.m_BotBaseInstance.m_Stats.Add(stats);
            }

            stats.NewMemberToday++;
            // A channel id of 0 means no counter channel is configured; a configured id whose
            // channel no longer exists is skipped by the null check.
            if (stats.newMemberCountChannel != 0)
            {
                SocketGuildChannel channel = arg.Guild.GetChannel(stats.newMemberCountChannel);
                if (channel != null)
                {
                    await channel.ModifyAsync(x =>
                    {
                        x.Name = "New User Today: " + stats.NewMemberToday.ToString();
                    });
                }
            }

            // Online means any status other than Offline; for example 42 members with 10 online
            // gives the channel name "42 User | 10 Online".
            stats.Members = arg.Guild.MemberCount;
            stats.OnlineCount = arg.Guild.Users.ToList().FindAll(x => x.Status != UserStatus.Offline).Count;
            if (stats.memberCountChannel != 0)
            {
                SocketGuildChannel channel = arg.Guild.GetChannel(stats.memberCountChannel);
                if (channel != null)
                {
                    await channel.ModifyAsync(x =>
                    {
                        x.Name = (stats.Members.ToString() + " User | " + stats.OnlineCount.ToString() + " Online");
                    });
                }
            }

            stats.NewestMember = arg.Username;
            string NewestMember = "Newest User: " + stats.NewestMember;
            if (stats.newestMemberChannel != 0)
            {
                SocketGuildChannel channel = arg.Guild.GetChannel(stats.newestMemberChannel);
                if (channel != null)
                {
                    await channel.ModifyAsync(x =>
                    {
                        x.Name = NewestMember;
                    });
                }
            }

            // The whole stats list is saved under "serverStats" after every join, so counts
            // survive a restart.
            if (BotBase.m_BotBaseInstance.m_Stats != null)
            {
                SaveManager.Save(BotBase.m_BotBaseInstance.m_Stats, "serverStats");
            }
        }

        /// <summary>
        /// Same member and online recount as on join, but only the member count channel is renamed;
        /// the new-member counters are left unchanged.
        /// </summary>
        private async Task M_client_UserLeft(SocketGuild guild, SocketUser arg)
        {
            StatsData stats = m_BotBase.m_Stats.Find(x => x.ServerID == guild.Id);
            if (stats == null)
            {
                stats = new StatsData(guild.Id);
                BotBase.m_BotBaseInstance.m_Stats.Add(stats);
            }

            stats.Members = guild.MemberCount;
            stats.OnlineCount = guild.Users.ToList().FindAll(x => x.Status != UserStatus.Offline).Count;
            if (stats.memberCountChannel != 0)
            {
                SocketGuildChannel channel = guild.GetChannel(stats.memberCountChannel);
                if (channel != null)
                {
                    await channel.ModifyAsync(x =>
                    {
                        x.Name = (stats.Members.ToString() + " User | " + stats.OnlineCount.ToString() + " Online");
                    });
                }
            }

            if (BotBase.m_BotBaseInstance.m_Stats != null)
            {
                SaveManager.Save(BotBase.m_BotBaseInstance.m_Stats, "serverStats");
            }
        }

        /// <summary>
        /// Runs on a timer thread; it acts only when automatic retry is enabled in saved settings
        /// and a disconnect has set m_onTimeConnectBack, then asks the window to log in again and
        /// clears the flag.
        /// </summary>
        public void M_RetryLogin_Elapsed(object sender, ElapsedEventArgs e)
        {
            if ((bool)SaveManager.Load("retryLoginChecker"))
            {
                if (m_onTimeConnectBack)
                {
                    // The window must be marked as able to connect before loginToBot is called.
                    m_Utility.m_Window.m_CanConnect = true;
                    m_Utility.m_Window.loginToBot();
                    m_onTimeConnectBack = false;
                }
            }
        }

        /// <summary>
        /// Wraps LogoutAsync so the disconnect handler can start a logout without awaiting it.
        /// </summary>
        public async Task logOutBotAsync() => await m_client.LogoutAsync();

        /// <summary>
        /// Stops the timers, resets the window to its Connect state and, if the drop was not caused
        /// by the user's own Disconnect click and automatic retry is enabled, logs out and
        /// schedules one reconnect attempt.
        /// </summary>
        private Task m_ClientDisconnected(Exception arg)
        {
            m_updateTimer.Stop();
            m_IsPlayingTimer.Stop();
            m_Connected = false;
            m_Utility.m_Window.m_CanDisconnect = false;
            m_Utility.m_Window.m_CanConnect = true;
            // Window controls may only be changed on the UI thread, so the button updates are
            // queued through the WPF dispatcher instead of being set from the gateway thread.
            Application.Current.Dispatcher.BeginInvoke(new Action(
                () =>
                {
                    m_Utility.m_Window.m_ConnectOrSaveBtn.IsEnabled = true;
                }));
            Application.Current.Dispatcher.BeginInvoke(new Action(
                () =>
                {
                    m_Utility.m_Window.m_ConnectOrSaveBtn.Content = "Connect";
                }));

            // The window sets this flag when the user clicks Disconnect; in that case no retry is
            // scheduled and the flag is reset in the else branch so the next unexpected drop is
            // retried.
            if (m_Utility.m_Window.m_IsUserWhoClickTheDisconnectButton == false)
            {
                // The existence check comes first so the cast below only runs on a saved value.
                if (SaveManager.DataExist("retryLoginChecker"))
                {
                    if ((bool)SaveManager.Load("retryLoginChecker"))
                    {
                        // Skips scheduling when a retry is already pending, so repeated disconnect
                        // events do not stack retries.
                        if (m_onTimeConnectBack == false)
                        {
                            // The logout is started without waiting for it; the handler returns
                            // immediately.
                            logOutBotAsync().GetAwaiter();
                            m_onTimeConnectBack = true;
                            m_RetryLogin.Interval = 18000;
                            m_RetryLogin.Elapsed -= new ElapsedEventHandler(M_RetryLogin_Elapsed);
                            m_RetryLogin.Elapsed += new ElapsedEventHandler(M_RetryLogin_Elapsed);
                            m_RetryLogin.Enabled = true;
                            m_RetryLogin.Start();
                        }
                    }
                }
            }
            else
            {
                m_Utility.m_Window.m_IsUserWhoClickTheDisconnectButton = false;
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Marks the bot as connected: stops both retry timers, logs the login count, starts the
        /// status rotation and update timers, and switches the window button to Disconnect.
        /// </summary>
        private Task M_client_Connected()
        {
            m_RetryLogin.Stop();
            m_Utility.m_Window.m_RetryLoginBackdoor.Stop();
            m_LoginCount++;
            // Only the wording changes: a count of 1 logs "time", any higher count logs "times".
            if (m_LoginCount == 1)
            {
                Log("Sucessfully " + m_LoginCount.ToString() + " time logged in!");
            }
            else
            {
                Log("Sucessfully " + m_LoginCount.ToString() + " times logged in!");
            }
            // The bot's own user is cached here because later handlers compare message authors and
            // build the help hint from it.
            m_Bot = m_client.CurrentUser;
            if (!(bool)SaveManager.Load("isPlayingOffSwitch"))
            {
                m_IsPlayingTimer.Enabled = true;
                // The window interval is in seconds and timers take milliseconds, so 2.5 becomes
                // 2500.
                m_IsPlayingTimer.Interval = Math.Round(m_Utility.m_Window.m_IsPlayingInterval * 1000);
                // Detaching before attaching prevents duplicate handlers after each reconnect,
                // since this handler runs on every connection.
                m_IsPlayingTimer.Elapsed -= M_IsPlayingTimer_Elapsed;
                m_IsPlayingTimer.Elapsed += M_IsPlayingTimer_Elapsed;
                m_IsPlayingTimer.Start();
            }

            m_updateTimer.Interval = 100;
            // BotBase.Update is attached once per connection in the same remove-then-add way.
            m_updateTimer.Elapsed -= BotBase.m_BotBaseInstance.Update;
            m_updateTimer.Elapsed += BotBase.m_BotBaseInstance.Update;
            m_updateTimer.Start();
            m_Connected = true;
            // Records the moment of connection on the window.
            m_Utility.m_Window.now = DateTime.Now;
            m_Utility.m_Window.m_CanDisconnect = true;
            Application.Current.Dispatcher.BeginInvoke(new Action(
                () =>
                {
                    m_Utility.m_Window.m_ConnectOrSaveBtn.IsEnabled = true;
                }));
            Application.Current.Dispatcher.BeginInvoke(new Action(
                () =>
                {
                    m_Utility.m_Window.m_ConnectOrSaveBtn.Content = "Disconnect";
                }));
            return Task.CompletedTask;
        }

        /// <summary>
        /// Shows the next saved status text on each tick; nothing happens when the list is missing
        /// or empty.
        /// </summary>
        public void M_IsPlayingTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            int count = 0;
            List<object> text = (List<object>)SaveManager.Load("isPlayingTextList");
            if (text == null || text.Count == 0) { return; }
            count = text.Count;

            // With three texts the sequence after start is index 1, 2, 0, 1; with one text the
            // index wraps straight back to 0, and a shortened list is also caught by the wrap
            // check.
            lastIsPlayingIndex++;
            if (lastIsPlayingIndex > count - 1)
            {
                lastIsPlayingIndex = 0;
            }
            // The status update is started without being awaited so the timer thread is not
            // blocked.
            m_client.SetGameAsync(text[lastIsPlayingIndex].ToString()).GetAwaiter();
        }

        /// <summary>
        /// Forwards the client's internal log messages to the window log.
        /// </summary>
        private Task Logger(LogMessage arg)
        {
            Log(arg.Message);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Both new and edited messages are routed to handlers, then every command module in the
        /// entry assembly is loaded with the shared service provider.
        /// </summary>
        public async Task RegisterCommandAsync()
        {
            m_client.MessageReceived += HandleCommandAsnc;
            m_client.MessageUpdated += HandleCommandUpdatedAsync;
            await m_Commands.AddModulesAsync(Assembly.GetEntryAssembly(), m_Services);
        }

        /// <summary>
        /// Edited messages only go through command execution; no stats, translation or CleverBot
        /// fallback happens for edits, and bot authors are ignored.
        /// </summary>
        private async Task HandleCommandUpdatedAsync(Cacheable<IMessage, ulong> arg1, SocketMessage arg2, ISocketMessageChannel arg3)
        {
            SocketUserMessage message = arg2 as SocketUserMessage;
            ulong bot_Id = m_client.CurrentUser.Id;
            if (message == null || message.Author.IsBot)
            {
                return;
            }

            // argPos is passed by reference so the helper can set where the command text starts,
            // and ExecuteAsync then parses from that position.
            int argPos = 0;
            bool hasPrefix = false;
            // A message counts as addressed to the bot only if one of the ids extracted from its
            // text equals the bot's own id, which acts as the command prefix.
            foreach (string id in GetIDFromMassage(message.Content, ref argPos, bot_Id))
            {
                if (id == bot_Id.ToString())
                {
                    hasPrefix = true;
                }
            }

            if (hasPrefix)
            {
                var context = new SocketCommandContext(m_client, message);

                var result = await m_Commands.ExecuteAsync(context, argPos, m_Services);
                if (!result.IsSuccess)
                {
                    Log(result.ErrorReason);
                }
            }

        }

        /// <summary>
        /// Handles every new message in stages: DM replies that complete a pending key login,
        /// per-user and per-server message stats, optional translation in configured channels, and
        /// finally mention-prefixed commands with a CleverBot fallback.
        /// </summary>
        private async Task HandleCommandAsnc(SocketMessage arg)
        {
            // DMs are detected by the exact channel type; guild-only steps below depend on this
            // because context.Guild is used there.
            bool isChannelDM = arg.Channel.GetType() == typeof(SocketDMChannel);
            SocketUserMessage massage = arg as SocketUserMessage;
            if (massage == null) { return; }
            ulong bot_Id = m_client.CurrentUser.Id;
            var context = new SocketCommandContext(m_client, massage);

            if (isChannelDM == true)
            {
                // A DM is treated as a login reply only if this author is the last user who
                // requested a key login for some server.
                APIStore u = BotBase.m_BotBaseInstance.m_API.Find(x => x.LastRequestedUser == arg.Author.Id);
                if (u != null)
                {
                    // The user must still be a member of the server that requested the key,
                    // otherwise the DM is ignored.
                    SocketGuildUser user = m_client.GetGuild(u.ServerID)?.GetUser(arg.Author.Id);
                    if (user != null)
                    {
                        if (u.CleverLogInIsWaiting == true || u.TranslationLoginIsWaiting == true)
                        {
                            // While a CleverBot key is awaited, the whole DM text is stored as the
                            // key for that server's record.
                            if (u.CleverLogInIsWaiting == true)
                            {
                                u.CleverBotKey = massage.Content;
                                u.haveLoggedInWithClever = true;
                                await arg.Author.SendMessageAsync("Thank you for Updating your Clever API Key!");
                                u.CleverLogInIsWaiting = false;
                            }
                            if (u.TranslationLoginIsWaiting == true)
                            {
                                // Translation login is a two-step exchange: State 0 stores the DM
                                // text as the user name and asks for the password, State 1 stores
                                // the next DM as the password and finishes.
                                bool havePicked = false;
                                if (u.State == 0)
                                {
                                    // havePicked stops one message from filling both steps,
                                    // because the State 0 branch sets State to 1 before the State
                                    // 1 check runs.
                                    if (havePicked == false)
                                    {
                                        u.TranslatorUserName = massage.Content;
                                        havePicked = true;
                                        u.State = 1;
                                        await arg.Author.SendMessageAsync("**Your Password now.**");
                                    }
                                }
                                if (u.State == 1)
                                {
                                    if (havePicked == false)
                                    {
                                        u.TranslatorPassword = massage.Content;
                                        havePicked = true;
                                        await arg.Author.SendMessageAsync("Thank you for Updating your Translation API!");
                                        u.State = 0;
                                        u.haveLoggedInWithTranslation = true;
                                        u.TranslationLoginIsWaiting = false;
                                    }
                                }
                            }

                            // The API records are saved after any captured value so keys persist
                            // across restarts.
                            SaveManager.Save(BotBase.m_BotBaseInstance.m_API, "API");
                        }
                    }

                }
            }

            if (isChannelDM == false)
            {
                //Record Message data.
                UserSave user2 = m_BotBase.GetUser(massage.Author.Id, context.Guild.Id);
                // A user is tracked per server, so the same person in two servers gets two
                // records.
                if (user2 == null)
                {
                    user2 = new UserSave(massage.Author.Username, massage.Author.Id, context.Guild.Id);
                    m_BotBase.m_User.Add(user2);
                }
                user2.RecordMessage(massage.Content);
                user2.serverName = context.Guild.Name;

                // Below 100 recorded messages a personality test is queued every 50th message;
                // from 100 on only every 100th, for example at 50, 100, 200 and 300.
                if (user2.messageCount < 100)
                {
                    if (user2.messageCount % 50 == 0)
                    {//Will run PersonalityInsights Test if the moduel is open.
                        // Queuing also needs the window option enabled, the user's server setting
                        // enabled and more than 100 recorded words.
                        if (m_Utility.m_Window.m_PersonalityTestChecked == true && user2.inServerEnabled == true)
                        {
                            if (user2.wordsCount > 100)
                            {
                                // For bot authors no DM channel is opened; for others a DM channel
                                // is created so the result can be sent privately.
                                if (massage.Author.IsBot == true)
                                {
                                    m_PI.m_Awaiter.Add(new PIAwater(user2, massage, true, null));
                                }
                                else
                                {
                                    m_PI.m_Awaiter.Add(new PIAwater(user2, massage, false, await massage.Author.CreateDMChannelAsync()));
                                }

                            }
                        }
                    }
                }
                else
                {
                    if (user2.messageCount % 100 == 0)
                    {//Will run PersonalityInsights Test if the moduel is open.
                        if (m_Utility.m_Window.m_PersonalityTestChecked == true && user2.inServerEnabled == true)
                        {
                            if (user2.wordsCount > 100)
                            {
                                if (massage.Author.IsBot == true)
                                {
                                    m_PI.m_Awaiter.Add(new PIAwater(user2, massage, true, null));
                                }
                                else
                                {
                                    m_PI.m_Awaiter.Add(new PIAwater(user2, massage, false, await massage.Author.CreateDMChannelAsync()));
                                }

                            }
                        }
                    }
                }

                //Record Guild message data.
                StatsData stat = m_BotBase.m_Stats.Find(x => x.ServerID == context.Guild.Id);
                // Every guild message increments the server's daily message counter, and the full
                // stats list is saved each time.
                if (stat == null)
                {
                    stat = new StatsData(context.Guild.Id);
                    BotBase.m_BotBaseInstance.m_Stats.Add(stat);
                }
                stat.NewMessagesToday++;
            
                if (BotBase.m_BotBaseInstance.m_Stats != null)
                {
                    SaveManager.Save(BotBase.m_BotBaseInstance.m_Stats, "serverStats");
                }
            }

            // Translation runs only in guilds, only when enabled in the window, and never for the
            // bot's own messages; messages from other bots are still translated.
            if (m_Utility.m_Window.m_SpellCheckerChecked == true && isChannelDM == false)
            {
                if (context.User.Id != m_Bot.Id)
                {
                    foreach (LanguageSave l in m_BotBase.m_Translation)
                    {
                        if (l.ServerID == context.Guild.Id)
                        {
                            foreach (LanguageCode languageChannel in l.Channels)
                            {
                                // Only channels listed for this server are translated, and a
                                // language code of "off" disables a listed channel.
                                if (languageChannel.channelID == massage.Channel.Id) // check the channel is get listen to.
                                {
                                    if (languageChannel.langugeCode != "off") // make sure it is not turn off. 
                                    {
                                        // The translator credentials are taken from the server's
                                        // API record and must have completed the login exchange.
                                        APIStore u = BotBase.m_BotBaseInstance.m_API.Find(x => x.ServerID == context.Guild.Id);
                                        if (u != null)
                                        {
                                            if (u.haveLoggedInWithTranslation == true)
                                            {
                                                // Detects the message language; the error marker
                                                // string returned here means the service call
                                                // failed.
                                                string incomeLanguageCode = m_LTA.IdentifyLanguage(massage.Content, u.TranslatorUserName, u.TranslatorPassword);
                                                if (incomeLanguageCode == "APIERROR@!$+#")
                                                {
                                                    var log = BotBase.m_BotBaseInstance.m_LogChannels.Find(x => x.ServerID == context.Guild.Id);
                                                    // The credential error is reported only when the
                                                    // server has a log channel configured.
                                                    if (log != null)
                                                    {
                                                        await (m_client.GetGuild(log.ServerID).GetChannel(log.ChannelID) as ISocketMessageChannel).SendMessageAsync("**ERROR:** It looks like your Translation Code is not Valid.");
                                                    }
                                                }
                                                // No translation happens when the message is already
                                                // in the channel's target language, detected as
                                                // "zh", undetected (empty), or when detection
                                                // failed.
                                                if (incomeLanguageCode != languageChannel.langugeCode && //make sure they are not the same.
                                                    incomeLanguageCode != "zh" &&
                                                    incomeLanguageCode != string.Empty &&
                                                    incomeLanguageCode != "APIERROR@!$+#")
                                                {
                                                    // Each supported target code maps to its own
                                                    // translate call; the nine codes are en, ar, fr, de,
                                                    // it, ja, pt, ko and es, and any other code produces
                                                    // no reply.
                                                    if (languageChannel.langugeCode == "en")
                                                    {
                                                        string newMassesge = m_LTA.TranslateToEnglsch(massage.Content, incomeLanguageCode, u.TranslatorUserName, u.TranslatorPassword);
                                                        if (newMassesge != "APIERROR@!$+#")
                                                        {
                                                            // The reply quotes the original text and the
                                                            // translation together, and is sent through
                                                            // MessageDelay with a value of 200.
                                                            new MessageDelay().Execute(200, "`Original:`" + context.Message.Content + "\n`Translated:` " + newMassesge, massage);
                                                        }
                                                    }
                                                    if (languageChannel.langugeCode == "ar")
                                                    {
                                                        string newMassesge = m_LTA.TranslateToArabic(massage.Content, incomeLanguageCode, u.TranslatorUserName, u.TranslatorPassword);
                                                        if (newMassesge != "APIERROR@!$+#")
                                                        {
                                                            new MessageDelay().Execute(200, "`Original:`" + context.Message.Content + "\n`Translated:` " + newMassesge, massage);
                                                        }
                                                    }
                                                    if (languageChannel.langugeCode == "fr")
                                                    {
                                                        string newMassesge = m_LTA.TranslateToFrench(massage.Content, incomeLanguageCode, u.TranslatorUserName, u.TranslatorPassword);
                                                        if (newMassesge != "APIERROR@!$+#")
                                                        {
                                                            new MessageDelay().Execute(200, "`Original:`" + context.Message.Content + "\n`Translated:` " + newMassesge, massage);
                                                        }
                                                    }
                                                    if (languageChannel.langugeCode == "de")
                                                    {
                                                        string newMassesge = m_LTA.TranslateToGerman(massage.Content, incomeLanguageCode, u.TranslatorUserName, u.TranslatorPassword);
                                                        if (newMassesge != "APIERROR@!$+#")
                                                        {
                                                            new MessageDelay().Execute(200, "`Original:`" + context.Message.Content + "\n`Translated:` " + newMassesge, massage);
                                                        }
                                                    }
                                                    if (languageChannel.langugeCode == "it")
                                                    {
                                                        string newMassesge = m_LTA.TranslateToItalian(massage.Content, incomeLanguageCode, u.TranslatorUserName, u.TranslatorPassword);
                                                        if (newMassesge != "APIERROR@!$+#")
                                                        {
                                                            new MessageDelay().Execute(200, "`Original:`" + context.Message.Content + "\n`Translated:` " + newMassesge, massage);
                                                        }
                                                    }
                                                    if (languageChannel.langugeCode == "ja")
                                                    {
                                                        string newMassesge = m_LTA.TranslateToJapanese(massage.Content, incomeLanguageCode, u.TranslatorUserName, u.TranslatorPassword);
                                                        if (newMassesge != "APIERROR@!$+#")
                                                        {
                                                            new MessageDelay().Execute(200, "`Original:`" + context.Message.Content + "\n`Translated:` " + newMassesge, massage);
                                                        }
                                                    }
                                                    if (languageChannel.langugeCode == "pt")
                                                    {
                                                        string newMassesge = m_LTA.TranslateToPortoguese(massage.Content, incomeLanguageCode, u.TranslatorUserName, u.TranslatorPassword);
                                                        if (newMassesge != "APIERROR@!$+#")
                                                        {
                                                            new MessageDelay().Execute(200, "`Original:`" + context.Message.Content + "\n`Translated:` " + newMassesge, massage);
                                                        }
                                                    }
                                                    if (languageChannel.langugeCode == "ko")
                                                    {
                                                        string newMassesge = m_LTA.TranslateToKorean(massage.Content, incomeLanguageCode, u.TranslatorUserName, u.TranslatorPassword);
                                                        if (newMassesge != "APIERROR@!$+#")
                                                        {
                                                            new MessageDelay().Execute(200, "`Original:`" + context.Message.Content + "\n`Translated:` " + newMassesge, massage);
                                                        }
                                                    }
                                                    if (languageChannel.langugeCode == "es")
                                                    {
                                                        string newMassesge = m_LTA.TranslateToSpanish(massage.Content, incomeLanguageCode, u.TranslatorUserName, u.TranslatorPassword);
                                                        if (newMassesge != "APIERROR@!$+#")
                                                        {
                                                            new MessageDelay().Execute(200, "`Original:`" + context.Message.Content + "\n`Translated:` " + newMassesge, massage);
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                }
            }

            // From here on, bot-authored messages are excluded, so bots can never trigger
            // commands.
            if (massage == null || massage.Author.IsBot) { return; }

            int argPos = 0;
            bool hasPrefix = false;
            foreach (string id in GetIDFromMassage(massage.Content, ref argPos, bot_Id))
            {
                if (id == bot_Id.ToString())
                {
                    hasPrefix = true;
                }
            }

            // Messages without a mention of the bot are not treated as commands at all.
            if (hasPrefix)
            {
                var result = await m_Commands.ExecuteAsync(context, argPos, m_Services);
                if (!result.IsSuccess)
                {
                    // When no command matches, the text may instead go to CleverBot; any exception
                    // in that lookup is logged and the normal error path continues.
                    try
                    {
                        if (m_Utility.m_Window.m_CleverBotChecked == true && isChannelDM == false)
                        {
                            // The fallback applies only in guild channels that the server has
                            // subscribed to CleverBot and only after its key login has completed.
                            foreach (ServerSave s in m_BotBase.m_CleverBotSubsciber)
                            {
                                if (s.serverID == context.Guild.Id)
                                {
                                    foreach (ulong CleverChannelID in s.channelIDs)
                                    {
                                        if (CleverChannelID == massage.Channel.Id)
                                        {
                                            APIStore u = BotBase.m_BotBaseInstance.m_API.Find(x => x.ServerID == context.Guild.Id);
                                            if (u != null)
                                            {
                                                if (u.haveLoggedInWithClever == true)
                                                {
                                                    string askingMessage = "";
                                                    // Copies the text after the prefix; for example if
                                                    // argPos is 7 for "<@123> hello", askingMessage
                                                    // becomes "hello".
                                                    for (int i = argPos; i < massage.Content.Length; i++)
                                                    {
                                                        askingMessage += massage.Content[i];
                                                    }
                                                    // The CleverBot reply is started without being
                                                    // awaited, and the return skips the error log and
                                                    // help hint.
                                                    m_CleverBot.SayToDiscord(askingMessage, massage, context.Guild.Id, u.CleverBotKey).GetAwaiter();
                                                    return;
                                                }
                                            }

                                        }
                                    }
                                }

                            }


                        }
                    }
                    catch (Exception e)
                    {
                        Log(e);
                    }
                    // Reached when the fallback did not handle the message: the failure reason is
                    // logged and a hint pointing to the help command is sent.
                    Log(result.ErrorReason);
                    new MessageDelay().Execute(200, "```Use @" + m_Bot.Username + " help```", massage);
                }
            }
        }
    }
}
