// Stand-in for the Cleverbot.Net client of the Cleverbot service, which isn't served here:
// it checks the key as the service would and answers from the question itself.
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace Cleverbot.Net
{
    public class CleverbotResponse
    {
        public string Response { get; set; }
    }

    public class CleverbotSession
    {
        private readonly string m_Key;

        public CleverbotSession(string key, bool checkKeyNow)
        {
            m_Key = key;
            if (checkKeyNow)
            {
                CheckKey();
            }
        }

        public Task<CleverbotResponse> GetResponseAsync(string question)
        {
            CheckKey();
            string[] words = question.Trim().TrimEnd('?', '!', '.').Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                return Task.FromResult(new CleverbotResponse { Response = "Say something." });
            }
            string reflected = string.Join(" ", words.Select(Reflect));
            string answer = question.TrimEnd().EndsWith("?") ? "Why do you ask if " + reflected + "?" : "Why do you say " + reflected + "?";
            return Task.FromResult(new CleverbotResponse { Response = answer });
        }

        private void CheckKey()
        {
            if (m_Key == null || !Regex.IsMatch(m_Key, "^[A-Za-z0-9]+$"))
            {
                throw new InvalidOperationException("Cleverbot refused the API key.");
            }
        }

        private static string Reflect(string word)
        {
            switch (word.ToLowerInvariant())
            {
                case "i": return "you";
                case "me": return "you";
                case "my": return "your";
                case "am": return "are";
                case "you": return "I";
                case "your": return "my";
                case "are": return "am";
                default: return word;
            }
        }
    }
}
