/*
 * Two guild commands that report server statistics, both working on the shared StatsData list in
 * BotBase.m_BotBaseInstance.m_Stats. Each finds the current guild's record by ID, creating and
 * adding one if missing. It then refreshes the member and online counts from the guild and saves
 * the whole list under "serverStats" at the end. The stats command sends an embed with the owner,
 * the counts, the channel total and the stored daily figures. The setup command instead creates
 * four voice channels whose names show those figures and records their IDs on the record.
 */
using Discord;
using Discord.Commands;
using Discord.WebSocket;
using ValsaTra.Bot;
using ValsaTra.Utility;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace ValsaTra.Modules
{
    public class CommandStats : ModuleBase<SocketCommandContext>
    {
        [Command("Stats", RunMode = RunMode.Async), Alias("Status", "info", "server")]
        [RequireContext(ContextType.Guild)]
        public async Task FoceReadServer()
        {
            StatsData Stat = BotBase.m_BotBaseInstance.m_Stats.Find(x => x.ServerID == Context.Guild.Id);
            if (Stat == null)
            {
                // A guild without a record gets a fresh StatsData added to the shared list, so
                // later commands and the save include it.
                Stat = new StatsData(Context.Guild.Id);
                BotBase.m_BotBaseInstance.m_Stats.Add(Stat);
            }
            Stat.Owner = Context.Guild.Owner.Username;
            Stat.Channel = Context.Guild.Channels.Count;
            Stat.Members = Context.Guild.MemberCount;
            // Every status other than Offline counts as online, so idle and do-not-disturb members
            // are included.
            Stat.OnlineCount = Context.Guild.Users.ToList().FindAll(x => x.Status != UserStatus.Offline).Count;
            string newMemberText = "";
            string newMessageText = "";
            string newestMemberText = Stat.NewestMember;
            // Daily counts and the newest member are read as stored and not refreshed here; a zero
            // count or an empty name leaves its line out, e.g. NewMemberToday 3 gives "New Member
            // today: 3", while 0 adds nothing.
            if (Stat.NewMemberToday != 0)
                newMemberText = "New Member today: " + Stat.NewMemberToday + "\n";
            if (Stat.NewMessagesToday != 0)
                newMessageText = "New Messages today: " + Stat.NewMessagesToday + "\n";
            if (Stat.NewestMember != "")
                newestMemberText = "Newest Member: " + Stat.NewestMember + "\n";
            EmbedBuilder e = new EmbedBuilder();
            e.Title = Context.Guild.Name + " Statistic:";
            e.Description = $"Owner: {Stat.Owner}\n\n" + $"Members: {Stat.OnlineCount} Online | {Stat.Members} Members\n" +
                            newMemberText + newestMemberText + newMessageText + $"Total Channel Count: {Stat.Channel}";
            await Context.Channel.SendMessageAsync("", embed: e.Build());
            SaveManager.Save(BotBase.m_BotBaseInstance.m_Stats, "serverStats");
        }

        [RequireUserPermission(GuildPermission.Administrator), RequireBotPermission(GuildPermission.Administrator), Command("setup stats", RunMode = RunMode.Async)]
        public async Task SetupServerStats()
        {
            StatsData stats = BotBase.m_BotBaseInstance.m_Stats.Find(x => x.ServerID == Context.Guild.Id);
            if (stats == null)
            {
                stats = new StatsData(Context.Guild.Id);
                BotBase.m_BotBaseInstance.m_Stats.Add(stats);
            }
            stats.Members = Context.Guild.MemberCount;
            stats.OnlineCount = Context.Guild.Users.ToList().FindAll(x => x.Status != UserStatus.Offline).Count;
            string name = stats.Members + " User | " + stats.OnlineCount + " Online";
            // Each run creates four new channels and overwrites the stored IDs, so channels from
            // an earlier run are no longer referenced by the record.
            var voiceMemChannel = await Context.Guild.CreateVoiceChannelAsync(name);
            stats.memberCountChannel = voiceMemChannel.Id;
            string newmemtoday = "New User Today: " + stats.NewMemberToday;
            var voicenewmemchannel = await Context.Guild.CreateVoiceChannelAsync(newmemtoday);
            stats.newMemberCountChannel = voicenewmemchannel.Id;
            string NewestUserCHN = "Newest User: " + stats.NewestMember;
            var voicenewUserchl = await Context.Guild.CreateVoiceChannelAsync(NewestUserCHN);
            stats.newestMemberChannel = voicenewUserchl.Id;
            string NewMessages = "New Posts Today: " + stats.NewMessagesToday;
            var voiceNewMessageschl = await Context.Guild.CreateVoiceChannelAsync(NewMessages);
            stats.newMessagesCountChannel = voiceNewMessageschl.Id;
            if (BotBase.m_BotBaseInstance.m_Stats != null)
                SaveManager.Save(BotBase.m_BotBaseInstance.m_Stats, "serverStats");
        }
    }
} 
