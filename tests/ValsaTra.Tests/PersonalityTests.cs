using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using ValsaTra.Bot;
using ValsaTra.TCP;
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

        [Fact]
        public void ImageAppSaysItIsOpenAndAnswersThePathOfTheResult()
        {
            BotBase botBase = new BotBase();
            BotBase.m_BotBaseInstance = botBase;
            new TCPManager().Start();
            string imageApp = typeof(PersonalityTests).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().First(x => x.Key == "ImageApp").Value;
            Process app = Process.Start("dotnet", "\"" + imageApp + "\"");
            try
            {
                for (int i = 0; i < 100 && !botBase.m_ImageCaptureAppOpen; i++)
                {
                    new TCPClient(true, "@IMAGE_OPEN?@");
                    Thread.Sleep(200);
                }
                Assert.True(botBase.m_ImageCaptureAppOpen);

                PIAwater job = new PIAwater();
                botBase.m_CurrentPIJob = job;
                ErrorReason error = ErrorReason.NONE;
                new TCPClient(false, new PersonalityInsightsAnalytics().GetResult(Words(120), "Tester", 60, 1, ref job.GUID, ref error));
                for (int i = 0; i < 100 && job.retunPath == ""; i++)
                {
                    Thread.Sleep(100);
                }

                Assert.Contains("UserName=Tester", File.ReadAllLines(job.retunPath));
                Assert.Contains("WordCount=120", File.ReadAllLines(job.retunPath));
            }
            finally
            {
                app.Kill();
            }
        }
    }
}
