/*
 * Identifies the language of a text and translates a text into one of nine fixed target languages
 * through the translator service client. Every method builds a new LanguageTranslatorService and
 * sets the api and pass credentials given by the caller. Any exception from that setup or from the
 * service call becomes the marker string "APIERROR@!$+#" instead of being thrown, so callers must
 * compare results against that marker. Start publishes the instance through the static
 * m_LanguageInstance. The nine TranslateTo methods differ only in the target language code they
 * set.
 */
using Discord;
using Discord.Commands;
using Discord.WebSocket;
using ValsaTra.Utility;
using IBM.WatsonDeveloperCloud.LanguageTranslator.v2;
using IBM.WatsonDeveloperCloud.LanguageTranslator.v2.Model;
using IBM.WatsonDeveloperCloud.PersonalityInsights.v3;
using IBM.WatsonDeveloperCloud.PersonalityInsights.v3.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValsaTra.Bot
{
    public class LanguageTransloationBase : m_Utility
    {
        /// <summary>
        /// Shared handle set by Start; it stays null until Start has run, and a later Start on
        /// another instance replaces it.
        /// </summary>
        public static LanguageTransloationBase m_LanguageInstance;

        public override void Start()
        {
            m_LanguageInstance = this;
        }

        public string credentials = string.Empty;

        /// <summary>
        /// Returns the language code the service ranks first, or string.Empty for an empty input
        /// without calling the service, or the error marker when the credentials or the call fail.
        /// The input must not be null, since the Contains check below runs outside any try block.
        /// </summary>
        public string IdentifyLanguage(string input, string api, string pass)
        {
            if (input != "")
            {
                LanguageTranslatorService service = new LanguageTranslatorService();

                try
                {
                    service.SetCredential(api, pass);
                }
                catch (Exception e)
                {
                    return "APIERROR@!$+#";
                }

                // For input with spaces only one word is sent: the first one longer than three
                // characters, and the method returns on it without looking at later words. For "a
                // big elephant walks" the words "a" and "big" are skipped and "elephant" alone is
                // identified.
                if (input.Contains(" "))
                {
                    string[] test = input.Split(' ');

                    foreach (string s in test)
                    {
                        if(s != "" && s.Length > 3)
                        {
                            try
                            {
                                // Languages[0] is the service's first-ranked guess; an empty list
                                // throws here and is turned into the error marker like any other
                                // service failure.
                                return service.Identify(s).Languages[0].Language;
                            }
                            catch(Exception e)
                            {
                                return "APIERROR@!$+#";
                            }
                            
                        }
                    }
                }
                //No space, or no word longer than three letters: the whole input.
                {
                    // For "la la la" each word has only two characters, so the loop sends nothing
                    // and the full string is identified here.
                    try
                    {
                        return service.Identify(input).Languages[0].Language;
                    }

                    catch (Exception e)
                    {
                        return "APIERROR@!$+#";
                    }
                }
            }

            // Only an empty input reaches this line, since every other path returns inside the
            // branch above.
            return string.Empty;
        }

        /// <summary>
        /// Translates input from sourceLanguage into English ("en"), sending it as a one-item Text
        /// list. The result joins every returned translation with a space after each, so a single
        /// translation "Hello" comes back as "Hello " with a trailing space. A failed credential or
        /// translate call returns the error marker instead.
        /// </summary>
        public string TranslateToEnglsch(string input, string sourceLanguage, string api, string pass)
        {
            TranslateRequest translateRequest = new TranslateRequest();

            translateRequest.Target = "en";
            translateRequest.Source = sourceLanguage;
            translateRequest.Text = new List<string>();
            translateRequest.Text.Add(input);

            LanguageTranslatorService service = new LanguageTranslatorService();

            // Placeholder result; it is read only after Translate has replaced it, because every
            // failure returns from the catch first.
            TranslationResult result = new TranslationResult();

            try
            {
                // Credentials are set inside the same try as the call, so a rejected credential
                // also yields the error marker rather than an exception.
                service.SetCredential(api, pass);
                result = service.Translate(translateRequest);
            }
            catch (Exception e)
            {
                return "APIERROR@!$+#";
            }

            string output = "";

            foreach (Translation t in result.Translations)
            {
                output += t.TranslationOutput + " ";
            }

            return output;
        }

        /// <summary>
        /// Same flow as TranslateToEnglsch with target "ar": a one-item request, the error marker
        /// on failure, and translations joined with a trailing space each.
        /// </summary>
        public string TranslateToArabic(string input, string sourceLanguage, string api, string pass)
        {
            TranslateRequest translateRequest = new TranslateRequest();

            translateRequest.Target = "ar";
            translateRequest.Source = sourceLanguage;
            translateRequest.Text = new List<string>();
            translateRequest.Text.Add(input);

            LanguageTranslatorService service = new LanguageTranslatorService();

            TranslationResult result = new TranslationResult();

            try
            {
                service.SetCredential(api, pass);
                result = service.Translate(translateRequest);
            }catch(Exception e)
            {
                return "APIERROR@!$+#";
            }

            string output = "";

            foreach (Translation t in result.Translations)
            {
                output += t.TranslationOutput + " ";
            }

            return output;
        }

        /// <summary>
        /// Same flow as TranslateToEnglsch with target "fr": a one-item request, the error marker
        /// on failure, and translations joined with a trailing space each.
        /// </summary>
        public string TranslateToFrench(string input, string sourceLanguage, string api, string pass)
        {
            TranslateRequest translateRequest = new TranslateRequest();

            translateRequest.Target = "fr";
            translateRequest.Source = sourceLanguage;
            translateRequest.Text = new List<string>();
            translateRequest.Text.Add(input);

            LanguageTranslatorService service = new LanguageTranslatorService();

            TranslationResult result = new TranslationResult();

            try
            {
                service.SetCredential(api, pass);
                result = service.Translate(translateRequest);
            }
            catch (Exception e)
            {
                return "APIERROR@!$+#";
            }

            string output = "";

            foreach (Translation t in result.Translations)
            {
                output += t.TranslationOutput + " ";
            }

            return output;
        }

        /// <summary>
        /// Same flow as TranslateToEnglsch with target "de": a one-item request, the error marker
        /// on failure, and translations joined with a trailing space each.
        /// </summary>
        public string TranslateToGerman(string input, string sourceLanguage, string api, string pass)
        {
            TranslateRequest translateRequest = new TranslateRequest();

            translateRequest.Target = "de";
            translateRequest.Source = sourceLanguage;
            translateRequest.Text = new List<string>();
            translateRequest.Text.Add(input);

            LanguageTranslatorService service = new LanguageTranslatorService();

            TranslationResult result = new TranslationResult();

            try
            {
                service.SetCredential(api, pass);
                result = service.Translate(translateRequest);
            }
            catch (Exception e)
            {
                return "APIERROR@!$+#";
            }

            string output = "";

            foreach (Translation t in result.Translations)
            {
                output += t.TranslationOutput + " ";
            }

            return output;
        }

        /// <summary>
        /// Same flow as TranslateToEnglsch with target "it": a one-item request, the error marker
        /// on failure, and translations joined with a trailing space each.
        /// </summary>
        public string TranslateToItalian(string input, string sourceLanguage, string api, string pass)
        {
            TranslateRequest translateRequest = new TranslateRequest();

            translateRequest.Target = "it";
            translateRequest.Source = sourceLanguage;
            translateRequest.Text = new List<string>();
            translateRequest.Text.Add(input);

            LanguageTranslatorService service = new LanguageTranslatorService();

            TranslationResult result = new TranslationResult();

            try
            {
                service.SetCredential(api, pass);
                result = service.Translate(translateRequest);
            }
            catch (Exception e)
            {
                return "APIERROR@!$+#";
            }

            string output = "";

            foreach (Translation t in result.Translations)
            {
                output += t.TranslationOutput + " ";
            }

            return output;
        }

        /// <summary>
        /// Same flow as TranslateToEnglsch with target "ja": a one-item request, the error marker
        /// on failure, and translations joined with a trailing space each.
        /// </summary>
        public string TranslateToJapanese(string input, string sourceLanguage, string api, string pass)
        {
            TranslateRequest translateRequest = new TranslateRequest();

            translateRequest.Target = "ja";
            translateRequest.Source = sourceLanguage;
            translateRequest.Text = new List<string>();
            translateRequest.Text.Add(input);

            LanguageTranslatorService service = new LanguageTranslatorService();

            TranslationResult result = new TranslationResult();

            try
            {
                service.SetCredential(api, pass);
                result = service.Translate(translateRequest);
            }
            catch (Exception e)
            {
                return "APIERROR@!$+#";
            }

            string output = "";

            foreach (Translation t in result.Translations)
            {
                output += t.TranslationOutput + " ";
            }

            return output;
        }

        /// <summary>
        /// Same flow as TranslateToEnglsch with target "pt": a one-item request, the error marker
        /// on failure, and translations joined with a trailing space each.
        /// </summary>
        public string TranslateToPortoguese(string input, string sourceLanguage, string api, string pass)
        {
            TranslateRequest translateRequest = new TranslateRequest();

            translateRequest.Target = "pt";
            translateRequest.Source = sourceLanguage;
            translateRequest.Text = new List<string>();
            translateRequest.Text.Add(input);

            LanguageTranslatorService service = new LanguageTranslatorService();

            TranslationResult result = new TranslationResult();

            try
            {
                service.SetCredential(api, pass);
                result = service.Translate(translateRequest);
            }
            catch (Exception e)
            {
                return "APIERROR@!$+#";
            }

            string output = "";

            foreach (Translation t in result.Translations)
            {
                output += t.TranslationOutput + " ";
            }

            return output;
        }

        /// <summary>
        /// Same flow as TranslateToEnglsch with target "ko": a one-item request, the error marker
        /// on failure, and translations joined with a trailing space each.
        /// </summary>
        public string TranslateToKorean(string input, string sourceLanguage, string api, string pass)
        {
            TranslateRequest translateRequest = new TranslateRequest();

            translateRequest.Target = "ko";
            translateRequest.Source = sourceLanguage;
            translateRequest.Text = new List<string>();
            translateRequest.Text.Add(input);

            LanguageTranslatorService service = new LanguageTranslatorService();

            TranslationResult result = new TranslationResult();

            try
            {
                service.SetCredential(api, pass);
                result = service.Translate(translateRequest);
            }
            catch (Exception e)
            {
                return "APIERROR@!$+#";
            }

            string output = "";

            foreach (Translation t in result.Translations)
            {
                output += t.TranslationOutput + " ";
            }

            return output;
        }

        /// <summary>
        /// Same flow as TranslateToEnglsch with target "es": a one-item request, the error marker
        /// on failure, and translations joined with a trailing space each.
        /// </summary>
        public string TranslateToSpanish(string input, string sourceLanguage, string api, string pass)
        {
            TranslateRequest translateRequest = new TranslateRequest();

            translateRequest.Target = "es";
            translateRequest.Source = sourceLanguage;
            translateRequest.Text = new List<string>();
            translateRequest.Text.Add(input);

            LanguageTranslatorService service = new LanguageTranslatorService();

            TranslationResult result = new TranslationResult();

            try
            {
                service.SetCredential(api, pass);
                result = service.Translate(translateRequest);
            }
            catch (Exception e)
            {
                return "APIERROR@!$+#";
            }

            string output = "";

            foreach (Translation t in result.Translations)
            {
                output += t.TranslationOutput + " ";
            }

            return output;
        }
    }
}
