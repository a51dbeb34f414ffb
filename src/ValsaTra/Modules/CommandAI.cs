using Discord;
using Discord.Commands;
using ValsaTra.Bot;
using ValsaTra.Utility;
using System.Threading.Tasks;

namespace ValsaTra.Modules
{
    public class CommandAI : ModuleBase<SocketCommandContext>
    {
        [Command("ai-add"), Alias("ai-add-listener", "ai_add", "ai_add_listener", "aiadd", "aiaddlistener", "ai add listener", "ai add", "ai-a", "ai a", "ai_a")]
        [RequireUserPermission(GuildPermission.Administrator)]
        public async Task AIAddAsync()
        {
            ServerSave server = BotBase.m_BotBaseInstance.m_CleverBotSubsciber.Find(x => x.serverID == Context.Guild.Id);
            if (server == null)
            {
                server = new ServerSave();
                server.serverID = Context.Guild.Id;
                BotBase.m_BotBaseInstance.m_CleverBotSubsciber.Add(server);
            }

            if (server.channelIDs.Contains(Context.Channel.Id))
            {
                await Context.Channel.SendMessageAsync("The AI already listens to this Channel.");
            }
            else
            {
                server.channelIDs.Add(Context.Channel.Id);
                SaveManager.Save(BotBase.m_BotBaseInstance.m_CleverBotSubsciber, "cleverBotSubscriber");
                await Context.Channel.SendMessageAsync("Successfully added the AI to this Channel.");
            }
        }

        [Command("ai-remove"), Alias("ai-remove-listener", "ai_remove", "ai_remove_listener", "airemove", "airemovelistener", "ai remove listener", "ai remove", "ai-r", "ai r", "ai_r")]
        [RequireUserPermission(GuildPermission.Administrator)]
        public async Task AIRemoveAsync()
        {
            ServerSave server = BotBase.m_BotBaseInstance.m_CleverBotSubsciber.Find(x => x.serverID == Context.Guild.Id);
            if (server != null && server.channelIDs.Remove(Context.Channel.Id))
            {
                SaveManager.Save(BotBase.m_BotBaseInstance.m_CleverBotSubsciber, "cleverBotSubscriber");
                await Context.Channel.SendMessageAsync("Successfully removed the AI from this Channel.");
            }
            else
            {
                await Context.Channel.SendMessageAsync("You only can remove the AI from a Channel where it listens, add it first with the AI-Add Command.");
            }
        }

        [Command("ai-list"), Alias("ai_list", "ailist", "ai list", "ai-l", "ai l", "ai_l")]
        [RequireContext(ContextType.Guild)]
        public async Task AIListAsync()
        {
            ServerSave server = BotBase.m_BotBaseInstance.m_CleverBotSubsciber.Find(x => x.serverID == Context.Guild.Id);
            if (server == null || server.channelIDs.Count == 0)
            {
                await Context.Channel.SendMessageAsync("The AI doesn't listen to any Channel of this Server.");
            }
            else
            {
                string text = "The AI listens to these Channels:";
                foreach (ulong channelID in server.channelIDs)
                {
                    text += "\n<#" + channelID + ">";
                }
                await Context.Channel.SendMessageAsync(text);
            }
        }
    }
}
