/*
 * Holds serializable records of per-server, per-channel and per-user bot state as plain public
 * fields, mostly set through constructors. UserSave is the only type with behavior: RecordMessage
 * updates its text and counters together. LanguageSave owns a list of LanguageCode entries, each
 * of which reuses the channel ID from ChannelSave.
 */
using System;
using System.Collections.Generic;

namespace ValsaTra.Utility
{
    [Serializable]
    public class ChannelSave
    {
        public ulong channelID;
        public ChannelSave(ulong ChannelID)
        {
            channelID = ChannelID;
        }
    }

    [Serializable]
    public class UserSave
    {
        public string userName;
        public ulong userID;
        public ulong serverID;
        public string serverName = "";
        /// <summary>
        /// Collects every recorded message, each followed by a single space.
        /// </summary>
        public string messages = "";
        public int messageCount;
        public int wordsCount;
        /// <summary>
        /// Starts enabled for each new user record.
        /// </summary>
        public bool inServerEnabled = true;

        public UserSave(string UserName, ulong UserID, ulong ServerID)
        {
            userName = UserName;
            userID = UserID;
            serverID = ServerID;
        }

        /// <summary>
        /// The caller must pass a non-null message, since Split on null throws. For example, "hi
        /// there\n" appends "hi  there\n " and adds 1 to messageCount and 2 to wordsCount, because
        /// runs of spaces, newlines or tabs yield empty entries that are dropped.
        /// </summary>
        public void RecordMessage(string message)
        {
            messages += message + " ";
            messageCount++;
            wordsCount += message.Split(new char[] { ' ', '\n', '\t' }, StringSplitOptions.RemoveEmptyEntries).Length;
        }
    }

    [Serializable]
    public class StatsData
    {
        public ulong ServerID;
        public string Owner = "";
        public int Channel;
        public int Members;
        public int OnlineCount;
        public int NewMemberToday;
        public int NewMessagesToday;
        public int lastUpdateMessageCountToday;
        public string NewestMember = "";
        public ulong memberCountChannel;
        public ulong newMemberCountChannel;
        public ulong newestMemberChannel;
        public ulong newMessagesCountChannel;

        public StatsData(ulong serverID)
        {
            ServerID = serverID;
        }
    }

    [Serializable]
    public class LogChannel
    {
        public ulong ServerID;
        public ulong ChannelID;

        public LogChannel(ulong serverID, ulong channelID)
        {
            ServerID = serverID;
            ChannelID = channelID;
        }
    }

    [Serializable]
    public class ServerSave
    {
        public ulong serverID;
        /// <summary>
        /// Initialized here so the list is non-null even though the class has no constructor.
        /// </summary>
        public List<ulong> channelIDs = new List<ulong>();
    }

    [Serializable]
    public class APIStore
    {
        public ulong ServerID;
        public ulong LastRequestedUser;
        public int State;
        public bool CleverLogInIsWaiting;
        public bool TranslationLoginIsWaiting;
        public bool haveLoggedInWithClever;
        public bool haveLoggedInWithTranslation;
        /// <summary>
        /// Empty defaults keep these strings non-null in a freshly created store.
        /// </summary>
        public string CleverBotKey = "";
        public string TranslatorUserName = "";
        public string TranslatorPassword = "";
    }

    /// <summary>
    /// Pairs the channel ID inherited from ChannelSave with a language code string.
    /// </summary>
    [Serializable]
    public class LanguageCode : ChannelSave
    {
        public string langugeCode;

        public LanguageCode(ulong ChannelID, string LangugeCode) : base(ChannelID)
        {
            langugeCode = LangugeCode;
        }
    }

    [Serializable]
    public class LanguageSave
    {
        public ulong ServerID;
        public List<LanguageCode> Channels = new List<LanguageCode>();

        /// <summary>
        /// Seeds Channels with one entry, so a new LanguageSave never starts with an empty list.
        /// </summary>
        public LanguageSave(ulong serverID, ulong channelID, string code)
        {
            ServerID = serverID;
            Channels.Add(new LanguageCode(channelID, code));
        }
    }
}
