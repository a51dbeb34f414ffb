/*
 * Lets guild administrators build a bot message step by step and then post it to a chosen channel.
 * Each command looks up the caller's UserSave by user and guild id, then finds that user's Ticket
 * in the shared BotBase ticket list through GetTicket. Create adds a ticket, the edit commands
 * change its embed, plain text, reactions and target channel, and cancel or start remove it. Every
 * command except create replies with the same error embed when no ticket exists. Reactions and the
 * final text are applied later by timers from PostReactionsAsync, which run ChangeReaction and
 * ModifyrMessage on timer threads.
 */
using Discord;
using Discord.Commands;
using Discord.Rest;
using Discord.WebSocket;
using ValsaTra.Bot;
using ValsaTra.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;

namespace ValsaTra.Modules
{
    /// <summary>
    /// The module keeps no fields of its own; everything that has to last between commands is held
    /// in the Ticket objects in BotBase's ticket list.
    /// </summary>
    public class CommandMessage : ModuleBase<SocketCommandContext>
    {

        [RequireUserPermission(GuildPermission.Administrator)]
        [Command("message create")]
        public async Task CommandCreate()
        {
            UserSave user = BotBase.m_BotBaseInstance.GetUser(Context.User.Id, Context.Guild.Id);
            Ticket ticket = GetTicket(user);
            if (ticket != null)
            {
                if (ticket.state == 0)
                {
                    EmbedBuilder embed = new EmbedBuilder();
                    embed.Title = "Thank you for creating a Bot Message.";
                    embed.Description = "Please type your message emblem options:" +
                                        "\n\nmessage normal `CONTEXT` // to create a normal message not emblemed" +
                                        "\nmessage title `CONTEXT` // to create a title of your message" +
                                        "\nmessage description `CONTEXT` // to create a description for your message" +
                                        "\nmessage channel `CHANNEL` // to define which channel the message will be posted ( Required )" +
                                        "\nmessage reaction `EMOJI` // to add a reaction for the message, NOTE: Only custom emojies are working" +
                                        "\nmessage delete reactions // to delete all reactions on the message" +
                                        "\nmessage show // to show the current builded message" +
                                        "\nmessage cancel // to quit the menu" +
                                        "\nmessage start // to post the message";

                    await Context.Channel.SendMessageAsync("", false, embed.Build());
                }
                else
                {
                    // The preview contains only the embed's title and description; the plain text
                    // and the collected reactions are not part of it.
                    await Context.Channel.SendMessageAsync("You already created a message builder, your current build:", false, ticket.embedBuilder.Build());
                }
            }
            else
            {
                // The ticket is added before the help embed is sent, so it exists for later
                // commands even if sending the reply throws.
                Ticket newTicket = new Ticket(user, "message");
                BotBase.m_BotBaseInstance.m_Tickets.Add(newTicket);

                EmbedBuilder embed = new EmbedBuilder();
                embed.Title = "Thank you for creating a Bot Message.";
                embed.Description = "Please type your message emblem options:" +
                                    "\n\nmessage normal `CONTEXT` // to create a normal message not emblemed" +
                                    "\nmessage title `CONTEXT` // to create a title of your message" +
                                    "\nmessage description `CONTEXT` // to create a description for your message" +
                                    "\nmessage channel `CHANNEL` // to define which channel the message will be posted ( Required )" +
                                    "\nmessage reaction `EMOJI` // to add a reaction for the message, NOTE: Only custom emojies are working" +
                                    "\nmessage delete reactions // to delete all reactions on the message" +
                                    "\nmessage show // to show the current builded message" +
                                    "\nmessage cancel // to quit the menu" +
                                    "\nmessage start // to post the message";

                await Context.Channel.SendMessageAsync("", false, embed.Build());
            }

            await Task.CompletedTask;
            return;
        }

