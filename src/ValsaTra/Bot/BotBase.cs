/*
 * Loads saved bot state at startup and runs two recurring jobs. The first is a five-minute stats
 * refresh that renames configured guild channels with member, online and daily counts. The second
 * is a personality-test pipeline driven through Update: it takes the head of m_PI's awaiter queue,
 * computes its result text and launches an external image capture program. It then queries that
 * program over TCP every two seconds until m_ImageCaptureAppOpen is set, sends the result and
 * delivers the returned image file. Start must run first, because it sets the static instance and
 * m_PI that the timers and CleverBotBot read.
 */
using Cleverbot.Net;
using Discord.WebSocket;
using ValsaTra.TCP;
using ValsaTra.Utility;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Timers;

namespace ValsaTra.Bot
{
  public class BotBase : m_Utility
  {
    /// <summary>
    /// Servers subscribed to the AI chat; CleverBotBot searches each entry's channelIDs to find
    /// which server a message channel belongs to.
    /// </summary>
    public List<ServerSave> m_CleverBotSubsciber = new List<ServerSave> ();
    public List<UserSave> m_User = new List<UserSave>();
    /// <summary>
    /// Static handle set in Start and read by CleverBotBot, so it stays null until Start has run.
    /// </summary>
    public static BotBase m_BotBaseInstance = null;
    public PersonalityInsightsAnalytics m_PI = null;
    /// <summary>
    /// Set only in the send-data stage, after the capture app reports open; it is cleared together
    /// with m_CurrentPIJobChecker when a job ends.
    /// </summary>
    public PIAwater m_CurrentPIJob = null;
    public bool m_ImageCaptureAppOpen = false;
    public bool m_ImageAppImpulsStart = false;
    /// <summary>
    /// Two-second retry timer for launching or querying the capture app; while it is enabled, the
    /// launch stage in PIRelated is skipped.
    /// </summary>
    public Timer m_ImageAppOpenImpuls = new Timer();
    public int m_TotalTestCount = 0;
    public bool m_ImageAppStart = false;
    public Process m_ImageApp;
    /// <summary>
    /// Set as soon as a job's result is computed, before the capture app is open; it blocks a
    /// second launch while non-null.
    /// </summary>
    public PIAwater m_CurrentPIJobChecker = null;
    /// <summary>
    /// Result text computed for the current job and later handed to TCPClient in the send-data
    /// stage.
    /// </summary>
    public string m_CurrentResult = "";
    public bool m_ImageJobFinished = false;
    public DiscordBot m_Bot = null;
    /// <summary>
    /// Day of the month of the last daily reset, persisted under "Day" and compared with
    /// DateTime.Today.Day.
    /// </summary>
    public int Day;
    public List<LogChannel> m_LogChannels = new List<LogChannel>();
    public List<LanguageSave> m_Translation = new List<LanguageSave> ();
    public List<Ticket> m_Tickets = new List<Ticket>();
    public List<StatsData> m_Stats = new List<StatsData>();
    public Timer updateStats = new Timer();
    public List<APIStore> m_API = new List<APIStore>();
    /// <summary>
    /// One entry per server with a saved API key; sessions start null and are created lazily by
    /// CleverBotBot.SayToDiscord.
    /// </summary>
    public List<APISessionProvider> m_APISessions = new List<APISessionProvider>();

    /// <summary>
    /// Pairs a server ID with its lazily created Cleverbot session; these entries are rebuilt in
    /// Start rather than loaded from a save.
    /// </summary>
    public class APISessionProvider
    {
      public CleverbotSession m_CleverbotSession;
      public ulong ServerID;
    }

