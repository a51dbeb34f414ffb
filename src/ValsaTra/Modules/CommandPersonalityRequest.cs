/*
 * Gives administrators two commands for the personality analysis. One queues a saved guild member
 * by adding a PIAwater entry to the shared PersonalityInsightsAnalytics awaiter list. The other
 * switches the analysis on or off for every saved user of the guild and writes the whole user list
 * to storage.
 */
using Discord;
using Discord.Commands;
using ValsaTra.Bot;
using ValsaTra.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ValsaTra.Modules
{
    public class CommandPersonalityRequest : ModuleBase<SocketCommandContext>
    {
        [Command("personality")]
        [RequireUserPermission(GuildPermission.Administrator)]
        public async Task PersonalitypCommandAsync(params string[] ID)
        {
            // When the window's personality-test option is off, the command returns without any
            // reply.
            if (Utility.m_Utility.m_Window.m_PersonalityTestChecked)
            {
                // The user id is parsed from the arguments and looked up in this guild; null means
                // no UserSave exists for that pair.
                Utility.UserSave foundUser = BotBase.m_BotBaseInstance.GetUser(Utility.m_Utility.m_Instance.GetIDFromArgument(ID), Context.Guild.Id);
                if(foundUser != null)
                {
                    // The bot itself is queued with a null channel instead of a DM channel, inside
                    // a try block so a failure is only logged.
                    if (foundUser.userID == Bot.DiscordBot.m_BotInstance.m_Bot.Id)
                    {
                        try
                        {
                            PersonalityInsightsAnalytics.m_PIInstance.m_Awaiter.Add(new PIAwater(foundUser, Context.Message, true, null));
                        }
                        catch (Exception err)
                        {
                            Utility.m_Utility.m_Instance.Log(err);
                        }
                    }
                    else
                    {
                        // For any other user the client fetches the user and opens a DM channel,
                        // which is passed to PIAwater. This branch has no try block, so errors
                        // propagate out of the command.
                        PersonalityInsightsAnalytics.m_PIInstance.m_Awaiter.Add(new PIAwater(foundUser, Context.Message, true, await (await Context.Client.GetUserAsync(foundUser.userID)).CreateDMChannelAsync()));
                    }
                    
                }
                else
                {
                    await Context.Channel.SendMessageAsync("Cant find the User, maybe he don't write a single message.");
                }
            }

            await Task.CompletedTask;
            return;
        }

        [Command("PI")]
        [RequireUserPermission(GuildPermission.Administrator)]
        public async Task PIEnableAsync(string enable)
        {
            // Matching uses Contains, so any argument containing true or false is accepted. True
            // is tested first, so an argument like "falsetrue" turns the test on.
            if (enable.Contains("true") || enable.Contains("false"))
            {
                bool result = enable.Contains("true");

                List<UserSave> users = BotBase.m_BotBaseInstance.m_User.FindAll(x => x.serverID == Context.Guild.Id);
                foreach (UserSave user in users)
                {
                    user.inServerEnabled = result;
                }

                // The whole user list is saved under the name user, not only this guild's entries.
                SaveManager.Save(BotBase.m_BotBaseInstance.m_User, "user");

                await Context.Channel.SendMessageAsync("Personality test was sucessfully set to " + result.ToString());
            }
            else
            {
                await Context.Channel.SendMessageAsync("```" + "\n" + "To enable the personality test use:" + "\n" + "@" + Bot.DiscordBot.m_BotInstance.m_Bot.Username + " pi true" + "\n\n" + "To disable the personality test use:" + "\n" +"@" + Bot.DiscordBot.m_BotInstance.m_Bot.Username + " pi false" + "\n" + "```");
            }
        }
    }
}
