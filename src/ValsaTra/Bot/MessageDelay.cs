/*
 * Sends a text to a message's channel once, after a delay. Execute stores the message and text and
 * starts the timer with Interval in milliseconds. The Elapsed handler stops the timer before
 * sending, so the text goes out once.
 */
using System.Timers;
using Discord;
using Discord.WebSocket;
using Discord.Commands;
using ValsaTra.Utility;

namespace ValsaTra.Bot
{
    public class MessageDelay : m_Utility
    {
        public Timer m_Delay = new Timer();
        public SocketUserMessage m_Message;
        public string m_SendingMessage = "";

        public void Execute(int Interval, string message, SocketUserMessage socketUserMessage)
        {
            m_Message = socketUserMessage;
            m_SendingMessage = message;
            m_Delay.Enabled = true;
            m_Delay.Interval = Interval;
            m_Delay.Elapsed += new ElapsedEventHandler(M_Delay_Elapsed);
            m_Delay.Start();
        }

        private void M_Delay_Elapsed(object sender, ElapsedEventArgs e)
        {
            m_Delay.Stop();
            m_Message.Channel.SendMessageAsync(m_SendingMessage);
        }
    }
}