    /// <summary>
    /// Each key is loaded only if it exists, so missing data leaves the field initializers in place
    /// (empty lists, zero counters).
    /// </summary>
    public override void Start()
    {
      m_BotBaseInstance = this;
      m_PI = PersonalityInsightsAnalytics.m_PIInstance;
      if (SaveManager.DataExist("totalPITestCount"))
      {
        m_TotalTestCount = (int)SaveManager.Load("totalPITestCount");
      }
      if (SaveManager.DataExist("cleverBotSubscriber"))
      {
        m_CleverBotSubsciber = (List<ServerSave>)SaveManager.Load("cleverBotSubscriber");
      }
      if (SaveManager.DataExist("user"))
      {
        m_User = (List<UserSave>)SaveManager.Load("user");
      }
      if (SaveManager.DataExist("logChannels"))
      {
        m_LogChannels = (List<LogChannel>)SaveManager.Load("logChannels");
      }
      if (SaveManager.DataExist("translationSave"))
      {
        m_Translation = (List<LanguageSave>)SaveManager.Load("translationSave");
      }
      if (SaveManager.DataExist("serverStats"))
      {
        m_Stats = (List<StatsData>)SaveManager.Load("serverStats");
      }
      if (SaveManager.DataExist("Day"))
      {
        Day = (int)SaveManager.Load("Day");
      }
      if (SaveManager.DataExist("API"))
      {
        m_API = (List<APIStore>)SaveManager.Load("API");
        // Rebuilds one empty session entry per saved API store; Clear keeps a repeated Start from
        // producing duplicate server entries.
        m_APISessions.Clear();
        foreach (APIStore api in m_API)
        {
          APISessionProvider session = new APISessionProvider();
          session.ServerID = api.ServerID;
          m_APISessions.Add(session);
        }
      }
      updateStats.Interval = 300000; //5 min
      updateStats.Elapsed += new ElapsedEventHandler(UpdateStats_Elapsed);
      updateStats.Start();
    }

    /// <summary>
    /// Exceptions from the rename are logged instead of rethrown, so the awaiting ChangingChannels
    /// still reaches timer.Stop.
    /// </summary>
    private async System.Threading.Tasks.Task modifyChannel(SocketGuildChannel channel, string message)
    {
      try
      {
        await channel.ModifyAsync(x => { x.Name = message; });
      }
      catch (Exception e)
      {
        m_Utility.m_Instance.Log(e);
      }
    }

    /// <summary>
    /// For each tracked guild, this refreshes counts and schedules channel renames on separate
    /// timers instead of renaming at once. Delays are 60 s for member count and 120 s for messages,
    /// plus 180 s and 240 s for the daily-reset renames. Renames on different channels are
    /// therefore spread out in time. Stats are saved at the end of every tick.
    /// </summary>
    private void UpdateStats_Elapsed(object sender, ElapsedEventArgs e)
    {
      try
      {
        if (m_Bot == null) return;
        foreach (StatsData a in m_Stats)
        {
          SocketGuild g = m_Bot.m_client.GetGuild(a.ServerID);
          if (g == null) continue;
          int memberCount = g.MemberCount;
          // Online means any status other than Offline, counted over the cached guild users.
          int onlineCount = g.Users.ToList().FindAll(x => x.Status != Discord.UserStatus.Offline).Count;
          // A rename is scheduled only when a count changed, so an unchanged guild triggers no
          // request.
          if (memberCount != a.Members || onlineCount != a.OnlineCount)
          {
            a.Members = memberCount;
            a.OnlineCount = onlineCount;
            if (a.memberCountChannel != 0)
            {
              SocketGuildChannel channel = g.GetChannel(a.memberCountChannel);
              if (channel != null)
              {
                System.Timers.Timer cTimer = new System.Timers.Timer(60000);
                // The label reads a's fields when the timer fires, so it shows the counts as they
                // are at that moment, not at scheduling time.
                cTimer.Elapsed += (_, __) => ChangingChannels(cTimer, channel, a.Members + " User | " + a.OnlineCount + " Online");
                cTimer.Start();
              }
            }
          }
          // lastUpdateMessageCountToday holds the last count a rename was scheduled for; for
          // example, a change from 10 to 12 schedules one rename, and a later tick still at 12
          // schedules none.
          if (a.newMessagesCountChannel != 0 && a.NewMessagesToday != a.lastUpdateMessageCountToday)
          {
            a.lastUpdateMessageCountToday = a.NewMessagesToday;
            SocketGuildChannel channel = g.GetChannel(a.newMessagesCountChannel);
            if (channel != null)
            {
              System.Timers.Timer cTimer = new System.Timers.Timer(120000);
              cTimer.Elapsed += (_, __) => ChangingChannels(cTimer, channel, "New Posts Today: " + a.NewMessagesToday);
              cTimer.Start();
            }
          }
        }
        // Only the day number is compared; for example, saved Day 5 and today the 6th resets every
        // entry's daily counters.
        int newDay = DateTime.Today.Day;
        if (newDay != Day)
        {
          Day = newDay;
          SaveManager.Save(Day, "Day");
          foreach (StatsData a in m_Stats)
          {
            SocketGuild g = m_Bot.m_client.GetGuild(a.ServerID);
            // Counters are reset before the guild null check, so entries for unreachable guilds
            // are reset too.
            a.NewMemberToday = 0;
            a.NewMessagesToday = 0;
            if (g == null) continue;
            if (a.newMemberCountChannel != 0)
            {
              SocketGuildChannel channel = g.GetChannel(a.newMemberCountChannel);
              if (channel != null)
              {
                Timer cTimer = new Timer(180000);
                cTimer.Elapsed += (_, __) => ChangingChannels(cTimer, channel, "New User Today: " + a.NewMemberToday);
                cTimer.Start();
              }
            }
            if (a.newMessagesCountChannel != 0)
            {
              SocketGuildChannel channel = g.GetChannel(a.newMessagesCountChannel);
              if (channel != null)
              {
                Timer cTimer = new Timer(240000);
                cTimer.Elapsed += (_, __) => ChangingChannels(cTimer, channel, "New Posts Today: " + a.NewMessagesToday);
                cTimer.Start();
              }
            }
          }
        }
        // Persists the whole stats list every tick, including counts and
        // lastUpdateMessageCountToday.
        if (m_BotBaseInstance.m_Stats != null) SaveManager.Save(m_BotBaseInstance.m_Stats, "serverStats");
      }
      catch (Exception error)
      {
        m_Utility.m_Instance.Log(error);
      }
    }

