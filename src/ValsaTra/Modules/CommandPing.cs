/*
 * Discord command module with two plain replies: a fixed good-luck message, and the client's
 * current latency in milliseconds.
 */
using Discord.Commands;
using Discord.WebSocket;
using ValsaTra.Bot;

using System.Threading.Tasks;

namespace ValsaTra.Modules
{
    public class CommandPing : ModuleBase<SocketCommandContext>
    {
        [Command("good luck"), Alias("good luck", "goodluck","gl","luck")]
        public async Task GoodLuckAsync()
        {
            await ReplyAsync($"good luck!");
        }

        [Command("ping"), Alias("pong", "lag", "Latency", "ms", "milliseconds", "delay", "p")]
        public async Task Pingsync()
        {
            // Latency is the value the connected client holds when the command runs.
            await ReplyAsync($"Delay **{Context.Client.Latency}**ms");
        }

    }
}
