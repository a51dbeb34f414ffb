// Stand-in for IBM Watson Language Translator v2 of the IBM Watson SDK, which isn't served here:
// it names the language of a text from its common words or script, and marks each translated
// text with its source and target codes instead of translating it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using IBM.WatsonDeveloperCloud.LanguageTranslator.v2.Model;

namespace IBM.WatsonDeveloperCloud.LanguageTranslator.v2
{
    public class LanguageTranslatorService
    {
        private static readonly Dictionary<string, string[]> m_CommonWords = new Dictionary<string, string[]>
        {
            { "en", new[] { "the", "and", "is", "are", "you", "this", "that", "with", "have", "what", "hello", "thanks", "today", "there", "would" } },
            { "de", new[] { "der", "die", "das", "und", "ist", "nicht", "ich", "du", "habe", "heute", "sehr", "danke", "bitte", "guten", "eine", "auch", "wir", "sind" } },
            { "fr", new[] { "le", "la", "les", "et", "est", "je", "vous", "nous", "bonjour", "merci", "avec", "pour", "pas", "une", "très", "aujourd'hui" } },
            { "es", new[] { "el", "los", "las", "y", "es", "yo", "usted", "hola", "gracias", "con", "para", "muy", "pero", "hoy", "una", "estoy" } },
            { "it", new[] { "il", "gli", "e", "è", "io", "sono", "ciao", "grazie", "con", "per", "molto", "oggi", "una", "questo", "buongiorno" } },
            { "pt", new[] { "o", "os", "as", "e", "é", "eu", "você", "olá", "obrigado", "obrigada", "com", "para", "muito", "hoje", "uma", "não" } }
        };

        private string m_UserName;
        private string m_Password;

        public void SetCredential(string userName, string password)
        {
            if (string.IsNullOrEmpty(userName) || string.IsNullOrEmpty(password))
            {
                throw new ArgumentException("The username and password of the Language Translator are required.");
            }
            m_UserName = userName;
            m_Password = password;
        }

        public IdentifiedLanguages Identify(string text)
        {
            CheckCredential();
            string language;
            if (Regex.IsMatch(text, @"[\u0600-\u06FF]")) language = "ar";
            else if (Regex.IsMatch(text, @"[\uAC00-\uD7AF\u1100-\u11FF]")) language = "ko";
            else if (Regex.IsMatch(text, @"[\u3040-\u30FF\u4E00-\u9FFF]")) language = "ja";
            else
            {
                string[] words = text.ToLowerInvariant().Split(new[] { ' ', ',', '.', '!', '?', ';', ':' }, StringSplitOptions.RemoveEmptyEntries);
                language = m_CommonWords.OrderByDescending(x => words.Count(w => x.Value.Contains(w)) + LetterHint(x.Key, text)).First().Key;
            }
            return new IdentifiedLanguages { Languages = new List<IdentifiedLanguage> { new IdentifiedLanguage { Language = language } } };
        }

        public TranslationResult Translate(TranslateRequest request)
        {
            CheckCredential();
            return new TranslationResult
            {
                Translations = request.Text.Select(t => new Translation { TranslationOutput = "[" + request.Source + ">" + request.Target + "] " + t }).ToList()
            };
        }

        //Letters that only some of the languages write.
        private static int LetterHint(string language, string text)
        {
            string letters = language == "de" ? "äöüß" : language == "es" ? "ñ¿¡" : language == "fr" ? "çêèàë" : language == "pt" ? "ãõ" : "";
            return text.ToLowerInvariant().Count(c => letters.IndexOf(c) >= 0);
        }

        private void CheckCredential()
        {
            if (m_UserName == null || m_Password == null)
            {
                throw new InvalidOperationException("Not authorized: set the credentials first.");
            }
        }
    }
}

namespace IBM.WatsonDeveloperCloud.LanguageTranslator.v2.Model
{
    public class TranslateRequest
    {
        public string Source { get; set; }
        public string Target { get; set; }
        public List<string> Text { get; set; }
    }

    public class TranslationResult
    {
        public List<Translation> Translations { get; set; } = new List<Translation>();
    }

    public class Translation
    {
        public string TranslationOutput { get; set; }
    }

    public class IdentifiedLanguages
    {
        public List<IdentifiedLanguage> Languages { get; set; }
    }

    public class IdentifiedLanguage
    {
        public string Language { get; set; }
    }
}
