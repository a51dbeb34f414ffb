/*
 * Relays a user's message to Cleverbot and posts the reply in the same channel, reusing one
 * session per server from BotBase's session list. A session is created with the given API key on
 * first use for that server. If the request throws, an error notice goes to the server's log
 * channel and no reply is sent. BotBase.Start must have run, since its static instance is
 * dereferenced.
 */
using Cleverbot.Net;
using Discord;
using Discord.WebSocket;
using ValsaTra.Utility;
using System.Threading.Tasks;

namespace ValsaTra.Bot
{
  public class CleverBotBot : m_Utility
  {
    public static CleverBotBot m_CleverBotInstance = null;
    public DiscordBot m_Bot = null;
    public override void Start()
    {
      m_CleverBotInstance = this;
    }

    /// <summary>
    /// api is used only when a session is created, so an existing session keeps its first key even
    /// if a different one is passed.
    /// </summary>
    public async Task SayToDiscord(string question, SocketUserMessage user, ulong serverID, string api)
    {
      try
      {
        BotBase.APISessionProvider session = BotBase.m_BotBaseInstance.m_APISessions.Find(x => x.ServerID == serverID);
        if (session != null)
        {
          if (session.m_CleverbotSession == null)
          {
            // Entry came from Start's rebuilt list but had no session yet.
            Log("0");
            session.m_CleverbotSession = new CleverbotSession(api, false);
          }
        }
        else
        {
          // No entry for this server, so one is created and kept for later messages.
          Log("1");
          session = new BotBase.APISessionProvider();
          session.m_CleverbotSession = new CleverbotSession(api, false);
          session.ServerID = serverID;
          BotBase.m_BotBaseInstance.m_APISessions.Add(session);
        }
        CleverbotSession cleverbotSession = session.m_CleverbotSession;
        CleverbotResponse cResponse = new CleverbotResponse();
        bool valid = true;
        try
        {
          cResponse = await cleverbotSession.GetResponseAsync(question);
        }
        catch (System.Exception e)
        {
          Log(e);
          // Finds the subscribed server whose channelIDs contain this channel, then that server's
          // log channel.
          ServerSave cleverChannel = BotBase.m_BotBaseInstance.m_CleverBotSubsciber.Find(x => x.channelIDs.Find(y => y == user.Channel.Id) == user.Channel.Id);
          LogChannel logChannel = BotBase.m_BotBaseInstance.m_LogChannels.Find(x => x.ServerID == cleverChannel.serverID);
          if (logChannel != null)
          {
            await (DiscordBot.m_BotInstance.m_client.GetGuild(logChannel.ServerID).GetChannel(logChannel.ChannelID) as ISocketMessageChannel).SendMessageAsync("**ERROR:** It looks like the API Key of the AI Chat is not valid.");
          }
          valid = false;
        }
        // When the request failed, valid is false and the user gets no reply.
        if (valid)
        {
          await user.Channel.SendMessageAsync(cResponse.Response);
        }
      }
      catch (System.Exception e)
      {
        Log(e);
      }
    }
  }
}