        [RequireUserPermission(GuildPermission.Administrator)]
        [Command("message title")]
        public async Task CommandMessageTitle([Remainder] string arg)
        {
            UserSave user = BotBase.m_BotBaseInstance.GetUser(Context.User.Id, Context.Guild.Id);
            Ticket ticket = GetTicket(user);
            if (ticket == null)
            {
                // Error embed shared by the edit commands; it inserts the bot's current username
                // so the suggested mention matches the running bot.
                EmbedBuilder embed = new EmbedBuilder();
                embed.Title = "ERROR:";
                embed.Description = "You must first use the create command" +
                                    "\n\n@" + DiscordBot.m_BotInstance.m_Bot.Username + " message create" +
                                    "\n\nto create a message builder.";

                await Context.Channel.SendMessageAsync("", false, embed.Build());
            }
            else
            {
                // [Remainder] delivers everything after the command name as one string, so spaces
                // in the title are kept. Setting state to 1 marks the ticket as edited, which
                // changes what create replies next.
                ticket.state = 1;

                ticket.embedBuilder.Title = arg;

                await Context.Channel.SendMessageAsync("Your current build:", false, ticket.embedBuilder.Build());
            }
        }

        [RequireUserPermission(GuildPermission.Administrator)]
        [Command("message description")]
        public async Task CommandMessageDescription([Remainder] string arg)
        {
            UserSave user = BotBase.m_BotBaseInstance.GetUser(Context.User.Id, Context.Guild.Id);
            Ticket ticket = GetTicket(user);
            if (ticket == null)
            {
                EmbedBuilder embed = new EmbedBuilder();
                embed.Title = "ERROR:";
                embed.Description = "You must first use the create command" +
                                    "\n\n@" + DiscordBot.m_BotInstance.m_Bot.Username + " message create" +
                                    "\n\nto create a message builder.";

                await Context.Channel.SendMessageAsync("", false, embed.Build());
            }
            else
            {
                // A later call replaces the description; it does not append to it.
                ticket.state = 1;

                ticket.embedBuilder.Description = arg;

                await Context.Channel.SendMessageAsync("Your current build:", false, ticket.embedBuilder.Build());
            }
        }

        [RequireUserPermission(GuildPermission.Administrator)]
        [Command("message channel")]
        public async Task CommandMessageChannel(params string[] arg)
        {
            UserSave user = BotBase.m_BotBaseInstance.GetUser(Context.User.Id, Context.Guild.Id);
            Ticket ticket = GetTicket(user);
            if (ticket == null)
            {
                EmbedBuilder embed = new EmbedBuilder();
                embed.Title = "ERROR:";
                embed.Description = "You must first use the create command" +
                                    "\n\n@" + DiscordBot.m_BotInstance.m_Bot.Username + " message create" +
                                    "\n\nto create a message builder.";

                await Context.Channel.SendMessageAsync("", false, embed.Build());
            }
            else
            {
                ticket.state = 1;
                // conditionsLevel 1 is what start checks before publishing. Both it and
                // targetChannel are set before the lookup below, so an id that resolves to no
                // channel still passes that check; start then looks the channel up again and
                // refuses anything that isn't a message channel of this guild.
                ticket.conditionsLevel = 1;

                ulong id = Utility.m_Utility.m_Instance.GetIDFromArgument(arg);
                ticket.targetChannel = id;
                // GetChannel searches only the current guild, so a channel of another server comes
                // back as null.
                SocketGuildChannel channel = Context.Guild.GetChannel(id);
                if (channel == null)
                {
                    await Context.Channel.SendMessageAsync("You did something wrong with the argument, **only one Channel of this Server is allowed**");
                    return;
                }

                await Context.Channel.SendMessageAsync("Setting the target channel to: " + channel.Name, false, ticket.embedBuilder.Build());
            }
        }

        [RequireUserPermission(GuildPermission.Administrator)]
        [Command("message normal")]
        public async Task CommandMessageNormal([Remainder] string arg)
        {
            UserSave user = BotBase.m_BotBaseInstance.GetUser(Context.User.Id, Context.Guild.Id);
            Ticket ticket = GetTicket(user);
            if (ticket == null)
            {
                EmbedBuilder embed = new EmbedBuilder();
                embed.Title = "ERROR:";
                embed.Description = "You must first use the create command" +
                                    "\n\n@" + DiscordBot.m_BotInstance.m_Bot.Username + " message create" +
                                    "\n\nto create a message builder.";

                await Context.Channel.SendMessageAsync("", false, embed.Build());
            }
            else
            {
                ticket.state = 1;
                // Stores the plain text that goes out as the message content next to the embed; a
                // later call replaces it.
                ticket.messageNormal = arg;

                await Context.Channel.SendMessageAsync("Your message:\n\n" + ticket.messageNormal, false, ticket.embedBuilder.Build());
            }
        }

