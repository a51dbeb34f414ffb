/*
 * Lets administrators start entering service credentials for their guild. The talk and translation
 * commands reuse the guild's existing APIStore from the shared BotBase list and create one only if
 * none is found. Each then sets its own waiting flag, records the requesting user and prompts that
 * user by direct message.
 */
using System;
using System.Threading.Tasks;

using Discord;
using Discord.WebSocket;
using Discord.Commands;
using ValsaTra.Utility;
using ValsaTra.Bot;

namespace ValsaTra.Modules
{
    public class CommandSetupAPI : ModuleBase<SocketCommandContext>
    {
        [Command("api")]
        [RequireUserPermission(GuildPermission.Administrator)]
        public async Task GeneralAPICommandAsync()
        {
            // Sends only usage text that names the two setup commands and changes no state.
            await ReplyAsync("To add or change the AI talk access type: **@**" + Bot.DiscordBot.m_BotInstance.m_Bot.Username + " **api-talk**" +
                             "\nTo add or change the Translation access type: **@**" + Bot.DiscordBot.m_BotInstance.m_Bot.Username + " **api-translation**");
        }

        [Command("api-talk")]
        [RequireUserPermission(GuildPermission.Administrator)]
        public async Task TalklAPICommandAsync()
        {
            // Find returns the first store whose ServerID matches this guild, or null.
            APIStore store = BotBase.m_BotBaseInstance.m_API.Find(x => x.ServerID == Context.Guild.Id);
            if (store != null)
            {
                // Setting this flag leaves TranslationLoginIsWaiting unchanged, so both requests
                // can be pending at once. LastRequestedUser is overwritten by whichever
                // administrator asked last.
                store.CleverLogInIsWaiting = true;
                store.LastRequestedUser = Context.User.Id;
            }
            else
            {
                store = new APIStore();

                store.CleverLogInIsWaiting = true;
                store.LastRequestedUser = Context.User.Id;

                store.ServerID = Context.Guild.Id;
                BotBase.m_BotBaseInstance.m_API.Add(store);
            }

            SocketUser user = Context.Message.Author;
            // The prompt goes to the invoking user's direct messages, not to the guild channel.
            await user.SendMessageAsync("Please enter you clever bot API Key:");
        }

        [Command("api-translation")]
        [RequireUserPermission(GuildPermission.Administrator)]
        public async Task TranslationAPICommandAsync()
        {
            APIStore store = BotBase.m_BotBaseInstance.m_API.Find(x => x.ServerID == Context.Guild.Id);
            if (store != null)
            {
                // Mirrors the talk command with the translation flag; CleverLogInIsWaiting is left
                // as it was.
                store.TranslationLoginIsWaiting = true;
                store.LastRequestedUser = Context.User.Id;
            }
            else
            {
                store = new APIStore();

                store.TranslationLoginIsWaiting = true;
                store.LastRequestedUser = Context.User.Id;

                store.ServerID = Context.Guild.Id;
                BotBase.m_BotBaseInstance.m_API.Add(store);
            }

            SocketUser user = Context.Message.Author;
            await user.SendMessageAsync("Please enter you Watson IBM Cloud Translation Service User Name:");
        }
    }
}
