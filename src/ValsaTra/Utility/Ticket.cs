using Discord;
using System.Collections.Generic;

namespace ValsaTra.Utility
{
    public class Ticket
    {
        public UserSave m_User;
        public string type;
        public int state;
        public int conditionsLevel;
        public ulong targetChannel;
        public string messageNormal = "";
        public List<Emote> m_reactions = new List<Emote>();
        public EmbedBuilder embedBuilder = new EmbedBuilder { Title = "", Description = "" };

        public Ticket(UserSave user, string Type)
        {
            m_User = user;
            type = Type;
        }
    }
}
