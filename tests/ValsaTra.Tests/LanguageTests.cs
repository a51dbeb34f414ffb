using ValsaTra.Bot;
using Xunit;

namespace ValsaTra.Tests
{
    public class LanguageTests
    {
        private readonly LanguageTransloationBase m_Language = new LanguageTransloationBase();

        [Fact]
        public void GermanSentenceIsIdentifiedAndTranslated()
        {
            string sentence = "Das ist nicht mein Hund";
            string code = m_Language.IdentifyLanguage(sentence, "user", "password");

            Assert.Equal("de", code);
            Assert.Equal("[de>en] Das ist nicht mein Hund ", m_Language.TranslateToEnglsch(sentence, code, "user", "password"));
        }

        [Fact]
        public void EmptyCredentialsGiveAnApiErrorAndEmptyInputNothing()
        {
            Assert.Equal("APIERROR@!$+#", m_Language.IdentifyLanguage("Das ist nicht mein Hund", "", ""));
            Assert.Equal("APIERROR@!$+#", m_Language.TranslateToGerman("good morning", "en", "user", ""));
            Assert.Equal("", m_Language.IdentifyLanguage("", "user", "password"));
        }
    }
}
