// Stands in for the Google Play Games plugin: one local player (GPG_PLAYER_NAME), scores, achievements and turn-based matches kept for the run.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Multiplayer;

namespace GooglePlayGames
{
    public class PlayGamesLocalUser : ILocalUser
    {
        // Unset: "Player"; set to empty: the player declines sign-in.
        readonly string name = Environment.GetEnvironmentVariable("GPG_PLAYER_NAME") ?? "Player";
        internal bool authenticated;

        public string userName { get { return authenticated ? name : ""; } }
        public string id { get { return authenticated ? "local_" + name : ""; } }

        /// <summary>
        /// Sign-in shows no account picker and calls back at once, succeeding whenever the name is
        /// non-empty, whereas the plugin goes through Google's sign-in flow and answers
        /// asynchronously.
        /// </summary>
        public void Authenticate(Action<bool> callback)
        {
            authenticated = name.Length > 0;
            Debug.Log(authenticated ? "Play Games: signed in as " + name : "Play Games: sign-in cancelled");
            callback(authenticated);
        }
    }

    public class PlayGamesScore : IScore
    {
        internal readonly DateTime date = DateTime.Now;

        internal PlayGamesScore(long value, string userID, string metadata)
        {
            this.value = value;
            this.userID = userID;
            this.metadata = metadata;
        }

        public long value { get; private set; }
        public string userID { get; private set; }
        public string metadata { get; private set; }
    }

    public class PlayGamesPlatform : ISocialPlatform
    {
        static PlayGamesPlatform instance;
        public static bool DebugLogEnabled;

        readonly PlayGamesLocalUser user = new PlayGamesLocalUser();
        readonly Dictionary<string, List<PlayGamesScore>> boards = new Dictionary<string, List<PlayGamesScore>>();
        readonly Dictionary<string, double> progress = new Dictionary<string, double>();
        readonly Dictionary<string, int> steps = new Dictionary<string, int>();

        PlayGamesPlatform() { TurnBased = new TurnBasedMultiplayerClient(user); }

        public static PlayGamesPlatform Instance { get { return instance ?? (instance = new PlayGamesPlatform()); } }

        public static void Activate() { Social.Active = Instance; }

        public ILocalUser localUser { get { return user; } }

        public TurnBasedMultiplayerClient TurnBased { get; private set; }

        static void Log(string text) { if (DebugLogEnabled) Debug.Log("Play Games: " + text); }

        public void SignOut()
        {
            user.authenticated = false;
            Debug.Log("Play Games: signed out");
        }

        public void ReportScore(long score, string board, Action<bool> callback) { ReportScore(score, board, "", callback); }

        /// <summary>
        /// Scores stay in memory for this run, and a board keeps only the local player's highest,
        /// whereas the service stores every player's scores online and each leaderboard sets
        /// whether higher or lower is better.
        /// </summary>
        public void ReportScore(long score, string board, string metadata, Action<bool> callback)
        {
            if (user.authenticated)
            {
                if (!boards.ContainsKey(board)) boards[board] = new List<PlayGamesScore>();
                // a board keeps each player's best
                PlayGamesScore best = boards[board].Find(s => s.userID == user.id);
                if (best == null || score > best.value)
                {
                    boards[board].Remove(best);
                    boards[board].Add(new PlayGamesScore(score, user.id, metadata ?? ""));
                }
                Log("score " + score + " (" + metadata + ") on " + board);
            }
            callback(user.authenticated);
        }

        public void ReportProgress(string achievementID, double percent, Action<bool> callback)
        {
            if (user.authenticated)
            {
                double old;
                progress.TryGetValue(achievementID, out old);
                progress[achievementID] = Math.Max(old, percent);
                Log(achievementID + " at " + progress[achievementID] + "%");
            }
            callback(user.authenticated);
        }

        public void IncrementAchievement(string achievementID, int count, Action<bool> callback)
        {
            if (user.authenticated)
            {
                int old;
                steps.TryGetValue(achievementID, out old);
                steps[achievementID] = old + count;
                Log(achievementID + " at " + steps[achievementID] + " steps");
            }
            callback(user.authenticated);
        }

