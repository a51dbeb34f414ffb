/*
 * Answers the help commands in a Discord channel with one embed per topic: a general menu that
 * points to the h-p, h-ai, h-l, h-m and h-t sub-menus, plus one sub-menu for each of those. Every
 * handler works the same way. It concatenates css-tagged code blocks of text, inserting the bot's
 * username from the static DiscordBot.m_BotInstance.m_Bot and, for the general, ping and AI menus,
 * alias lists from CommandNames. It then wraps that text in an embed with the bot as author and
 * sends it. The static bot instance must be set up before any of these commands runs, because each
 * handler dereferences it directly.
 */
using Discord;
using Discord.Commands;
using System.Threading.Tasks;

namespace ValsaTra.Modules
{
    /// <summary>
    /// Discord.Net builds a new instance of this module for each command it runs, so the names
    /// field below is created afresh per call and Context refers to the message that triggered that
    /// command.
    /// </summary>
    public class CommandHelp : ModuleBase<SocketCommandContext>
    {
        /// <summary>
        /// Supplies the alias text for the general, ping and AI menus; the log, message and
        /// translation menus spell out their aliases by hand, so renaming those commands means
        /// editing their strings here too.
        /// </summary>
        CommandNames names = new CommandNames();

        /// <summary>
        /// Any of the listed words triggers this menu; "help me" contains a space, so the whole
        /// two-word phrase must be typed for that alias to match.
        /// </summary>
        [Command("help"), Alias("help me", "helping", "commands", "command", "h", "halp")]
        public async Task GeneralHelpCommandAsync()
        {

            // Each "```css" opens a code block that Discord highlights as CSS, which gives the
            // lines colour; the text from GetHelpAlias is followed by a closing "```" appended
            // here, so it must not close the block itself or the fences would pair up wrongly. The
            // username is read at call time, so a renamed bot shows its new name.
            string HelpMenue = $"```css" +
                        $"\n" +
                        $"Mention the Bot by @{ValsaTra.Bot.DiscordBot.m_BotInstance.m_Bot.Username}\n" +
                        $"\n" +
                        $"Ping command help:                      h-p\n" +
                        $"Artificial Intelligence commands help:  h-ai\n" +
                        $"Log:                                    h-l\n" +
                        $"Create Message:                         h-m\n" +
                        $"Translation:                            h-t\n" +
                        $"```\n" +
                        $"```css\n" +
                        $"#You reach the help by this following aliases:\n" +
                        $"\n" +
                        names.GetHelpAlias() + "```" +
                        $"\n" +
                        $"\n" +
                        $"***{ValsaTra.Bot.DiscordBot.m_BotInstance.m_Bot.Username} was created by botmaker#0000***";

            // A fresh builder per call keeps the menus independent; each one sets title, author,
            // description, footer and colour before Build produces the embed that SendMessageAsync
            // takes.
            EmbedBuilder embed = new EmbedBuilder();
            embed.WithTitle("Welcome to the help Menu:");
            // The avatar URL is requested at 128 pixels with ImageFormat.Auto, which picks an
            // animated format for an animated avatar and a still one otherwise.
            embed.WithAuthor(ValsaTra.Bot.DiscordBot.m_BotInstance.m_Bot.Username, ValsaTra.Bot.DiscordBot.m_BotInstance.m_Bot.GetAvatarUrl(Discord.ImageFormat.Auto, 128));
            embed.WithDescription(HelpMenue);
            // An empty footer builder sets no footer text, so nothing shows under the embed.
            embed.Footer = new EmbedFooterBuilder();
            // The float constructor scales each channel by 255, so 0.1 gives about 25 for red,
            // green and blue, a near-black sidebar; every menu uses the same value.
            embed.Color = new Color(0.1f, 0.1f, 0.1f);
            // The plain text "help" is sent alongside the embed in the same message, and false
            // turns off text-to-speech.
            await Context.Channel.SendMessageAsync("help", false, embed.Build());
        }