        [RequireUserPermission(GuildPermission.Administrator)]
        [Command("message reaction")]
        public async Task CommandMessageAddReactions(params string[] arg)
        {
            UserSave user = BotBase.m_BotBaseInstance.GetUser(Context.User.Id, Context.Guild.Id);
            Ticket ticket = GetTicket(user);
            if (ticket == null)
            {
                EmbedBuilder embed = new EmbedBuilder();
                embed.Title = "ERROR:";
                embed.Description = "You must first use the create command" +
                                    "\n\n@" + DiscordBot.m_BotInstance.m_Bot.Username + " message create" +
                                    "\n\nto create a message builder.";

                await Context.Channel.SendMessageAsync("", false, embed.Build());
            }
            else
            {
                ticket.state = 1;

                // An id of 0 is handled as an argument that could not be parsed.
                ulong id = Utility.m_Utility.m_Instance.GetIDFromArgument(arg);
                if (id != 0)
                {
                    // Only emotes of this guild are matched by id. An id with no match adds
                    // nothing, yet the preview below is still sent. Sending the same emote twice
                    // adds it to the list twice.
                    foreach (GuildEmote emote in Context.Guild.Emotes)
                    {
                        if (emote.Id == id)
                        {
                            ticket.m_reactions.Add(emote);
                        }
                    }

                    // The preview first carries a placeholder text; PostReactionsAsync then adds
                    // every collected reaction to it, 4 seconds apart, and finally replaces the
                    // text with Finished.
                    RestUserMessage mes = await Context.Channel.SendMessageAsync("Progressing... Please wait...", false, ticket.embedBuilder.Build());
                    // Not awaited because it returns void right after scheduling its timers; the
                    // command finishes before any reaction appears.
                    PostReactionsAsync(mes, ticket.m_reactions.ToArray(), "Finished.");
                }
                else
                {
                    await Context.Channel.SendMessageAsync("You did something wrong with the argument, **only one Emoji is allowed** and **only custom emojies are allowed**");
                }
            }
        }

        [RequireUserPermission(GuildPermission.Administrator)]
        [Command("message delete reactions")]
        public async Task CommandMessageDeleteReactions()
        {
            UserSave user = BotBase.m_BotBaseInstance.GetUser(Context.User.Id, Context.Guild.Id);
            Ticket ticket = GetTicket(user);
            if (ticket == null)
            {
                EmbedBuilder embed = new EmbedBuilder();
                embed.Title = "ERROR:";
                embed.Description = "You must first use the create command" +
                                    "\n\n@" + DiscordBot.m_BotInstance.m_Bot.Username + " message create" +
                                    "\n\nto create a message builder.";

                await Context.Channel.SendMessageAsync("", false, embed.Build());
            }
            else
            {
                // An empty list gets a notice instead of a clear; in both cases the ticket stays
                // open.
                if(ticket.m_reactions.Count == 0)
                {
                    await Context.Channel.SendMessageAsync("Add first reactions before you want to remove it!!");
                }
                else
                {
                    // Only the ticket's list is cleared; reactions already placed on earlier
                    // previews stay on those messages.
                    ticket.m_reactions.Clear();
                    await Context.Channel.SendMessageAsync("Successfully removed all reaction from the message.");
                }
            }
        }