        List<PlayGamesScore> Scores(string board, LeaderboardTimeSpan span)
        {
            List<PlayGamesScore> list;
            boards.TryGetValue(board, out list);
            // Daily counts from local midnight and Weekly is a rolling seven days including today,
            // whereas the service's periods reset at fixed times.
            DateTime from = span == LeaderboardTimeSpan.Daily ? DateTime.Today : span == LeaderboardTimeSpan.Weekly ? DateTime.Today.AddDays(-6) : DateTime.MinValue;
            return (list ?? new List<PlayGamesScore>()).Where(s => s.date >= from).OrderByDescending(s => s.value).ToList();
        }

        public void LoadScores(string leaderboardId, LeaderboardStart start, int rowCount, LeaderboardCollection collection, LeaderboardTimeSpan timeSpan, Action<LeaderboardScoreData> callback)
        {
            List<PlayGamesScore> all = user.authenticated ? Scores(leaderboardId, timeSpan) : new List<PlayGamesScore>();
            int mine = all.FindIndex(s => s.userID == user.id);
            int first = start == LeaderboardStart.PlayerCentered && mine >= 0 ? Math.Max(0, Math.Min(mine - rowCount / 2, all.Count - rowCount)) : 0;
            callback(new LeaderboardScoreData(leaderboardId, all.Skip(first).Take(rowCount).ToArray(), mine >= 0 ? all[mine] : null));
        }

        public void LoadUsers(string[] userIDs, Action<IUserProfile[]> callback)
        {
            // Only the signed-in player's own id resolves, to the local user, whereas the plugin
            // also loads profiles for other players' ids.
            callback(userIDs.Where(i => user.authenticated && i == user.id).Select(i => (IUserProfile)user).ToArray());
        }

        bool CanShow(string what)
        {
            if (!user.authenticated) Debug.Log("Play Games: not signed in, no " + what + " shown");
            return user.authenticated;
        }

        public void ShowAchievementsUI()
        {
            if (!CanShow("achievements")) return;
            Debug.Log("Play Games would show achievements: " + string.Join(", ", progress.Keys.Union(steps.Keys).Select(a =>
                a + (progress.ContainsKey(a) ? " " + progress[a] + "%" : "") + (steps.ContainsKey(a) ? " " + steps[a] + " steps" : ""))));
        }

        public void ShowLeaderboardUI()
        {
            if (!CanShow("leaderboards")) return;
            Debug.Log("Play Games would show leaderboards: " + string.Join(", ", boards.Keys.Select(b => b + " best " + Scores(b, LeaderboardTimeSpan.AllTime)[0].value)));
        }

        public void ShowLeaderboardUI(string leaderboardId) { ShowLeaderboardUI(leaderboardId, LeaderboardTimeSpan.AllTime, null); }

        public void ShowLeaderboardUI(string leaderboardId, LeaderboardTimeSpan span, Action<bool> callback)
        {
            bool ok = CanShow("leaderboard");
            if (ok) Debug.Log("Play Games would show leaderboard " + leaderboardId + " (" + span + "): " + string.Join(", ", Scores(leaderboardId, span).Select((s, i) =>
                (i + 1) + ". " + user.userName + " " + s.value + (s.metadata.Length > 0 ? " [" + s.metadata + "]" : ""))));
            if (callback != null) callback(ok);
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    public enum LeaderboardStart { TopScores = 1, PlayerCentered = 2 }
    public enum LeaderboardCollection { Public = 1 }
    public enum LeaderboardTimeSpan { Daily = 1, Weekly = 2, AllTime = 3 }

    public class LeaderboardScoreData
    {
        internal LeaderboardScoreData(string id, PlayGamesScore[] scores, PlayGamesScore playerScore)
        {
            Id = id;
            Scores = scores;
            PlayerScore = playerScore;
        }

        public string Id { get; private set; }
        public IScore[] Scores { get; private set; }
        public PlayGamesScore PlayerScore { get; private set; }
    }
}

namespace GooglePlayGames.BasicApi.Multiplayer
{
    public class Participant
    {
        internal Participant(string id) { ParticipantId = id; }
        public string ParticipantId { get; private set; }
    }

    public class MatchOutcome
    {
        public enum ParticipantResult { Win, Loss, Tie }

        readonly Dictionary<string, ParticipantResult> results = new Dictionary<string, ParticipantResult>();

        public void SetParticipantResult(string participantId, ParticipantResult result) { results[participantId] = result; }

        public override string ToString() { return string.Join(", ", results.Select(r => r.Key + " " + r.Value)); }
    }

