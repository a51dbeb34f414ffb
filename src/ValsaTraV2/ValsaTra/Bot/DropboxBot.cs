/*
 * Picks a random file from a Dropbox folder, downloads it into the local save directory and
 * returns its local path. The static entry point opens a client, lists the folder through the
 * instance stored by Start, then calls that instance's download method, so Start must run before
 * it.
 */
using Discord;
using Dropbox.Api;
using Dropbox.Api.Files;
using ValsaTra.Utility;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Discord.Commands;

namespace ValsaTra.Bot
{
    public class DropboxBot : m_Utility
    {
        public static DropboxBot m_DropBoxInstance;
        public override void Start()
        {
            m_DropBoxInstance = this;
        }
        public static async Task<string> GetRandomMemePath()
        {
            using (var dbx = new DropboxClient(
                      "YOUR_DROPBOX_ACCESS_TOKEN"
                      )) //Make sure to have your own Dropbox API KEY in order to access the Dropbox-Cloud to implment new ( gifs / pictures ) from their to use.
            {
                var full = await dbx.Users.GetCurrentAccountAsync();
                var List = await m_DropBoxInstance.ListMemes(dbx);
                if (List.Count > 0)
                    return await m_DropBoxInstance.GetRandomMemePath(dbx, List);
                else
                    return "ERROR_1";
            }
        }
        public async Task< List<Metadata>> ListMemes(DropboxClient dbx)
        {
            // Lists the folder recursively, follows further pages by cursor until HasMore is
            // false, then drops folders.
            var list = await dbx.Files.ListFolderAsync("/Discord/Meme", true, false, false, false);
            var entries = list.Entries.ToList();
            while (list.HasMore)
            {
                list = await dbx.Files.ListFolderContinueAsync(list.Cursor);
                entries.AddRange(list.Entries);
            }
            return entries.Where(i => i.IsFile).ToList();
        }

        public async Task<string> GetRandomMemePath(DropboxClient dbx, List<Metadata> files)
        {
            // The upper bound is exclusive, so three files give 0, 1 or 2; the caller ensures
            // Count is nonzero.
            int Number = new Random().Next(0, files.Count);
            var wantedMeme = files[Number];

            using (var response = await dbx.Files.DownloadAsync(wantedMeme.PathLower))
            {
                var responsebyte = await response.GetContentAsByteArrayAsync(); 
                // A local file with the same name is overwritten.
                File.WriteAllBytes(SaveManager.SavePath + "/" + wantedMeme.Name, responsebyte);

                // Looks up the written file by name to return the full path that
                // Directory.GetFiles reports.
                return Directory.GetFiles(SaveManager.SavePath).ToList().Find(x => Path.GetFileName(x) == wantedMeme.Name);
            }
        }
    }
}
