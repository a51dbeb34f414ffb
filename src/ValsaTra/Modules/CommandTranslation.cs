/*
 * Administrator command that sets the translation language for the current channel and stores it
 * in the shared translation list on BotBase.m_BotBaseInstance. The argument is matched exactly and
 * case-sensitively against nine two-letter codes or "off"; anything else gets a help listing in
 * the channel. The list holds one LanguageSave per guild, each with a Channels list of
 * LanguageCode entries. A matched code updates the channel's entry, adds one under its guild, or
 * adds a new guild entry. The whole list is then saved under "translationSave" and a confirmation
 * naming the language is sent.
 */
using Discord.Commands;
using ValsaTra.Bot;
using ValsaTra.Utility;
using System.Threading.Tasks;

namespace ValsaTra.Modules
{
    public class CommandTranslation : ModuleBase<SocketCommandContext>
    {
        [Command("translation"), Alias("language", "lang", "translate", "trans"), RequireUserPermission(Discord.GuildPermission.Administrator)]
        public async Task CommandTranslate(string arg)
        {
            // An empty foundLanguageCode after the checks means no match and skips the storage
            // step below.
            string text = "";
            string foundLanguageCode = "";
            string languageName = "";
            // Length picks the branch: length 2 checks language codes, length 3 checks only "off",
            // and any other length is rejected outright. Example: "de" matches below and gives
            // languageName "German"; "DE" matches nothing because == compares case-sensitively.
            if (arg.Length == 2)
            {
                if (arg == "en") { foundLanguageCode = arg; languageName = "English"; }
                if (arg == "ar") { foundLanguageCode = arg; languageName = "Arabic"; }
                if (arg == "fr") { foundLanguageCode = arg; languageName = "French"; }
                if (arg == "de") { foundLanguageCode = arg; languageName = "German"; }
                if (arg == "it") { foundLanguageCode = arg; languageName = "Italian"; }
                if (arg == "ja") { foundLanguageCode = arg; languageName = "Japanese"; }
                if (arg == "pt") { foundLanguageCode = arg; languageName = "Portuguese"; }
                if (arg == "ko") { foundLanguageCode = arg; languageName = "Korean"; }
                if (arg == "es") { foundLanguageCode = arg; languageName = "Spanish"; }
                if (foundLanguageCode == "")
                {
                    // The help text is wrapped in a css-tagged Discord code block and ends with a
                    // usage example built from the bot's current username, such as "@Name
                    // translation en".
                    text = "```css" + @"
Not Supported Language Code.

Supported Codes:

en = English
ar = Arabic
fr = French
de = German
it = Italian
ja = Japanese
pt = Portuguese
ko = Korean
es = Spanish

off = Turn Translation Off

( for English ) @" +
    DiscordBot.m_BotInstance.m_Bot.Username + " translation en```";
                    await Context.Channel.SendMessageAsync(text);
                    await Task.CompletedTask;
                }
            }
            else if (arg.Length == 3)
            {
                // "off" is stored as a code like any other; "no Translation" is used only in the
                // confirmation text.
                if (arg == "off") { foundLanguageCode = arg; languageName = "no Translation"; }
                if (foundLanguageCode == "")
                {
                    text = "```css" + @"
Not Supported Language Code.

Supported Codes:

en = English
ar = Arabic
fr = French
de = German
it = Italian
ja = Japanese
pt = Portuguese
ko = Korean
es = Spanish

off = Turn Translation Off

( for English ) @" +
    DiscordBot.m_BotInstance.m_Bot.Username + " translation en```";
                    await Context.Channel.SendMessageAsync(text);
                    await Task.CompletedTask;
                }
            }
            else
            {
                // Lengths other than 2 or 3, such as "english" with 7 characters, get the same
                // help text without any lookup.
                text = "```css" + @"
Not Supported Language Code.

Supported Codes:

en = English
ar = Arabic
fr = French
de = German
it = Italian
ja = Japanese
pt = Portuguese
ko = Korean
es = Spanish

off = Turn Translation Off

( for English ) @" +
    DiscordBot.m_BotInstance.m_Bot.Username + " translation en```";
                await Context.Channel.SendMessageAsync(text);
                await Task.CompletedTask;
            }
            if (foundLanguageCode != "")
            {
                // With no saved entries yet, a new guild entry is created directly from guild ID,
                // channel ID and code, the same result as the no-matching-guild case after the
                // loop.
                if (BotBase.m_BotBaseInstance.m_Translation.Count == 0)
                {
                    BotBase.m_BotBaseInstance.m_Translation.Add(new LanguageSave(Context.Guild.Id, Context.Channel.Id, foundLanguageCode));
                    // Each change rewrites the whole list, covering every guild, under the same
                    // save name.
                    SaveManager.Save(BotBase.m_BotBaseInstance.m_Translation, "translationSave");
                    text = "```Successfully set the Translation to " + languageName + "```";
                    await Context.Channel.SendMessageAsync(text);
                }
                else
                {
                    // inServer records whether any entry has this guild's ID; inChannel records
                    // whether this channel already has a code under it.
                    bool inServer = false;
                    bool inChannel = false;
                    foreach (LanguageSave translateData in BotBase.m_BotBaseInstance.m_Translation)
                    {
                        if (translateData.ServerID == Context.Guild.Id)
                        {
                            inServer = true;
                            // Channel entries are matched by channel ID and their code is replaced
                            // in place, so repeating the command switches the language rather than
                            // adding a second entry.
                            foreach (LanguageCode code in translateData.Channels)
                            {
                                if (code.channelID == Context.Channel.Id)
                                {
                                    inChannel = true;
                                    code.langugeCode = foundLanguageCode;
                                    SaveManager.Save(BotBase.m_BotBaseInstance.m_Translation, "translationSave");
                                    text = "```Successfully set the Translation to " + languageName + "```";
                                    await Context.Channel.SendMessageAsync(text);
                                    await Task.CompletedTask;
                                }
                            }
                            if (!inChannel)
                            {
                                // A guild entry without this channel gets a new LanguageCode
                                // appended; this changes that entry's Channels, not the list being
                                // iterated.
                                translateData.Channels.Add(new LanguageCode(Context.Channel.Id, foundLanguageCode));
                                SaveManager.Save(BotBase.m_BotBaseInstance.m_Translation, "translationSave");
                                text = "```Successfully set the Translation to " + languageName + "```";
                                await Context.Channel.SendMessageAsync(text);
                                await Task.CompletedTask;
                            }
                        }
                    }
                    // No guild entry matched, so a new LanguageSave is created for this guild with
                    // the current channel and code.
                    if (!inServer)
                    {
                        BotBase.m_BotBaseInstance.m_Translation.Add(new LanguageSave(Context.Guild.Id, Context.Channel.Id, foundLanguageCode));
                        SaveManager.Save(BotBase.m_BotBaseInstance.m_Translation, "translationSave");
                        text = "```Successfully set the Translation to " + languageName + "```";
                        await Context.Channel.SendMessageAsync(text);
                        await Task.CompletedTask;
                    }
                }
            }
        }
    }
}
