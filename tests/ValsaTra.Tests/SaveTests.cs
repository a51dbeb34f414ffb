using System;
using System.Collections.Generic;
using System.IO;
using ValsaTra.Bot;
using ValsaTra.Utility;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ValsaTra.Tests
{
    public class SaveTests
    {
        public SaveTests()
        {
            SaveManager.SavePath = Path.Combine(Path.GetTempPath(), "ValsaTraTests", Guid.NewGuid().ToString());
            new SaveManager().Start();
        }

        [Fact]
        public void SavedUsersAndSettingsAreLoadedByBotBase()
        {
            UserSave user = new UserSave("Tester", 1, 2);
            user.RecordMessage("hello there");
            SaveManager.Save(new List<UserSave> { user }, "user");
            SaveManager.Save(true, "retryLoginChecker");

            BotBase botBase = new BotBase();
            botBase.Start();

            Assert.Equal(1, botBase.GetUser(1, 2).messageCount);
            Assert.Null(botBase.GetUser(1, 3));
            Assert.True((bool)SaveManager.Load("retryLoginChecker"));
            Assert.False(SaveManager.DataExist("token"));
            Assert.Null(SaveManager.Load("token"));
        }

        [Fact]
        public void RecordMessageCountsMessagesAndWords()
        {
            UserSave user = new UserSave("Tester", 1, 2);
            user.RecordMessage("hello  big\nworld");
            user.RecordMessage("again");

            Assert.Equal(2, user.messageCount);
            Assert.Equal(4, user.wordsCount);
            Assert.Contains("world", user.messages);
            Assert.Contains("again", user.messages);
        }
    }
}