    // The seat whose turn it is is SelfParticipantId: both seats play on this device.
    public class TurnBasedMatch
    {
        public enum MatchStatus { Active, Complete }
        public enum MatchTurnStatus { MyTurn, Complete }

        public string MatchId { get; internal set; }
        public byte[] Data { get; internal set; }
        public List<Participant> Participants { get; internal set; }
        public string SelfParticipantId { get; internal set; }
        public MatchStatus Status { get; internal set; }
        public MatchTurnStatus TurnStatus { get { return Status == MatchStatus.Active ? MatchTurnStatus.MyTurn : MatchTurnStatus.Complete; } }

        internal TurnBasedMatch Copy()
        {
            TurnBasedMatch m = (TurnBasedMatch)MemberwiseClone();
            m.Data = Data == null ? null : (byte[])Data.Clone();
            return m;
        }
    }

    public class TurnBasedMultiplayerClient
    {
        readonly PlayGamesLocalUser user;
        readonly List<TurnBasedMatch> matches = new List<TurnBasedMatch>();
        int made;

        internal TurnBasedMultiplayerClient(PlayGamesLocalUser user) { this.user = user; }

        TurnBasedMatch Find(TurnBasedMatch m, TurnBasedMatch.MatchStatus status)
        {
            TurnBasedMatch r = m == null || !user.authenticated ? null : matches.Find(x => x.MatchId == m.MatchId);
            return r != null && r.Status == status && (status == TurnBasedMatch.MatchStatus.Complete || r.SelfParticipantId == m.SelfParticipantId) ? r : null;
        }

        /// <summary>
        /// No invitation screen and no opponents: the opponent counts and variant are ignored, and
        /// every match gets seats p_1 and p_2, both played on this device, with p_1 to move first.
        /// </summary>
        public void CreateWithInvitationScreen(int minOpponents, int maxOpponents, int variant, Action<bool, TurnBasedMatch> callback)
        {
            if (!user.authenticated) { callback(false, null); return; }
            TurnBasedMatch m = new TurnBasedMatch { MatchId = "match_" + (++made), SelfParticipantId = "p_1",
                Participants = new List<Participant> { new Participant("p_1"), new Participant("p_2") } };
            matches.Add(m);
            Debug.Log("Play Games would show the invitation screen; " + m.MatchId + " made with " + user.userName + " (p_1) and a second seat (p_2) on this device");
            callback(true, m.Copy());
        }

        public void TakeTurn(TurnBasedMatch match, byte[] data, string pendingParticipantId, Action<bool> callback)
        {
            TurnBasedMatch r = Find(match, TurnBasedMatch.MatchStatus.Active);
            bool ok = r != null && r.Participants.Exists(p => p.ParticipantId == pendingParticipantId);
            if (ok)
            {
                r.Data = data == null ? null : (byte[])data.Clone();
                r.SelfParticipantId = pendingParticipantId;
                matches.Remove(r);
                matches.Add(r);
                Debug.Log("Play Games: " + r.MatchId + " turn passed to " + pendingParticipantId);
            }
            callback(ok);
        }

        public void AcceptFromInbox(Action<bool, TurnBasedMatch> callback)
        {
            // The inbox UI is skipped and the last match in the list is returned, which TakeTurn
            // keeps as the most recently played one, whereas the plugin lets the player pick a
            // match.
            TurnBasedMatch r = user.authenticated ? matches.LastOrDefault() : null;
            Debug.Log(r == null ? "Play Games inbox: no match" : "Play Games inbox: " + r.MatchId + " (" + r.Status + "), turn of " + r.SelfParticipantId);
            callback(r != null, r == null ? null : r.Copy());
        }

        public void Finish(TurnBasedMatch match, byte[] data, MatchOutcome outcome, Action<bool> callback)
        {
            TurnBasedMatch r = Find(match, TurnBasedMatch.MatchStatus.Active);
            if (r != null)
            {
                r.Data = data == null ? null : (byte[])data.Clone();
                r.Status = TurnBasedMatch.MatchStatus.Complete;
                Debug.Log("Play Games: " + r.MatchId + " finished: " + outcome);
            }
            callback(r != null);
        }

        public void AcknowledgeFinished(TurnBasedMatch match, Action<bool> callback)
        {
            TurnBasedMatch r = Find(match, TurnBasedMatch.MatchStatus.Complete);
            if (r != null) matches.Remove(r);
            callback(r != null);
        }
    }
}