        /// <summary>
        /// Shows how to ping the bot; its alias list comes from CommandNames.GetPingAlias, so
        /// adding a ping alias there updates this menu without touching this file.
        /// </summary>
        [Command("h-p")]
        public async Task PingHelpCommandAsync()
        {

            // Unlike the general menu, this one also shows a full example: the bot mention
            // followed by ping.
            string HelpMenue = $"```css" +
                        $"\n" +
                        $"Mention the Bot by @{ValsaTra.Bot.DiscordBot.m_BotInstance.m_Bot.Username}\n" +
                        $"\n" +
                        $"The Ping command let you see if the Bot response.\n" +
                        $"\n" +
                        $"Just use @{ValsaTra.Bot.DiscordBot.m_BotInstance.m_Bot.Username} ping\n" +
                        $"```\n" +
                        $"```css\n" +
                        $"#You reach the command by this following aliases:\n" +
                        $"\n" +
                        names.GetPingAlias() + "```" +
                        $"\n" +
                        $"\n" +
                        $"***{ValsaTra.Bot.DiscordBot.m_BotInstance.m_Bot.Username} was created by botmaker#0000***";

            EmbedBuilder embed = new EmbedBuilder();
            embed.WithTitle("Welcome to the ping help Menu:");
            embed.WithAuthor(ValsaTra.Bot.DiscordBot.m_BotInstance.m_Bot.Username, ValsaTra.Bot.DiscordBot.m_BotInstance.m_Bot.GetAvatarUrl(Discord.ImageFormat.Auto, 128));
            embed.WithDescription(HelpMenue);
            embed.Footer = new EmbedFooterBuilder();
            embed.Color = new Color(0.1f, 0.1f, 0.1f);
            await Context.Channel.SendMessageAsync("ping help", false, embed.Build());
        }

        /// <summary>
        /// Describes the AI commands in three code blocks, one each for adding, removing and
        /// listing AI channels, each followed by that command's aliases from CommandNames.
        /// </summary>
        [Command("h-ai")]
        public async Task AIHelpCommandAsync()
        {

            // Each alias getter's output is followed by its own closing fence, and the next block
            // reopens with "```css", so the three lists render as separate boxes.
            string HelpMenue = $"```css" +
                        $"\n" +
                        $"Mention the Bot by @{ValsaTra.Bot.DiscordBot.m_BotInstance.m_Bot.Username}\n" +
                        $"\n" +
                        $"The AI gives you the option to talk with a Chatbot\n" +
                        $"\n" +
                        $"There are listeners who specially listen to a special channel\n" +
                        $"to trigger the AI in this special channel.\n" +
                        $"```\n" +
                        $"```css\n" +
                        $"AI-Add (Administrator only) is a command to opens \n" +
                        $"the AI function in this channel where its get called.\n" +
                        $"\n" +
                        $"#You reach the command by this following aliases:\n" +
                        $"\n" +
                        names.GetAIAddAlias() + "```" +
                        $"\n" +
                        $"```css\n" +
                        $"AI-Remove (Administrator only) is a command to remove \n" +
                        $"the AI function in this channel where its get called.\n" +
                        $"\n" +
                        $"#You reach the command by this following aliases:\n" +
                        $"\n" +
                        names.GetAIRemoveAlias() + "```" +
                        $"\n" +
                        $"```css\n" +
                        $"AI-List is a command to see all channels where \n" +
                        $"the AI function is active.\n" +
                        $"\n" +
                        $"#You reach the command by this following aliases:\n" +
                        $"\n" +
                        names.GetAIListAlias() + "```" +
                        $"\n" +
                        $"\n" +
                        $"***{ValsaTra.Bot.DiscordBot.m_BotInstance.m_Bot.Username} was created by botmaker#0000***";

            EmbedBuilder embed = new EmbedBuilder();
            embed.WithTitle("Welcome to the AI help Menu:");
            embed.WithAuthor(ValsaTra.Bot.DiscordBot.m_BotInstance.m_Bot.Username, ValsaTra.Bot.DiscordBot.m_BotInstance.m_Bot.GetAvatarUrl(Discord.ImageFormat.Auto, 128));
            embed.WithDescription(HelpMenue);
            embed.Footer = new EmbedFooterBuilder();
            embed.Color = new Color(0.1f, 0.1f, 0.1f);
            await Context.Channel.SendMessageAsync("AI help", false, embed.Build());
        }

        /// <summary>
        /// The aliases shown here, "log" and "Log Off", are typed in rather than read from
        /// CommandNames and correspond to the commands declared in CommandLog.
        /// </summary>
        [Command("h-l")]
        public async Task LogHelpCommandAsync()
        {

            string HelpMenue = $"```css" +
                        $"\n" +
                        $"Mention the Bot by @{ValsaTra.Bot.DiscordBot.m_BotInstance.m_Bot.Username}\n" +
                        $"\n" +
                        $"The Log command let watch what happens on your Server (Guild)" +
                        $"```\n" +
                        $"```css\n" +
                        $"The Log Command ( Administrator Only )\n" +
                        $"let you create a Log Channel.\n" +
                        $"You reach the command by this following aliases:\n" +
                        $"\n" +
                        $"log" +
                        $"```\n" +
                        $"```css\n" +
                        $"The Log Off Command ( Administrator Only )\n" +
                        $"let you delete the existing Log Channel.\n" +
                        $"#You reach the command by this following aliases:\n" +
                        $"\n" +
                        $"Log Off" +
                        $"```\n" +
                        $"\n" +
                        $"***{ValsaTra.Bot.DiscordBot.m_BotInstance.m_Bot.Username} was created by botmaker#0000***";

            EmbedBuilder embed = new EmbedBuilder();
            embed.WithTitle("Welcome to the Log help Menu:");
            embed.WithAuthor(ValsaTra.Bot.DiscordBot.m_BotInstance.m_Bot.Username, ValsaTra.Bot.DiscordBot.m_BotInstance.m_Bot.GetAvatarUrl(Discord.ImageFormat.Auto, 128));
            embed.WithDescription(HelpMenue);
            embed.Footer = new EmbedFooterBuilder();
            embed.Color = new Color(0.1f, 0.1f, 0.1f);
            await Context.Channel.SendMessageAsync("log help", false, embed.Build());
        }

