using System.Net;
using System.Net.Sockets;
using System.Text;
using ValsaTra.Utility;

namespace ValsaTra.TCP
{
    //Sends one message to the image app (ZENDATRAImageCapture).
    public class TCPClient : m_Utility
    {
        public TCPClient(bool openCheck, string message)
        {
            try
            {
                using (TcpClient client = new TcpClient())
                {
                    client.Connect(IPAddress.Loopback, TCPManager.m_ImageAppPort);
                    byte[] data = Encoding.UTF8.GetBytes(message);
                    client.GetStream().Write(data, 0, data.Length);
                }
            }
            catch (SocketException e)
            {
                //While the image app starts a refused connection is expected.
                if (!openCheck)
                {
                    Log(e);
                }
            }
        }
    }
}
