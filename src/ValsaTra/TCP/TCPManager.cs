using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using ValsaTra.Bot;
using ValsaTra.Utility;

namespace ValsaTra.TCP
{
    //Listens for the answers of the image app (ZENDATRAImageCapture), both ends on 127.0.0.1.
    public class TCPManager : m_Utility
    {
        public static int m_BotPort = 50150;
        public static int m_ImageAppPort = 50151;
        public TcpListener m_Listener;

        public override void Start()
        {
            m_Listener = new TcpListener(IPAddress.Loopback, m_BotPort);
            m_Listener.Start();
            new Thread(Listen) { IsBackground = true }.Start();
        }

        private void Listen()
        {
            while (true)
            {
                try
                {
                    using (TcpClient client = m_Listener.AcceptTcpClient())
                    using (StreamReader reader = new StreamReader(client.GetStream(), Encoding.UTF8))
                    {
                        Receive(reader.ReadToEnd());
                    }
                }
                catch (Exception e)
                {
                    Log(e);
                }
            }
        }

        private void Receive(string message)
        {
            BotBase botBase = BotBase.m_BotBaseInstance;
            if (message == "@IMAGE_OPEN@")
            {
                botBase.m_ImageCaptureAppOpen = true;
            }
            else if (botBase.m_CurrentPIJob != null && message.StartsWith(botBase.m_CurrentPIJob.GUID + "@"))
            {
                botBase.m_CurrentPIJob.retunPath = message.Substring(botBase.m_CurrentPIJob.GUID.Length + 1);
            }
        }
    }
}
