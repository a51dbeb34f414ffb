using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Discord.WebSocket;
using ValsaTra.Bot;
using ValsaTra.Utility;
using Xunit;

namespace ValsaTra.Tests
{
    public class StatsTests
    {
        public StatsTests()
        {
            SaveManager.SavePath = Path.Combine(Path.GetTempPath(), "ValsaTraTests", Guid.NewGuid().ToString());
            new SaveManager().Start();
        }

        [Fact]
        public void NewDayResetsTheStatsOfAServerTheBotHasLeft()
        {
            SaveManager.Save(new List<StatsData> { new StatsData(5) { NewMessagesToday = 3, NewMemberToday = 2, memberCountChannel = 6 } }, "serverStats");
            BotBase botBase = new BotBase();
            botBase.Start();
            botBase.m_Bot = new DiscordBot { m_client = new DiscordSocketClient() };

            botBase.StatsUpdate();
            Assert.Equal(DateTime.Today.Day, (int)SaveManager.Load("Day"));
            Assert.Equal(0, botBase.m_Stats[0].NewMessagesToday + botBase.m_Stats[0].NewMemberToday);

            botBase.Day = 0;
            botBase.m_Stats[0].NewMessagesToday = 3;
            botBase.updateStats.Interval = 20;
            for (int i = 0; i < 100 && ((List<StatsData>)SaveManager.Load("serverStats"))[0].NewMessagesToday != 0; i++)
            {
                Thread.Sleep(50);
            }
            botBase.updateStats.Stop();
            Assert.Equal(DateTime.Today.Day, botBase.Day);
            Assert.Equal(0, ((List<StatsData>)SaveManager.Load("serverStats"))[0].NewMessagesToday);
        }
    }
}