    /// <summary>
    /// async void because it runs from a timer's Elapsed handler; the timer is passed in so it can
    /// be stopped after its one rename attempt.
    /// </summary>
    private async void ChangingChannels(Timer timer, SocketGuildChannel channel, string message)
    {
      try
      {
        await modifyChannel(channel, message);
        timer.Stop();
      }
      catch (Exception e)
      {
        m_Utility.m_Instance.Log(e);
      }
    }

    /// <summary>
    /// Has the ElapsedEventHandler signature so it can be attached to a timer; it only advances the
    /// PI pipeline.
    /// </summary>
    public void Update(object sender, ElapsedEventArgs e)
    {
      PIRelated();
    }

    /// <summary>
    /// Matches on both user and server ID, since one user can have a separate entry per server;
    /// returns null when none matches.
    /// </summary>
    public UserSave GetUser(ulong UserID, ulong ServerID)
    {
      foreach (UserSave uS in m_User)
      {
        if (uS.userID == UserID && ServerID == uS.serverID) return uS;
      }
      return null;
    }

    /// <summary>
    /// Does the same count and daily-reset checks as the timer handler but renames immediately. It
    /// skips the message-count rename and does not save stats. GetAwaiter without GetResult does
    /// not wait, so each rename runs in the background unobserved.
    /// </summary>
    public void StatsUpdate()
    {
      if (m_Bot == null) return;
      foreach (StatsData a in m_Stats)
      {
        SocketGuild g = m_Bot.m_client.GetGuild(a.ServerID);
        if (g == null) continue;
        int memberCount = g.MemberCount;
        int onlineCount = g.Users.ToList().FindAll(x => x.Status != Discord.UserStatus.Offline).Count;
        if (memberCount != a.Members || onlineCount != a.OnlineCount)
        {
          a.Members = memberCount;
          a.OnlineCount = onlineCount;
          if (a.memberCountChannel != 0)
          {
            SocketGuildChannel channel = g.GetChannel(a.memberCountChannel);
            if (channel != null) channel.ModifyAsync(x => { x.Name = a.Members + " User | " + a.OnlineCount + " Online"; }).GetAwaiter();
          }
        }
      }
      int newDay = DateTime.Today.Day;
      if (newDay != Day)
      {
        Day = newDay;
        SaveManager.Save(Day, "Day");
        foreach (StatsData a in m_Stats)
        {
          SocketGuild g = m_Bot.m_client.GetGuild(a.ServerID);
          a.NewMemberToday = 0;
          a.NewMessagesToday = 0;
          if (g == null) continue;
          if (a.newMemberCountChannel != 0)
          {
            SocketGuildChannel channel = g.GetChannel(a.newMemberCountChannel);
            if (channel != null) channel.ModifyAsync(x => { x.Name = "New User Today: " + a.NewMemberToday; }).GetAwaiter();
          }
          if (a.newMessagesCountChannel != 0)
          {
            SocketGuildChannel channel = g.GetChannel(a.newMessagesCountChannel);
            if (channel != null) channel.ModifyAsync(x => { x.Name = "New Posts Today: " + a.NewMessagesToday; }).GetAwaiter();
          }
        }
      }
    }

