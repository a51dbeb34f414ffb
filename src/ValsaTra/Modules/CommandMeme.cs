/*
 * Sends one randomly chosen file from the Memes folder under SaveManager.SavePath to the channel
 * that asked, creating the folder if it is missing; an empty folder gets no reply.
 */
using Discord;
using Discord.Commands;
using Discord.WebSocket;
using ValsaTra.Bot;
using ValsaTra.Utility;
using System;
using System.IO;
using System.Threading.Tasks;

namespace ValsaTra.Modules
{
    public class CommandMeme : ModuleBase<SocketCommandContext>
    {
        public ISocketMessageChannel lastMemeRequest;

        [Command("meme", RunMode = RunMode.Async), Alias("memi", "memes", "fun")]
        public async Task randomMemeAsync()
        {
            if (!Directory.Exists(SaveManager.SavePath + "\\Memes"))
            {
                Directory.CreateDirectory(SaveManager.SavePath + "\\Memes");
            }

            string[] files = Directory.GetFiles(SaveManager.SavePath + "\\Memes");

            if (files.Length != 0)
            {
                // Next(n) returns 0 to n-1, so with three files the index is 0, 1 or 2.
                int index = new Random().Next(files.Length);
                string file = files[index];

                await Context.Channel.SendFileAsync(file);
            }
        }
    }
}
