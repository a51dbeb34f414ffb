/*
 * Holds one pending personality request: the requesting UserSave, the Discord message it came
 * from, whether it was asked in a channel, and the DM channel. It also keeps the GUID, the return
 * path, the finished and waiting flags, and an ErrorReason that starts as NONE. ErrorReason lists
 * the failure kinds a request can end with.
 */
using Discord;
using Discord.WebSocket;
using ValsaTra.Utility;
using System;

namespace ValsaTra.Bot
{
    [Serializable]
    public class PIAwater
    {
        public PIAwater()
        {

        }

        public PIAwater(UserSave User, SocketUserMessage userMessage, bool InChannelRequested, IDMChannel dmChannel)
        {
            m_User = User;
            socketUserMessage = userMessage;
            inChannelRequested = InChannelRequested;
            iDMChannel = dmChannel;
        }

        public ErrorReason m_ErrorReason = ErrorReason.NONE;
        public UserSave m_User;
        public string retunPath = "";
        public string GUID = "";
        public bool isFinished;
        public bool m_WaitForResponse;
        public SocketUserMessage socketUserMessage;
        public bool inChannelRequested;
        public IDMChannel iDMChannel;
    }
}

namespace ValsaTra.Utility
{
    public enum ErrorReason
    {
        TIME_OUT,
        INVALITE_CONTENT,
        MISSING_ARGUMENT,
        NONE
    }
}