    /// <summary>
    /// A state machine advanced one step per call, whose flags carry over between calls: launch the
    /// capture app, send result data once it is open, then deliver the returned file and reset
    /// everything.
    /// </summary>
    public void PIRelated()
    {
      try
      {
        #region PI Job - open Image
        if (m_PI.m_Awaiter.Count > 0 && !m_ImageCaptureAppOpen && !m_ImageAppOpenImpuls.Enabled)
        {
          // Launches only when an app path is set, no capture process runs by that name, no
          // Process is held and no job is already being checked.
          if (m_Utility.m_Window.m_ImageAppPath != "" && m_PI.m_Awaiter.Count != 0 && Process.GetProcessesByName("ZENDATRAImageCapture").Length == 0 && m_ImageApp == null && m_CurrentPIJobChecker == null)
          {
            // The counter is incremented and saved before GetResult, so a job that ends in an
            // error still consumes a number.
            m_TotalTestCount++;
            SaveManager.Save(m_TotalTestCount, "totalPITestCount");
            m_CurrentPIJobChecker = m_PI.m_Awaiter[0];
            m_CurrentResult = m_PI.GetResult(m_CurrentPIJobChecker.m_User.messages, m_CurrentPIJobChecker.m_User.userName, m_CurrentPIJobChecker.m_User.messageCount, m_TotalTestCount, ref m_CurrentPIJobChecker.GUID, ref m_CurrentPIJobChecker.m_ErrorReason);
            // On an error reason, the head job is dropped and all flags reset, so the next call
            // starts on the next queued job.
            if (m_CurrentPIJobChecker.m_ErrorReason == ErrorReason.NONE)
            {
              m_ImageApp = new Process();
              m_ImageApp.StartInfo.FileName = m_Utility.m_Window.m_ImageAppPath;
              m_ImageApp.Start();
              m_ImageAppStart = true;
            }
            else
            {
              if (m_CurrentPIJobChecker.inChannelRequested)
              {
                m_CurrentPIJobChecker.socketUserMessage.Channel.SendMessageAsync("The over all context of this " + m_CurrentPIJobChecker.m_User.userName + " is too small to create a Test result!");
              }
              m_ImageAppOpenImpuls.Stop();
              m_ImageAppImpulsStart = false;
              m_ImageCaptureAppOpen = false;
              m_ImageAppStart = false;
              // Both branches remove only the head job.
              if (m_PI.m_Awaiter.Count == 1) m_PI.m_Awaiter.Clear();
              else m_PI.m_Awaiter.RemoveAt(0);
              m_CurrentPIJob = null;
              m_CurrentPIJobChecker = null;
              foreach (Process p in Process.GetProcessesByName("ZENDATRAImageCapture"))
              {
                KillProcess(p);
              }
              m_ImageApp = null;
            }
          }
          // Arms the retry timer once after a successful launch; removing the handler before
          // adding it keeps it attached exactly once however often this runs.
          if (!m_ImageCaptureAppOpen && !m_ImageAppImpulsStart && m_PI.m_Awaiter.Count != 0 && m_ImageAppStart && m_CurrentPIJobChecker.m_ErrorReason == ErrorReason.NONE)
          {
            m_ImageAppOpenImpuls.Enabled = true;
            m_ImageAppOpenImpuls.Interval = 2000;
            m_ImageAppOpenImpuls.Elapsed -= M_ImageAppOpenImpuls_Elapsed;
            m_ImageAppOpenImpuls.Elapsed += M_ImageAppOpenImpuls_Elapsed;
            m_ImageAppImpulsStart = true;
          }
        }
        #endregion
        #region PI Job - send Data
        // Sends data once per job: the m_CurrentPIJob null check stops a resend while the job is
        // in progress.
        if (m_ImageCaptureAppOpen && m_PI.m_Awaiter.Count > 0 && m_CurrentPIJob == null)
        {
          m_CurrentPIJob = m_PI.m_Awaiter[0];
          if (m_CurrentPIJob.m_ErrorReason == ErrorReason.NONE)
          {
            // The TCPClient instance is not kept; only its construction is used here.
            new TCPClient(false, m_CurrentResult);
            m_CurrentPIJob.m_WaitForResponse = true;
          }
        }
        #endregion
        #region PI Job - Client send Message
        // An empty retunPath means the image has not come back yet, so delivery waits for a later
        // call.
        if (m_CurrentPIJob != null && m_CurrentPIJob.retunPath != "" && m_CurrentPIJob.m_WaitForResponse)
        {
          // Channel requests reply in the requesting channel; other jobs go by DM and are also
          // posted to every log channel of the user's server.
          if (m_CurrentPIJob.inChannelRequested)
          {
            if (!m_CurrentPIJob.isFinished)
            {
              m_ImageJobFinished = true;
              m_CurrentPIJob.socketUserMessage.Channel.SendFileAsync(m_CurrentPIJob.retunPath, "Here your requested Test from `" + m_CurrentPIJob.m_User.userName + "`.");
              m_CurrentPIJob.isFinished = true;
            }
          }
          else
          {
            // Set before the isFinished check here, so cleanup below runs even if the file was
            // already sent.
            m_ImageJobFinished = true;
            if (!m_CurrentPIJob.isFinished)
            {
              m_CurrentPIJob.iDMChannel.SendFileAsync(m_CurrentPIJob.retunPath, "**" + m_CurrentPIJob.m_User.userName + "** your Personality Test is here!\n\n" +
                    "We collect all content you type in **" + m_CurrentPIJob.m_User.serverName + "** and put it into the Studio Bot\n\n" +
                    "Here the Result, have fun and enjoy --> Created by **botauthor#0000**",true);
              m_CurrentPIJob.isFinished = true;
              foreach (LogChannel l in m_LogChannels)
              {
                if (l.ServerID == m_CurrentPIJob.m_User.serverID)
                {
                  (DiscordBot.m_BotInstance.m_client.GetChannel(l.ChannelID) as SocketTextChannel).SendFileAsync(m_CurrentPIJob.retunPath, "Personality Insights from `" + m_CurrentPIJob.m_User.userName + "`");
                }
              }
            }
          }

          // Resets every flag, removes the head job, kills capture processes and releases the
          // Process, returning the pipeline to the launch stage.
          if (m_ImageJobFinished)
          {
            m_ImageJobFinished = false;
            m_CurrentPIJob.m_WaitForResponse = false;
            m_ImageAppOpenImpuls.Stop();
            m_ImageAppImpulsStart = false;
            m_ImageCaptureAppOpen = false;
            m_ImageAppStart = false;
            if (m_PI.m_Awaiter.Count == 1) m_PI.m_Awaiter.Clear();
            else m_PI.m_Awaiter.RemoveAt(0);
            m_CurrentPIJob = null;
            m_CurrentPIJobChecker = null;
            foreach (Process p in Process.GetProcessesByName("ZENDATRAImageCapture"))
            {
              KillProcess(p);
            }
            m_ImageApp?.Dispose();
            m_ImageApp = null;
          }
        }
        #endregion
      }
      catch (Exception e)
      {
        Log(e);
      }
    }

    /// <summary>
    /// On each tick it launches the app if none was started, sends an open query while the app has
    /// not reported open, and stops itself once it has. After a launch from PIRelated,
    /// m_ImageAppStart is already true, so ticks only query.
    /// </summary>
    private void M_ImageAppOpenImpuls_Elapsed(object sender, ElapsedEventArgs e)
    {
      if (!m_ImageAppStart && m_Utility.m_Window.m_ImageAppPath != "" && Process.GetProcessesByName("ZENDATRAImageCapture").Length == 0 && m_ImageApp == null)
      {
        m_ImageApp = new Process();
        m_ImageApp.StartInfo.FileName = m_Utility.m_Window.m_ImageAppPath;
        m_ImageApp.Start();
        m_ImageAppStart = true;
      }
      else if(!m_ImageCaptureAppOpen)
      { 
        new TCPClient(true, "@IMAGE_OPEN?@");
      }
      else
      {
        m_ImageAppOpenImpuls.Stop();
      }
    }
  }
}