        [RequireUserPermission(GuildPermission.Administrator)]
        [Command("message show")]
        public async Task CommandMessageShow()
        {
            UserSave user = BotBase.m_BotBaseInstance.GetUser(Context.User.Id, Context.Guild.Id);
            Ticket ticket = GetTicket(user);
            if (ticket == null)
            {
                EmbedBuilder embed = new EmbedBuilder();
                embed.Title = "ERROR:";
                embed.Description = "You must first use the create command" +
                                    "\n\n@" + DiscordBot.m_BotInstance.m_Bot.Username + " message create" +
                                    "\n\nto create a message builder.";

                await Context.Channel.SendMessageAsync("", false, embed.Build());
            }
            else
            {
                // When both title and description equal the empty string, the message goes out as
                // plain text without an embed; otherwise the embed is attached. Both paths send a
                // placeholder first and let the timers add reactions and then swap in
                // messageNormal.
                if (ticket.embedBuilder.Title == "" && ticket.embedBuilder.Description == "")
                {
                    RestUserMessage mes = await Context.Channel.SendMessageAsync("Progressing... Please wait...\n\n" + ticket.messageNormal);
                    PostReactionsAsync(mes, ticket.m_reactions.ToArray(), ticket.messageNormal);
                }
                else
                {
                    RestUserMessage mes = await Context.Channel.SendMessageAsync("Progressing... Please wait...\n\n" + ticket.messageNormal, false, ticket.embedBuilder.Build());
                    PostReactionsAsync(mes, ticket.m_reactions.ToArray(), ticket.messageNormal);
                }
            }
        }

        [RequireUserPermission(GuildPermission.Administrator)]
        [Command("message cancel")]
        public async Task CommandMessageCancel()
        {
            UserSave user = BotBase.m_BotBaseInstance.GetUser(Context.User.Id, Context.Guild.Id);
            Ticket ticket = GetTicket(user);
            if (ticket == null)
            {
                EmbedBuilder embed = new EmbedBuilder();
                embed.Title = "ERROR:";
                embed.Description = "You must first use the create command" +
                                    "\n\n@" + DiscordBot.m_BotInstance.m_Bot.Username + " message create" +
                                    "\n\nto create a message builder.";

                await Context.Channel.SendMessageAsync("", false, embed.Build());
            }
            else
            {
                // Removing the ticket discards the build. Timers already scheduled for earlier
                // previews keep running, since they hold their own message reference and reaction
                // array.
                BotBase.m_BotBaseInstance.m_Tickets.Remove(ticket);

                await Context.Channel.SendMessageAsync("Successfully **removed** your ticket from the Message Builder.");
            }
        }

        [RequireUserPermission(GuildPermission.Administrator)]
        [Command("message start")]
        public async Task CommandMessageStart()
        {
            UserSave user = BotBase.m_BotBaseInstance.GetUser(Context.User.Id, Context.Guild.Id);
            Ticket ticket = GetTicket(user);
            if (ticket == null)
            {
                EmbedBuilder embed = new EmbedBuilder();
                embed.Title = "ERROR:";
                embed.Description = "You must first use the create command" +
                                    "\n\n@" + DiscordBot.m_BotInstance.m_Bot.Username + " message create" +
                                    "\n\nto create a message builder.";

                await Context.Channel.SendMessageAsync("", false, embed.Build());
            }
            else
            {
                // conditionsLevel is raised only by the channel command here, so publishing needs
                // that command to have run at least once for this ticket.
                if(ticket.conditionsLevel == 0)
                {
                    EmbedBuilder embed = new EmbedBuilder();
                    embed.Title = "ERROR:";
                    embed.Description = "You must first use the **Channel Command**" +
                                        "\n\n@" + DiscordBot.m_BotInstance.m_Bot.Username + " message channel #SomeChannel" +
                                        "\n\nto can publish this message.";

                    await Context.Channel.SendMessageAsync("", false, embed.Build());
                }
                else
                {
                    // The cast gives null both for an id that no longer resolves and for a channel
                    // that can't receive messages, such as a category.
                    ISocketMessageChannel nextTarget = Context.Guild.GetChannel(ticket.targetChannel) as ISocketMessageChannel;
                    if (nextTarget == null)
                    {
                        await Context.Channel.SendMessageAsync("The target channel is no text channel of this Server, set it again with the **Channel Command**.");
                        return;
                    }

                    // Same choice between plain text and embed as in show, but the message is sent
                    // to the target channel instead of the command's channel.
                    if (ticket.embedBuilder.Title == "" && ticket.embedBuilder.Description == "")
                    {
                        RestUserMessage mes = await nextTarget.SendMessageAsync("Progressing... Please wait...\n\n" + ticket.messageNormal);
                        PostReactionsAsync(mes, ticket.m_reactions.ToArray(), ticket.messageNormal);
                    }
                    else
                    {
                        RestUserMessage mes = await nextTarget.SendMessageAsync("Progressing... Please wait...\n\n" + ticket.messageNormal, false, ticket.embedBuilder.Build());
                        PostReactionsAsync(mes, ticket.m_reactions.ToArray(), ticket.messageNormal);
                    }

                    // MessageDelay is handed the value 3000, a confirmation text naming the target
                    // channel, and the command message that invoked start.
                    MessageDelay m = new MessageDelay();
                    m.Execute(3000, "Thank you, Message will be posted in #" + nextTarget.Name, Context.Message);

                    // The ticket is removed right after scheduling; the timers already hold an
                    // array copy of the reactions and the text, so removal does not change what
                    // gets posted.
                    BotBase.m_BotBaseInstance.m_Tickets.Remove(ticket);
                }
            }
        }

