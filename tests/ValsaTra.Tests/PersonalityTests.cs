using System;
using System.Linq;
using ValsaTra.Bot;
using ValsaTra.Utility;
using Xunit;

namespace ValsaTra.Tests
{
    public class PersonalityTests
    {
        private static string Words(int count)
        {
            return string.Join(" ", Enumerable.Range(0, count).Select(i => i % 3 == 0 ? "we" : "together" + i));
        }

        [Fact]
        public void GetResultListsTheTraitsOfEnoughWords()
        {
            string guid = "";
            ErrorReason error = ErrorReason.TIME_OUT;
            string result = new PersonalityInsightsAnalytics().GetResult(Words(120), "Tester", 60, 3, ref guid, ref error);

            Assert.Equal(ErrorReason.NONE, error);
            Assert.StartsWith(guid + "@Personality@", result);
            Assert.Contains("Extraversion=", result);
            Assert.Contains("|UserName=Tester|WordCount=120|PostCount=60|TotalTestCount=3|", result);
            Assert.EndsWith("|@", result);
        }

        [Fact]
        public void GetResultRefusesTooFewWords()
        {
            string guid = "";
            ErrorReason error = ErrorReason.NONE;
            string result = new PersonalityInsightsAnalytics().GetResult(Words(10), "Tester", 10, 1, ref guid, ref error);

            Assert.Equal(ErrorReason.INVALITE_CONTENT, error);
            Assert.Equal("@", result);
        }
    }
}
