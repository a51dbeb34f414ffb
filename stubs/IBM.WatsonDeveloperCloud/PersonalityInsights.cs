// Stand-in for IBM Watson Personality Insights v3 of the IBM Watson SDK, which isn't served here:
// it refuses fewer than 100 words as the service does, and reads the Big Five, Needs and Values
// percentiles off a few measures of the text (word variety, long words, social, self, positive
// and negative words).
using System;
using System.Collections.Generic;
using System.Linq;
using IBM.WatsonDeveloperCloud.PersonalityInsights.v3.Model;

namespace IBM.WatsonDeveloperCloud.PersonalityInsights.v3
{
    public class PersonalityInsightsService
    {
        private static readonly string[] m_Social = { "we", "us", "our", "you", "your", "together", "friend", "friends", "team", "everyone" };
        private static readonly string[] m_Self = { "i", "me", "my", "mine", "myself" };
        private static readonly string[] m_Positive = { "good", "great", "love", "happy", "nice", "thanks", "thank", "fun", "enjoy", "awesome", "like" };
        private static readonly string[] m_Negative = { "bad", "hate", "sad", "angry", "worry", "afraid", "never", "not", "no", "problem" };

        private bool m_HasCredential;

        public string VersionDate { get; set; }

        public void SetCredential(string userName, string password)
        {
            if (string.IsNullOrEmpty(userName) || string.IsNullOrEmpty(password))
            {
                throw new ArgumentException("The username and password of Personality Insights are required.");
            }
            m_HasCredential = true;
        }

        public Profile Profile(Content content, string contentType, string contentLanguage, string acceptLanguage, bool? rawScores, bool? csvHeaders, bool? consumptionPreferences)
        {
            if (!m_HasCredential)
            {
                throw new InvalidOperationException("Not authorized: set the credentials first.");
            }
            string[] words = string.Join(" ", content.ContentItems.Select(x => x.Content)).ToLowerInvariant()
                .Split(new[] { ' ', '\n', '\t', ',', '.', '!', '?', ';', ':' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length < 100)
            {
                throw new ArgumentException("The number of words " + words.Length + " is less than the minimum number of words required for analysis: 100");
            }

            double variety = (double)words.Distinct().Count() / words.Length;
            double longWords = (double)words.Count(w => w.Length >= 7) / words.Length;
            double social = Share(words, m_Social), self = Share(words, m_Self), positive = Share(words, m_Positive), negative = Share(words, m_Negative);

            return new Profile
            {
                WordCount = words.Length,
                Personality = Traits(("Openness", variety), ("Conscientiousness", longWords), ("Extraversion", social), ("Agreeableness", positive), ("Emotional range", negative)),
                Needs = Traits(("Challenge", negative), ("Closeness", social), ("Curiosity", variety), ("Excitement", positive), ("Harmony", 1 - negative),
                    ("Ideal", longWords), ("Liberty", self), ("Love", (social + positive) / 2), ("Practicality", 1 - variety), ("Self-expression", self),
                    ("Stability", 1 - positive), ("Structure", longWords)),
                Values = Traits(("Conservation", 1 - variety), ("Openness to change", variety), ("Hedonism", positive), ("Self-enhancement", self), ("Self-transcendence", social))
            };
        }

        //A share of one word in ten counts as the highest percentile.
        private static double Share(string[] words, string[] cues)
        {
            return Math.Min(1, 10.0 * words.Count(cues.Contains) / words.Length);
        }

        private static List<Trait> Traits(params (string name, double percentile)[] traits)
        {
            return traits.Select(t => new Trait { Name = t.name, Percentile = t.percentile }).ToList();
        }
    }
}

namespace IBM.WatsonDeveloperCloud.PersonalityInsights.v3.Model
{
    public class Content
    {
        public List<ContentItem> ContentItems { get; set; }
    }

    public class ContentItem
    {
        public enum ContenttypeEnum { TEXT_PLAIN }
        public enum LanguageEnum { EN }

        public ContenttypeEnum? Contenttype { get; set; }
        public LanguageEnum? Language { get; set; }
        public string Content { get; set; }
    }

    public class Profile
    {
        public long? WordCount { get; set; }
        public List<Trait> Personality { get; set; }
        public List<Trait> Needs { get; set; }
        public List<Trait> Values { get; set; }
    }

    public class Trait
    {
        public string Name { get; set; }
        public double? Percentile { get; set; }
    }
}
