/*
 * Lets administrators set or clear each guild's log channel, kept in the shared list
 * BotBase.m_BotBaseInstance.m_LogChannels. The log command points the guild's entry at the current
 * channel or adds one, and log off deletes the guild's entries. Both write the whole list back
 * through SaveManager.Save under "logChannels" after each change.
 */
using Discord;
using Discord.Commands;
using ValsaTra.Bot;
using ValsaTra.Utility;
using System.Threading.Tasks;

namespace ValsaTra.Modules
{
    public class CommandLog : ModuleBase<SocketCommandContext>
    {
        /// <summary>
        /// Discord.Net checks the Administrator permission before the body runs and rejects the
        /// call otherwise, including outside a guild, so Context.Guild is set whenever the body
        /// runs.
        /// </summary>
        [Command("log")]
        [RequireUserPermission(GuildPermission.Administrator)]
        public async Task logAsync()
        {
            // Stays false when no entry for this guild exists, which makes the code after the loop
            // add one.
            bool wasInside = false;
            foreach (LogChannel channel in BotBase.m_BotBaseInstance.m_LogChannels)
            {
                if(channel.ServerID == Context.Guild.Id)
                {
                    wasInside = true;
                    if (channel.ChannelID == Context.Channel.Id)
                    {
                        await Context.Channel.SendMessageAsync("This Channel is already the Log Channel.");
                    }
                    else
                    {
                        channel.ChannelID = Context.Channel.Id;
                        SaveManager.Save(BotBase.m_BotBaseInstance.m_LogChannels, "logChannels");
                        await Context.Channel.SendMessageAsync("Successfully set up the Log Channel.");
                    }
                }
            }

            if (!wasInside)
            {
                BotBase.m_BotBaseInstance.m_LogChannels.Add(new LogChannel(Context.Guild.Id, Context.Channel.Id));
                SaveManager.Save(BotBase.m_BotBaseInstance.m_LogChannels, "logChannels");
                await Context.Channel.SendMessageAsync("Successfully set up the Log Channel.");
            }

            await Task.CompletedTask;
        }

        [Command("log off")]
        [RequireUserPermission(GuildPermission.Administrator)]
        public async Task logOffAsync()
        {
            bool wasInside = false;
            // Walks backwards so RemoveAt does not shift entries still to be visited: removing
            // index 1 of three only moves the entry at index 2, which was already checked.
            for(int i = BotBase.m_BotBaseInstance.m_LogChannels.Count-1; i >=0 ;i--)
            {
                if (BotBase.m_BotBaseInstance.m_LogChannels[i].ServerID == Context.Guild.Id)
                {
                    wasInside = true;
                    BotBase.m_BotBaseInstance.m_LogChannels.RemoveAt(i);
                    SaveManager.Save(BotBase.m_BotBaseInstance.m_LogChannels, "logChannels");
                    await Context.Channel.SendMessageAsync("Log Channel Removed.");
                }
            }

            if (!wasInside)
            {
                await Context.Channel.SendMessageAsync("You only can remove a Log Channel when you already have one with the Log Command");
            }

            await Task.CompletedTask;
        }
    }
}
