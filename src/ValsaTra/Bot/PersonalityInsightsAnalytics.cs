/*
 * Sends text to the Personality Insights service and flattens the resulting profile into one
 * delimited string for the bot. GetResult keeps fixed trait names from the Personality, Needs and
 * Values lists and scales each percentile to a whole number from 0 to 100. It appends the user
 * name, word count, post count and total test count, and wraps the pairs as
 * "guid@Personality@Name=Value|...|@". The fresh GUID and the error outcome come back through ref
 * parameters. Start publishes the instance through the static m_PIInstance.
 */
using Discord;
using Discord.Commands;
using Discord.WebSocket;
using ValsaTra.Utility;
using IBM.WatsonDeveloperCloud.PersonalityInsights.v3;
using IBM.WatsonDeveloperCloud.PersonalityInsights.v3.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValsaTra.Bot
{
    public class PersonalityInsightsAnalytics : m_Utility
    {
        /// <summary>
        /// Shared handle set by Start; it is null until Start has run.
        /// </summary>
        public static PersonalityInsightsAnalytics m_PIInstance;

        public override void Start()
        {
            m_PIInstance = this;
        }

        /// <summary>
        /// List of pending PIAwater requests, shared through the instance; nothing in GetResult
        /// reads or changes it.
        /// </summary>
        public List<PIAwater> m_Awaiter = new List<PIAwater>();

        /// <summary>
        /// A fixed English sample passage; GetResult analyses its input parameter, not this text.
        /// </summary>
        public string TestContent = "The IBM Watson™ Personality Insights service provides a Representational State Transfer" +
            "( REST) Application Programming Interface( API) that enables applications to derive insights from social media, " +
            "enterprise data, or other digital communications." +
            "The service uses linguistic analytics to infer individuals' intrinsic personality characteristics, " +
            "including Big Five, Needs, and Values, from digital communications such as email, text messages, tweets, " +
            "and forum posts. The service can automatically infer, from potentially noisy social media, portraits of individuals that reflect their personality characteristics. " +
            "The service can report consumption preferences based on the results of its analysis, and for JSON content that is timestamped, it can report temporal behavior.";

        /// <summary>
        /// For GUID g a success returns, for example,
        /// "g@Personality@Agreeableness=63|Openness=80|UserName=x|WordCount=120|PostCount=5|TotalTestCount=2|@",
        /// with error set to NONE. Any exception from the profile call or from building the string
        /// makes it return "@" with error set to INVALITE_CONTENT, while GUIDRetunrn still holds
        /// the new GUID.
        /// </summary>
        public string GetResult(string input, string UserName, int PostCount, int TotalTestCount, ref string GUIDRetunrn, ref ErrorReason error)
        {
            string final = "";
            // The GUID is created and handed out before any service call, so the caller gets one
            // even when the analysis fails.
            string guid = Guid.NewGuid().ToString();

            GUIDRetunrn = guid;

            final = guid + "@Personality@";

            PersonalityInsightsService service = new PersonalityInsightsService();

            // A failure to set the version or the credentials is only logged; the method still
            // goes on to the Profile call.
            try
            {
                service.VersionDate = "2016-10-20";
                service.SetCredential("YOUR_PERSONALITY_INSIGHTS_USERNAME", "YOUR_PERSONALITY_INSIGHTS_PASSWORD");
            }
            catch (Exception e)
            {
                Log(e);
            }

            Content content = new Content();

            // The text goes as one plain-text item tagged as English, whatever language the input
            // is in.
            content.ContentItems = new List<ContentItem>()
            {
                new ContentItem()
                {
                    Contenttype = IBM.WatsonDeveloperCloud.PersonalityInsights.v3.Model.ContentItem.ContenttypeEnum.TEXT_PLAIN, Language = IBM.WatsonDeveloperCloud.PersonalityInsights.v3.Model.ContentItem.LanguageEnum.EN,
                    Content = input
                }
                
            };

            Profile result;

            try
            {
                // Every step from the call to the string building sits in this try, so an
                // exception while reading the profile ends the same way as a failed call.
                result = service.Profile(content, "text/plain", null, "application/json", true, true, true);

                List<string> pairs = new List<string>();

                // Only these five trait names are kept, matched exactly and case-sensitively; the
                // pairs follow the order in which the service lists the traits, not the order of
                // the checks.
                foreach (Trait t in result.Personality)
                {
                    if (t.Name == "Agreeableness")
                    {
                        string kp = t.Name + "=";
                        // Percentile is scaled to 0–100 with Math.Round, which rounds halves to
                        // even: 0.634 gives 63.4 and then 63, and 0.625 gives 62.5 and then 62.
                        kp += Math.Round(t.Percentile.Value * 100).ToString();
                        pairs.Add(kp);
                    }

                    if (t.Name == "Conscientiousness")
                    {
                        string kp = t.Name + "=";
                        kp += Math.Round(t.Percentile.Value * 100).ToString();
                        pairs.Add(kp);
                    }

                    if (t.Name == "Openness")
                    {
                        string kp = t.Name + "=";
                        kp += Math.Round(t.Percentile.Value * 100).ToString();
                        pairs.Add(kp);
                    }

                    if (t.Name == "Extraversion")
                    {
                        string kp = t.Name + "=";
                        kp += Math.Round(t.Percentile.Value * 100).ToString();
                        pairs.Add(kp);
                    }

                    if (t.Name == "Emotional range")
                    {
                        string kp = t.Name + "=";
                        kp += Math.Round(t.Percentile.Value * 100).ToString();
                        pairs.Add(kp);
                    }
                }

                // Twelve need names are kept from the Needs list, with the same matching and
                // scaling as above.
                foreach (Trait t in result.Needs)
                {
                    if (t.Name == "Challenge")
                    {
                        string kp = t.Name + "=";
                        kp += Math.Round(t.Percentile.Value * 100).ToString();
                        pairs.Add(kp);
                    }

                    if (t.Name == "Closeness")
                    {
                        string kp = t.Name + "=";
                        kp += Math.Round(t.Percentile.Value * 100).ToString();
                        pairs.Add(kp);
                    }

                    if (t.Name == "Curiosity")
                    {
                        string kp = t.Name + "=";
                        kp += Math.Round(t.Percentile.Value * 100).ToString();
                        pairs.Add(kp);
                    }

                    if (t.Name == "Excitement")
                    {
                        string kp = t.Name + "=";
                        kp += Math.Round(t.Percentile.Value * 100).ToString();
                        pairs.Add(kp);
                    }

                    if (t.Name == "Harmony")
                    {
                        string kp = t.Name + "=";
                        kp += Math.Round(t.Percentile.Value * 100).ToString();
                        pairs.Add(kp);
                    }

                    if (t.Name == "Ideal")
                    {
                        string kp = t.Name + "=";
                        kp += Math.Round(t.Percentile.Value * 100).ToString();
                        pairs.Add(kp);
                    }

                    if (t.Name == "Liberty")
                    {
                        string kp = t.Name + "=";
                        kp += Math.Round(t.Percentile.Value * 100).ToString();
                        pairs.Add(kp);
                    }

                    if (t.Name == "Love")
                    {
                        string kp = t.Name + "=";
                        kp += Math.Round(t.Percentile.Value * 100).ToString();
                        pairs.Add(kp);
                    }

                    if (t.Name == "Practicality")
                    {
                        string kp = t.Name + "=";
                        kp += Math.Round(t.Percentile.Value * 100).ToString();
                        pairs.Add(kp);
                    }

                    if (t.Name == "Self-expression")
                    {
                        string kp = t.Name + "=";
                        kp += Math.Round(t.Percentile.Value * 100).ToString();
                        pairs.Add(kp);
                    }

                    if (t.Name == "Stability")
                    {
                        string kp = t.Name + "=";
                        kp += Math.Round(t.Percentile.Value * 100).ToString();
                        pairs.Add(kp);
                    }

                    if (t.Name == "Structure")
                    {
                        string kp = t.Name + "=";
                        kp += Math.Round(t.Percentile.Value * 100).ToString();
                        pairs.Add(kp);
                    }
                }

                // Five value names are kept from the Values list; "Openness to change" must match
                // exactly, including its spaces and lower case.
                foreach (Trait t in result.Values)
                {
                    if (t.Name == "Conservation")
                    {
                        string kp = t.Name + "=";
                        kp += Math.Round(t.Percentile.Value * 100).ToString();
                        pairs.Add(kp);
                    }

                    if (t.Name == "Openness to change")
                    {
                        string kp = t.Name + "=";
                        kp += Math.Round(t.Percentile.Value * 100).ToString();
                        pairs.Add(kp);
                    }

                    if (t.Name == "Hedonism")
                    {
                        string kp = t.Name + "=";
                        kp += Math.Round(t.Percentile.Value * 100).ToString();
                        pairs.Add(kp);
                    }

                    if (t.Name == "Self-enhancement")
                    {
                        string kp = t.Name + "=";
                        kp += Math.Round(t.Percentile.Value * 100).ToString();
                        pairs.Add(kp);
                    }

                    if (t.Name == "Self-transcendence")
                    {
                        string kp = t.Name + "=";
                        kp += Math.Round(t.Percentile.Value * 100).ToString();
                        pairs.Add(kp);
                    }
                }

                // The metadata pairs always come after all trait pairs, in the order UserName,
                // WordCount, PostCount, TotalTestCount.
                string userName = "UserName=";
                userName += UserName;
                pairs.Add(userName);

                string WordCount = "WordCount=";
                // WordCount is the count the service reports for the analysed text, unlike
                // PostCount and TotalTestCount, which are copied from the caller.
                WordCount += result.WordCount.Value.ToString();
                pairs.Add(WordCount);

                string PosetCount = "PostCount=";
                PosetCount += PostCount;
                pairs.Add(PosetCount);

                string TestCount = "TotalTestCount=";
                TestCount += TotalTestCount;
                pairs.Add(TestCount);

                // Each pair gets a trailing "|", so the last pair is followed by "|" and then by
                // the closing "@" added on return.
                foreach (string pair in pairs)
                {
                    final += pair + "|";
                }

                // Error is written only here or in the catch, so every return sets it.
                error = ErrorReason.NONE;
            }
            catch (Exception e)
            {
                error = ErrorReason.INVALITE_CONTENT;
                // Clearing final also drops the GUID prefix, so a failure returns just "@".
                final = "";
            }

            return final + "@";
        }
    }
}
