using System.Threading.Tasks;
using Discord.Commands;
using ValsaTra.Modules;
using Xunit;

namespace ValsaTra.Tests
{
    public class CommandTests
    {
        [Fact]
        public async Task EveryAIAliasOfCommandNamesReachesItsCommand()
        {
            CommandService commands = new CommandService();
            await commands.AddModuleAsync<CommandAI>(null);
            CommandNames names = new CommandNames();

            AssertAliases(commands, names.aiAddAlias, "ai-add");
            AssertAliases(commands, names.aiRemoveAlias, "ai-remove");
            AssertAliases(commands, names.aiListAlias, "ai-list");
        }

        private static void AssertAliases(CommandService commands, string[] aliases, string name)
        {
            foreach (string alias in aliases)
            {
                SearchResult result = commands.Search(alias);
                Assert.True(result.IsSuccess, alias);
                Assert.All(result.Commands, x => Assert.Equal(name, x.Command.Name));
            }
        }
    }
}
