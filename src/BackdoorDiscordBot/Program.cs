using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace BackdoorDiscordBot
{
    //App crash solver: starts ValsaTra again from this folder whenever it is gone.
    public class Program
    {
        public static void Main()
        {
            string botPath = Path.Combine(AppContext.BaseDirectory, "ValsaTra.exe");
            while (true)
            {
                if (Process.GetProcessesByName("ValsaTra").Length == 0)
                {
                    Process.Start(botPath)?.Dispose();
                }
                Thread.Sleep(5000);
            }
        }
    }
}
