using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Windows;

namespace ValsaTra.Utility
{
    public class m_Utility
    {
        public static MainWindow m_Window;
        public static m_Utility m_Instance;

        public virtual void Start()
        {
            m_Instance = this;
        }

        public void Log(object massage)
        {
            string line = DateTime.Now.ToString("HH:mm:ss") + " " + massage + "\n";
            Application.Current.Dispatcher.BeginInvoke(new Action(
                () =>
                {
                    m_Window.m_LogTextBox.AppendText(line);
                }));
        }

        public void KillProcess(Process process)
        {
            if (process != null)
            {
                process.Kill();
                process.Dispose();
            }
        }

        //Ids of all user mentions, argPos is set behind the mention of the bot.
        public List<string> GetIDFromMassage(string text, ref int argPos, ulong botID)
        {
            List<string> ids = new List<string>();
            bool botFound = false;
            foreach (Match mention in Regex.Matches(text, @"<@!?(\d+)>"))
            {
                string id = mention.Groups[1].Value;
                ids.Add(id);
                if (id == botID.ToString() && !botFound)
                {
                    botFound = true;
                    argPos = mention.Index + mention.Length;
                    if (argPos < text.Length && text[argPos] == ' ')
                    {
                        argPos++;
                    }
                }
            }
            return ids;
        }

        //Id of a single channel, user or custom emoji mention, else 0.
        public ulong GetIDFromArgument(string[] args)
        {
            if (args.Length != 1)
            {
                return 0;
            }
            Match mention = Regex.Match(args[0], @"^<(?:#|@!?|a?:\w+:)(\d+)>$");
            ulong id;
            if (mention.Success && ulong.TryParse(mention.Groups[1].Value, out id))
            {
                return id;
            }
            return 0;
        }
    }
}