        /// <summary>
        /// Linear search of the shared ticket list that matches both guild id and user id and
        /// returns the first hit, or null. Create adds a ticket only when this returns null, so
        /// create never gives a user a second ticket in the same guild.
        /// </summary>
        public Utility.Ticket GetTicket(UserSave user)
        {
            foreach (Utility.Ticket ticket in BotBase.m_BotBaseInstance.m_Tickets)
            {
                if (user.serverID == ticket.m_User.serverID && user.userID == ticket.m_User.userID)
                    return ticket;
            }
            return null;
        }

        /// <summary>
        /// Schedules without waiting one timer per reaction plus one final timer that edits the
        /// message text. Delays grow by 4000 ms per step: with two reactions the timers fire at
        /// 4000 and 8000 ms and the text edit at 12000 ms; with no reactions the edit fires at 4000
        /// ms. So each reaction call starts 4 seconds after the previous one and the edit comes
        /// after the last.
        /// </summary>
        public void PostReactionsAsync(RestUserMessage mes, Emote[] emoji, string messageToShow)
        {
            int timer = 4000;
            foreach(Emote reaction in emoji)
            {
                Timer reactionTimer = new Timer();
                reactionTimer.Interval = timer;
                reactionTimer.Enabled = true;

                // The lambda captures the foreach variable; in C# 5 and later each iteration has
                // its own copy, so each timer adds its own emote.
                reactionTimer.Elapsed += delegate (object sender, ElapsedEventArgs e)
                {
                    // GetResult blocks the timer's thread-pool thread until the reaction call has
                    // finished.
                    ChangeReaction(sender, mes, reaction).GetAwaiter().GetResult();
                };
                reactionTimer.Start();

                timer += 4000;
            }

            Timer message = new Timer();
            message.Interval = timer;
            message.Enabled = true;

            message.Elapsed += delegate (object sender, ElapsedEventArgs e)
            {
                ModifyrMessage(sender, mes, messageToShow).GetAwaiter().GetResult();
            };
            message.Start();
        }

        /// <summary>
        /// Stops the timer first, because a System.Timers.Timer repeats by default and would
        /// otherwise add the same reaction again every interval. Any exception is logged and
        /// swallowed, so one failed reaction does not stop the other timers.
        /// </summary>
        public async Task ChangeReaction(object sender, RestUserMessage mes, Emote emoji)
        {
            (sender as Timer).Stop();

            try
            {
                await mes.AddReactionAsync(emoji);
            }
            catch (Exception err)
            {
                Utility.m_Utility.m_Instance.Log(err);
            }
        }

        /// <summary>
        /// Stops its timer the same way, then replaces the placeholder content with the given text.
        /// Only Content is set, so an embed already on the message stays as it is; errors are
        /// logged, not rethrown.
        /// </summary>
        public async Task ModifyrMessage(object sender, RestUserMessage mes, string messageToShow)
        {
            (sender as Timer).Stop();

            try
            {
                await mes.ModifyAsync(msg => msg.Content = messageToShow);
            }
            catch (Exception err)
            {
                Utility.m_Utility.m_Instance.Log(err);
            }
        }
    }
}
