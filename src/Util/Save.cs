using System;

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
}
