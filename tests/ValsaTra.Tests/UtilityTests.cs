using ValsaTra.Utility;
using Xunit;

namespace ValsaTra.Tests
{
    public class UtilityTests
    {
        private readonly m_Utility m_Utility = new m_Utility();

        [Fact]
        public void GetIDFromMassageFindsMentionsAndStartsTheCommandBehindTheBot()
        {
            int argPos = 0;
            Assert.Equal(new[] { "7", "42" }, m_Utility.GetIDFromMassage("<@7> and <@!42> ping", ref argPos, 42));
            Assert.Equal("ping", "<@7> and <@!42> ping".Substring(argPos));

            argPos = 0;
            Assert.Empty(m_Utility.GetIDFromMassage("just a text 42", ref argPos, 42));
            Assert.Equal(0, argPos);
        }

        [Fact]
        public void GetIDFromArgumentReadsOneMentionOnly()
        {
            Assert.Equal(123UL, m_Utility.GetIDFromArgument(new[] { "<#123>" }));
            Assert.Equal(9UL, m_Utility.GetIDFromArgument(new[] { "<@!9>" }));
            Assert.Equal(55UL, m_Utility.GetIDFromArgument(new[] { "<a:dance:55>" }));
            Assert.Equal(0UL, m_Utility.GetIDFromArgument(new[] { "general" }));
            Assert.Equal(0UL, m_Utility.GetIDFromArgument(new[] { "<#1>", "<#2>" }));
        }
    }
}