        /// <summary>
        /// Points to the message create command, whose name is written out by hand in the text
        /// below.
        /// </summary>
        [Command("h-m")]
        public async Task MessageHelpCommandAsync()
        {

            string HelpMenue = $"```css" +
                        $"\n" +
                        $"Mention the Bot by @{ValsaTra.Bot.DiscordBot.m_BotInstance.m_Bot.Username}\n" +
                        $"\n" +
                        $"The Message Builder create a message for you which can be used as Announcement or Vote\n" +
                        $"You can create a Title, a Text, a Description and a Reaction which gets created in a defined Channel" +
                        $"```\n" +
                        $"```css\n" +
                        $"The message Command ( Administrator Only )\n" +
                        $"let you create a Message Builder and this builder will guide you each step to create a message.\n" +
                        $"You reach the command by this following aliases:\n" +
                        $"\n" +
                        $"message create" +
                        $"```\n" +
                        $"\n" +
                        $"***{ValsaTra.Bot.DiscordBot.m_BotInstance.m_Bot.Username} was created by botmaker#0000***";

            EmbedBuilder embed = new EmbedBuilder();
            embed.WithTitle("Welcome to the Message help Menu:");
            embed.WithAuthor(ValsaTra.Bot.DiscordBot.m_BotInstance.m_Bot.Username, ValsaTra.Bot.DiscordBot.m_BotInstance.m_Bot.GetAvatarUrl(Discord.ImageFormat.Auto, 128));
            embed.WithDescription(HelpMenue);
            embed.Footer = new EmbedFooterBuilder();
            embed.Color = new Color(0.1f, 0.1f, 0.1f);
            await Context.Channel.SendMessageAsync("message help", false, embed.Build());
        }

        /// <summary>
        /// The language codes listed here are display text only; nothing in this method checks
        /// them, so they must be kept in step with the codes the translation command accepts.
        /// </summary>
        [Command("h-t")]
        public async Task TranslationHelpCommandAsync()
        {

            string HelpMenue = $"```css" +
                        $"\n" +
                        $"Mention the Bot by @{ValsaTra.Bot.DiscordBot.m_BotInstance.m_Bot.Username}\n" +
                        $"\n" +
                        $"Translation will translate your test in a other language" +
                        $"```\n" +
                        $"```css\n" +
                        $"translation Command ( Administrator Only )\n" +
                        $"let you translate your Channel in a specific language.\n" +
                        $"You reach the command by this following aliases:\n" +
                        $"\n" +
                        $"translation, language, lang, translate, trans " +
                        $"```\n" +
                        $"```css\n" +
                        $"Supported languages are:\n" +
                        $"en = English\n" +
                        $"ar = Arabic\n" +
                        $"fr = French\n" +
                        $"de = German\n" +
                        $"it = Italian\n" +
                        $"ja = Japanese\n" +
                        $"pt = Portuguese\n" +
                        $"ko = Korean\n" +
                        $"es = Spanish\n" +
                        $"\n" +
                        $"off = Turn Translation Off" +
                        $"```\n" +
                        $"\n" +
                        $"***{ValsaTra.Bot.DiscordBot.m_BotInstance.m_Bot.Username} was created by botmaker#0000***";

            EmbedBuilder embed = new EmbedBuilder();
            embed.WithTitle("Welcome to the Translation help Menu:");
            embed.WithAuthor(ValsaTra.Bot.DiscordBot.m_BotInstance.m_Bot.Username, ValsaTra.Bot.DiscordBot.m_BotInstance.m_Bot.GetAvatarUrl(Discord.ImageFormat.Auto, 128));
            embed.WithDescription(HelpMenue);
            embed.Footer = new EmbedFooterBuilder();
            embed.Color = new Color(0.1f, 0.1f, 0.1f);
            await Context.Channel.SendMessageAsync("translation help", false, embed.Build());
        }
    }
}
