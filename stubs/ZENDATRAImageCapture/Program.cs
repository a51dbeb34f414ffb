// Plain stand-in for ZENDATRAImageCapture, its maker's renderer that draws a personality result
// into an image: it speaks the same TCP exchange with the bot on 127.0.0.1 and writes the result's
// pairs, one a line, into a text file instead of an image. It runs until it is killed.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;

namespace ZENDATRAImageCapture
{
    public class Program
    {
        //The ports of ValsaTra.TCP.TCPManager.
        public const int BotPort = 50150;
        public const int ImageAppPort = 50151;

        public static void Main()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, ImageAppPort);
            listener.Start();
            while (true)
            {
                string message;
                using (TcpClient client = listener.AcceptTcpClient())
                using (StreamReader reader = new StreamReader(client.GetStream(), Encoding.UTF8))
                {
                    message = reader.ReadToEnd();
                }

                Match result = Regex.Match(message, "^([^@]+)@Personality@(.*)@$", RegexOptions.Singleline);
                if (message == "@IMAGE_OPEN?@")
                {
                    Answer("@IMAGE_OPEN@");
                }
                else if (result.Success)
                {
                    string guid = result.Groups[1].Value;
                    string path = Path.Combine(Path.GetTempPath(), guid + ".txt");
                    File.WriteAllLines(path, result.Groups[2].Value.Split('|', StringSplitOptions.RemoveEmptyEntries));
                    Answer(guid + "@" + path);
                }
            }
        }

        private static void Answer(string message)
        {
            try
            {
                using (TcpClient client = new TcpClient())
                {
                    client.Connect(IPAddress.Loopback, BotPort);
                    byte[] data = Encoding.UTF8.GetBytes(message);
                    client.GetStream().Write(data, 0, data.Length);
                }
            }
            catch (SocketException)
            {
                //The bot isn't listening: it asks again.
            }
        }
    }
}
