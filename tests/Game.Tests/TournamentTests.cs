/*
 * End-to-end tournament and starred-scenario tests drive the game's own components through
 * host-script lines and engine frames, alongside direct checks of points, group ranking and
 * knockout pairing. Picker builds the team chooser over the loaded squads and the match-end scene.
 * FinishMyMatch plays out the current fixture and saves it through that scene. Knockout, Pairs and
 * Results step knockout rounds without any scene. Assertions often reload the save file to check
 * what persisted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static Game.Tests.World;

namespace Game.Tests
{
    // Jobs 10 and 11: a tournament from team choice to its champion, and the starred scenarios.
    public class TournamentTests
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so Reset runs once per test and no
        /// tournament, profile or save file carries over between tests.
        /// </summary>
        public TournamentTests() => Reset();

        // A match-end scene's saver with its scorecard.
        static readonly string[] MatchEnd = { "new End/Row/Name Text", "new End/Row/HowOut Text", "new End/Row/Score Text", "new End/Row/Index Text",
            "new End/Row Image BatterCardScoreboard", "set End/Row BatterCardScoreboard name @End/Row/Name",
            "set End/Row BatterCardScoreboard howOut @End/Row/HowOut", "set End/Row BatterCardScoreboard score @End/Row/Score",
            "set End/Row BatterCardScoreboard index @End/Row/Index", "new End/Scorecard ScorecardListBatting",
            "set End/Scorecard ScorecardListBatting template @End/Row", "active End/Scorecard false",
            "new End/Save SaveMatchDataToTournament", "set End/Save SaveMatchDataToTournament scorecard @End/Scorecard" };

        // The ChooseTeam scene's picker for the World Cup (one game a pair), and the match end.
        ChoosePlayerTeam Picker()
        {
            Teams();
            Run("new Tourn TournamentStub", "set Tourn TournamentStub pool.name \"World Cup\"", "set Tourn TournamentStub pool.myTeam.ID 0",
                "set Tourn TournamentStub pool.matchesAgainstEachTeamInGroup 1",
                "new Picker/Continue Button", "new Picker/Go GoToTournamentOverview", "new Picker ChoosePlayerTeam", "set Picker ChoosePlayerTeam stub @Tourn",
                "set Picker ChoosePlayerTeam goTo @Picker/Go",
                "set Picker ChoosePlayerTeam loadedTeams 0", "set Picker ChoosePlayerTeam continueButton @Picker/Continue");
            // The match-end objects are built alongside the picker so that FinishMyMatch can later
            // find End/Save and its scorecard.
            Run(MatchEnd);
            ChoosePlayerTeam picker = Get<ChoosePlayerTeam>("Picker");
            // One frame lets the new components run before the test uses the picker.
            Program.Frames(1);
            return picker;
        }

        /// <summary>
        /// Reads the live pool through the current save data, so it follows whichever tournament
        /// the picker or a reload put there.
        /// </summary>
        static TournamentPool Pool => TournamentData.saveData.tournament;

        // My next match as the overview leaves it, my chase as the referee leaves it at its end, then
        // the match-end scene saves it.
        static Match FinishMyMatch(bool win)
        {
            // The fixture also becomes MatchData.match, the match the end scene saves. A first
            // innings of 80 sets the target to 81, as the continue test asserts, so 81 with 2 down
            // is a win for the chasing side and 40 all out is a loss.
            Match m = MatchData.match = TournamentData.saveData.GetCurrentMatch();
            m.SetupFirstInning(80, 6);
            m.innings.Add(new Inning(m.chasing.team, m.defending.team));
            m.accumulatedXP = new List<XPAccumulate>();
            m.GetInning().chasingStats.batters[0].SetScore(win ? 81 : 40);
            m.GetInning().chasingStats.wicketsFallen = win ? 2 : 10;
            m.CompleteMatchOutcome(7, false, false, false);
            SaveMatchDataToTournament save = Get<SaveMatchDataToTournament>("End/Save");
            // Clearing the flag lets the same saver fire again each time this helper runs in a
            // loop.
            save.hasBeenTriggered = false;
            save.Trigger();
            return save.finishedMatch;
        }

        static bool Mine(Match m, int id) => m.chasing.team.ID == id || m.defending.team.ID == id;

        /// <summary>
        /// Builds winners / 2 groups of three teams with batting 70, 60 and 50. The third team has
        /// two wins and the others one each, so in group g the winner is g*10+3 and the runner-up
        /// is g*10+1, which outbats g*10+2 on equal points; with 8 winners the group winners are 3,
        /// 13, 23 and 33.
        /// </summary>
        static TournamentPool Knockout(int winners, int myID)
        {
            var p = new TournamentPool { name = "Cup", groups = new List<Group>() };
            for (int g = 0; g < winners / 2; g++)
            {
                var teams = new List<TournamentTeam> { Team(g * 10 + 1, 70), Team(g * 10 + 2, 60), Team(g * 10 + 3, 50) };
                teams[2].wins = 2;
                teams[0].wins = teams[1].wins = 1;
                p.groups.Add(new Group("Group " + g, teams, 2, 2) { matches = new List<Match>() });
            }
            // First throws if myID is in no group, so it must be one of the IDs built above.
            p.myTournamentTeam = p.groups.SelectMany(g => g.teams).First(t => t.team.ID == myID);
            return p;
        }

        /// <summary>
        /// Eleven cricketers built alike, with bat in four rating slots and IDs id*100 + i so that
        /// no two teams share a cricketer ID; bat alone then separates teams that are level on
        /// points.
        /// </summary>
        static TournamentTeam Team(int id, int bat) => new TournamentTeam(new TeamInfo
        {
            ID = id, name = "Team" + id,
            cricketers = Enumerable.Range(0, 11).Select(i => new Cricketer(id * 100 + i, "A", "B", i, 0, "X", bat, bat, bat, bat, 130, 60, 60, BowlerType.Fast, true, true)).ToList()
        });

        [Fact]
        public void AnOwnedTeamCreatesTheTournamentWithGroupsAndFixturesSavedInTheProfile()
        {
            ChoosePlayerTeam picker = Picker();
            GameObject go = EngineHost.Find("Picker/Continue");

            // The picker starts on the first squad. Index 16 turns Continue off and index 11 turns
            // it back on, and Trigger then builds the tournament for team 11.
            Assert.Equal("Alderland", picker.GetChosenTeam().info.name);
            Assert.True(go.activeSelf);
            picker.SetIndex(16);
            Assert.False(go.activeSelf);
            picker.SetIndex(11);
            Assert.True(go.activeSelf);
            picker.Trigger();

            // Two groups of four are formed, with group 1 holding the odd IDs 11 to 17; one match
            // a pair gives 4 × 3 / 2 = 6 fixtures in each group.
            Assert.Equal(new[] { "Group 0", "Group 1" }, Pool.groups.Select(g => g.name));
            Assert.Equal(new[] { 11, 13, 15, 17 }, Pool.groups[1].teams.Select(t => t.team.ID));
            Assert.All(Pool.groups, g => Assert.Equal(6, g.matches.Count));
            // The current fixture is one that team 11 plays, and it is already the active match.
            Match first = TournamentData.saveData.GetCurrentMatch();
            Assert.Same(first, MatchData.match);
            Assert.True(Mine(first, 11));
            // Fixtures ahead of it that don't involve team 11 have already been played out.
            Assert.All(Pool.groups.SelectMany(g => g.matches).Where(m => m.isMatchComplete), m => Assert.False(Mine(m, 11)));

            // Reloading from disk shows that the tournament, its team and its current match were
            // written to the profile.
            SaveLoad.Load();
            TournamentSaveData saved = PlayerData.currentTournaments.Single();
            Assert.Equal("World Cup", saved.tournament.name);
            Assert.Equal(11, saved.tournament.myTeam.ID);
            Assert.Equal(TournamentData.saveData.currentMatch, saved.currentMatch);
        }

        [Fact]
        public void MyResultPlaysTheRoundOnAndTheOverviewTableAddsItUp()
        {
            // No SetIndex call is made, so the player's team is the default pick, which the
            // asserts below identify as ID 10.
            Picker().Trigger();
            Match played = FinishMyMatch(true);

            Assert.True(played.isMatchComplete);
            // 81 runs pass the target, so the chasing side wins.
            Assert.Equal(Match.MatchOutcome.Chasing, played.outcome);
            Match next = TournamentData.saveData.GetCurrentMatch();
            Assert.True(Mine(next, 10) && !next.isMatchComplete);
            // Every group has completed the same number of fixtures before my next one, so rounds
            // advance in step across the groups.
            int at = Pool.groups[next.gi].matches.IndexOf(next);
            Assert.All(Pool.groups, g => Assert.All(g.matches.Take(at), m => Assert.True(m.isMatchComplete)));
            // Saving clears the active match, and opening the overview sets it to the next
            // fixture.
            Assert.Null(MatchData.match);

            Get<GoToTournamentOverview>("Picker/Go").Trigger();
            // The level name is TOverview_ followed by the pool name.
            Assert.Equal("TOverview_World Cup", LoadingScreen.levelName);
            Assert.Same(next, MatchData.match);
            Program.Frames(1);
            // The overview scene script builds the tables, and two frames let them fill.
            Program.Script("stubs/Player/scenes/TOverview_World Cup.txt");
            Program.Frames(2);
            foreach (Group g in Pool.groups.Take(2))
            {
                // Group 0 shows in table A and group 1 in table B, with row r holding the r-th
                // ranked team.
                string table = g.name == "Group 0" ? "Groups/A/" : "Groups/B/";
                int lastPoints = int.MaxValue;
                for (int r = 0; r < 4; r++)
                {
                    TournamentTeam t = g.teams.Single(x => x.team.name == Text(table + r));
                    var done = g.matches.Where(m => m.isMatchComplete && Mine(m, t.team.ID)).ToList();
                    // Wins leave out ties, losses are the rest, and points are 2 per win and 1 per
                    // tie: one win, one loss and one tie reads W 1, L 1, T 1, P 3.
                    int w = done.Count(m => m.GetWinner() == t && m.outcome != Match.MatchOutcome.Tie), d = done.Count(m => m.outcome == Match.MatchOutcome.Tie);
                    Assert.Equal(new[] { w, done.Count - w - d, d, 2 * w + d }.Select(x => x.ToString()),
                        new[] { "W", "L", "T", "P" }.Select(c => Text(table + r + "/" + c)));
                    // Points must never rise going down the table.
                    Assert.True(2 * w + d <= lastPoints);
                    lastPoints = 2 * w + d;
                }
            }
            Assert.Equal(new[] { next.chasing.team.name, next.defending.team.name }, new[] { Text("Next/0"), Text("Next/1") });
            // The card before my next match is the fixture just before it, numbered from 1.
            Assert.StartsWith("Match " + at + ": ", Text("News/0/Desc"));
        }

        [Fact]
        public void TheGroupStageEndsInSemiFinalsPairingTheGroupWinnersCrosswise()
        {
            // Index 13 picks team 13, and all three of its group fixtures are won here.
            ChoosePlayerTeam picker = Picker();
            picker.SetIndex(13);
            picker.Trigger();
            for (int i = 0; i < 3; i++)
            {
                // Dunmarra is listed second in its group, yet always bats second in the match it plays.
                Assert.Equal(13, TournamentData.saveData.GetCurrentMatch().chasing.team.ID);
                FinishMyMatch(true);
            }

            // The three wins end the group stage, and a third group, the semi-finals, is appended.
            Assert.True(Pool.inKnockoutStages);
            Assert.Equal(3, Pool.groups.Count);
            Assert.All(Pool.groups.Take(2).SelectMany(g => g.matches), m => Assert.True(m.isMatchComplete));
            List<TournamentTeam> a = Pool.groups[0].winners, b = Pool.groups[1].winners;
            // Team 13 tops group 1 with three wins.
            Assert.Equal(13, b[0].team.ID);
            Group semis = Pool.groups[2];
            Assert.Equal("Semi-finals", semis.name);
            // Winners cross over: group A's winner chases group B's runner-up, and group B's
            // winner, team 13, chases group A's runner-up.
            Assert.Equal(new[] { a[0].team.ID, b[1].team.ID }, new[] { semis.matches[0].chasing.team.ID, semis.matches[0].defending.team.ID });
            Assert.Equal(new[] { 13, a[1].team.ID }, new[] { semis.matches[1].chasing.team.ID, semis.matches[1].defending.team.ID });
            // Semi-final matches don't allow ties.
            Assert.False(semis.matches[1].allowTies);
            // The semi without team 13 is played at once, which leaves mine as the current
            // fixture.
            Assert.True(semis.matches[0].isMatchComplete);
            Assert.Same(semis.matches[1], TournamentData.saveData.GetCurrentMatch());
        }

        [Fact]
        public void WinningTheFinalCrownsMeTheTrophyIsSavedAndTheFieldersWearMyKit()
        {
            Picker().Trigger();
            PlayerData.signedInToGoogle = true;
            // The five wins are the three group matches, the semi-final and the final.
            for (int i = 0; i < 5; i++) FinishMyMatch(true);

            Assert.Equal("Final", Pool.groups.Last().name);
            Assert.Equal(10, Pool.tournamentWinner.team.ID);
            Assert.True(Pool.groups[2].matches.All(m => m.isMatchComplete));
            Get<GoToTournamentOverview>("Picker/Go").Trigger();
            // Once a champion is crowned, the overview button goes to the Champions level instead.
            Assert.Equal("Champions", LoadingScreen.levelName);
            Program.Frames(1);

            int credits = PlayerData.credits;
            MasterList.teamDatabase = null;
            Teams();
            // Builds a fielding side whose slip shows its kit name and number on text meshes, plus
            // a celebration whose kit setter takes the fielding root as its captain.
            Run("new Go GoToTournamentOverview", "new Field PickClosestFielder", "new Field/Keeper FielderRunTo", "new Field/Slip/Name TextMesh", "new Field/Slip/No TextMesh",
                "new Field/Slip FielderRunTo", "set Field/Slip FielderRunTo kitName @Field/Slip/Name", "set Field/Slip FielderRunTo kitNumber @Field/Slip/No",
                "set Field PickClosestFielder wicketKeeper @Field/Keeper", "new Celebrate ChampionsCelebrate SetFielderKitsFromWinner",
                "set Celebrate SetFielderKitsFromWinner captain @Field");
            Program.Frames(1);

            Assert.True(Pool.tournamentComplete);
            // The slip wears the upper-cased preferred name of the first player of team 10, the
            // winner.
            Assert.Equal(MasterList.GetTeam(10).GetPlayer(0).PrefName().ToUpper(), Mesh("Field/Slip/Name"));
            // a first trophy is a fifth of the five-trophy achievement: no unlock, no credits
            Assert.Equal((credits, 0.2), (PlayerData.credits, Math.Round(PlayerData.ach.achievements.Find(a => a.GPGID == GPGStr.ach_5Trophies).completion, 3)));
            // With the tournament complete, the same button leads back to the overview.
            Get<GoToTournamentOverview>("Go").Trigger();
            Assert.Equal("TOverview_World Cup", LoadingScreen.levelName);
            SaveLoad.Load();
            // The reloaded profile lists tournament 1 as won and holds a single trophy for
            // tournament 1 and team 10.
            Assert.Equal(new[] { 1 }, PlayerData.tournamentsWon);
            Assert.Equal((1, 10), (PlayerData.trophies.Single().tournamentID, PlayerData.trophies.Single().teamID));
            Assert.True(PlayerData.currentTournaments.Single().tournament.tournamentComplete);
        }

        [Fact]
        public void KnockedOutInTheGroupsTheRestIsPlayedToAnotherChampion()
        {
            Picker().Trigger();
            // Three losses, each 40 all out, knock team 10 out in the groups.
            for (int i = 0; i < 3; i++) FinishMyMatch(false);

            // The rest of the tournament is played without me: the two groups, the semi-finals and
            // the final make four groups.
            Assert.Equal(4, Pool.groups.Count);
            Assert.True(Pool.groups.All(g => g.matches.All(m => m.isMatchComplete)));
            Assert.NotEqual(10, Pool.tournamentWinner.team.ID);
            // The final's winner becomes the champion.
            Assert.Same(Pool.groups[3].matches[0].GetWinner(), Pool.tournamentWinner);
            Assert.DoesNotContain(Pool.groups[2].matches, m => Mine(m, 10));
            Get<GoToTournamentOverview>("Picker/Go").Trigger();
            Assert.Equal("Champions", LoadingScreen.levelName);
            Program.Frames(1);

            // A second scene is built: a stub for pool ID 1, a celebration without a kit setter,
            // and a delete component tied to that stub.
            Run("new Tourn TournamentStub", "set Tourn TournamentStub pool.ID 1", "new Celebrate ChampionsCelebrate", "new Delete DeleteTournamentData", "set Delete DeleteTournamentData tournament @Tourn");
            Program.Frames(1);
            Assert.True(Pool.tournamentComplete);
            // Losing leaves no trophy, even after the celebration has run.
            Assert.Empty(PlayerData.trophies);
            Get<DeleteTournamentData>("Delete").Trigger();
            // Deleting clears the in-memory tournament and, after a reload, the profile's list of
            // tournaments.
            Assert.Null(TournamentData.saveData);
            SaveLoad.Load();
            Assert.Empty(PlayerData.currentTournaments);
        }

        [Fact]
        public void BackInTheTournamentTheStartedMatchIsOfferedToContinue()
        {
            Picker().Trigger();
            // A started match with its first innings is saved, then Restart keeps the save file
            // but drops all in-memory state.
            MatchData.match.SetupFirstInning(80, 6);
            MatchData.match.isMatchStarted = true;
            SaveLoad.Save();

            Restart();
            // With a saved tournament, the picker goes straight to the World Cup overview instead
            // of the team choice.
            Picker();
            Assert.Equal("TOverview_World Cup", LoadingScreen.levelName);
            Program.Frames(1);
            Run("new Continue", "new Start", "new Play ContinuePreviousMatch", "set Play ContinuePreviousMatch continuePrevMatch @Continue",
                "set Play ContinuePreviousMatch startNextMatch @Start");
            // A started match shows Continue and hides Start.
            Assert.True(EngineHost.Find("Continue").activeSelf);
            Assert.False(EngineHost.Find("Start").activeSelf);
            // Clearing the active match shows that GoToContinueMatch restores it from the saved
            // tournament, with target 80 + 1 = 81 and still started.
            MatchData.match = null;
            Get<ContinuePreviousMatch>("Play").GoToContinueMatch();
            Assert.Equal((81, true), (MatchData.match.chaseTarget, MatchData.match.isMatchStarted));
            Assert.Same(PlayerData.currentTournaments.Single().GetCurrentMatch(), MatchData.match);
        }

        [Fact]
        public void PointsAreTwoAWinAndOneATieWhenTheMatchCounts()
        {
            TournamentTeam t = Team(1, 50);
            // Win(false) and Tie(false) leave the record unchanged at 2 wins, 1 loss and 1 tie,
            // which gives 2 × 2 + 1 = 5 points.
            t.Win();
            t.Win();
            t.Tie();
            t.Lose();
            t.Win(false);
            t.Tie(false);
            Assert.Equal((2, 1, 1, 5), (t.wins, t.losses, t.ties, t.GetPoints()));

            var pool = new TournamentPool { ID = 1 };
            // Pool 1 applies its own points per win: 5 with the default, and 3 × 2 + 1 = 8 at
            // three a win. Pool 0 keeps the team's own 5 whatever pointsPerWin is.
            Assert.Equal(5, pool.GetPoints(t));
            pool.pointsPerWin = 3;
            Assert.Equal(8, pool.GetPoints(t));
            pool.ID = 0;
            Assert.Equal(5, pool.GetPoints(t));

            var m = new Match("Cup", Team(2, 50), Team(3, 50), 10, 0, 0) { outcome = Match.MatchOutcome.Tie };
            // A finished tie gives each side one point.
            m.FinishMatch();
            Assert.Equal((1, 1), (m.chasing.GetPoints(), m.defending.GetPoints()));
        }

        [Fact]
        public void TheTopTwoOnPointsQualifyWithBattingSkillBreakingATie()
        {
            var teams = new List<TournamentTeam> { Team(1, 40), Team(2, 60), Team(3, 80), Team(4, 90) };
            teams[0].wins = 3;
            teams[1].wins = 1;
            teams[1].ties = 2;
            teams[2].wins = 2;
            teams[3].wins = 1;
            var g = new Group("Group 0", teams, 2, 2);
            // Points are 6, 4, 4 and 2. Team 3 (batting 80) ranks above team 2 (batting 60) on
            // equal points, so teams 1 and 3 qualify and the group list itself is reordered to 1,
            // 3, 2, 4.
            g.CalculateWinners();
            Assert.Equal(new[] { 1, 3 }, g.winners.Select(w => w.team.ID));
            Assert.Equal(new[] { 1, 3, 2, 4 }, g.teams.Select(w => w.team.ID));
        }

        /// <summary>
        /// Lists each pairing in the last round as chasing-defending IDs.
        /// </summary>
        static string[] Pairs(TournamentPool p) => p.groups.Last().matches.Select(m => m.chasing.team.ID + "-" + m.defending.team.ID).ToArray();

        /// <summary>
        /// Gives the last round's first o.Length matches their outcomes and marks them complete
        /// without playing them.
        /// </summary>
        static void Results(TournamentPool p, params Match.MatchOutcome[] o)
        {
            for (int i = 0; i < o.Length; i++)
            {
                p.groups.Last().matches[i].outcome = o[i];
                p.groups.Last().matches[i].isMatchComplete = true;
            }
        }

        [Fact]
        public void KnockoutRoundsPairSeedsThenMatchWinnersToTheFinalWithMeChasing()
        {
            const Match.MatchOutcome C = Match.MatchOutcome.Chasing, D = Match.MatchOutcome.Defending;
            // Four groups: each sends its 4-point team, then the stronger batting side of two on 2.
            TournamentPool p = Knockout(8, 21);
            // Group winners are 3, 13, 23 and 33, and runners-up are 1, 11, 21 and 31.
            p.ProcessKnockoutStage();
            Assert.Equal("Quarter-finals", p.groups.Last().name);
            // The quarter-finals cross groups 0 and 3 and groups 1 and 2, with team 21, my
            // runner-up side, chasing group 1's winner 13.
            Assert.Equal(new[] { "3-31", "1-33", "21-13", "11-23" }, Pairs(p));
            // C, D, C, D send 3, 33, 21 and 23 through.
            Results(p, C, D, C, D);
            p.ProcessKnockoutStage();
            Assert.Equal("Semi-finals", p.groups.Last().name);
            // Quarter-final winners meet in order, the first two and then the last two.
            Assert.Equal(new[] { "3-33", "21-23" }, Pairs(p));
            // Semi-finals carry a difficulty multiplier of 1.1.
            Assert.Equal(1.1f, p.groups.Last().matches[0].difficultyMultiplier);
            // D, C send 33 and 21 through, and in the final team 21 chases even though 33 won the
            // first semi.
            Results(p, D, C);
            p.ProcessKnockoutStage();
            Assert.Equal("Final", p.groups.Last().name);
            Assert.Equal(new[] { "21-33" }, Pairs(p));
            Results(p, C);
            p.ProcessKnockoutStage();
            // Four groups, the quarter-finals, the semi-finals and the final make seven groups,
            // and 21 is champion.
            Assert.Equal((21, 7), (p.tournamentWinner.team.ID, p.groups.Count));

            TournamentPool four = Knockout(4, 13);
            four.ProcessKnockoutStage();
            // With two groups the semis cross: 3 meets 11, and team 13, group 1's winner, chases
            // 1.
            Assert.Equal(new[] { "3-11", "13-1" }, Pairs(four));
        }

        // The Island Tour scene with its list, once the squads and the scenario file are loaded.
        static SequenceStarredMatchesData Scenarios()
        {
            Program.Script("stubs/Player/scenes/SOverview_Island Tour.txt");
            // Up to five frames are allowed for the squads and the scenario file to load, until
            // the sequence holds three matches.
            for (int i = 0; i < 5 && (SeqData.sequence == null || SeqData.sequence.matches.Count < 3); i++) Program.Frames(1);
            return Get<SequenceStarredMatchesData>("Scenarios");
        }

        [Fact]
        public void AScenarioChaseScoresItsStarGoalsAndTheStarsAreSaved()
        {
            Scenarios();
            // Opening tour1 fills its details, and its second goal reads With 7 wickets in hand.
            Get<UI_Subcontinent_MatchCircle>("Canvas/List/Match_tour1").StartMatch();
            Assert.Equal("With 7 wickets in hand", Text("Canvas/Details/Goal2"));
            Run(MatchEnd);

            // Chased 50 in 20 balls for 4 wickets: the target and the balls to spare, not the wickets.
            Match m = MatchData.match;
            // The target is 46 in 5 overs. 50 off 20 balls passes the target with balls to spare,
            // but 4 down leaves 10 - 4 = 6 wickets in hand, short of 7.
            Assert.Equal((46, 5), (m.chaseTarget, m.overs));
            m.innings.Add(new Inning(m.chasing.team, m.defending.team));
            m.accumulatedXP = new List<XPAccumulate>();
            m.GetInning().chasingStats.batters[0].SetScore(50);
            m.GetInning().chasingStats.wicketsFallen = 4;
            for (int i = 0; i < 20; i++) m.GetInning().AddBallData(new BallData());
            // a bowler's wickets: the condition names the bowler by its second value
            Bowler bowler = m.GetInning().defendingStats.bowlers[0];
            bowler.wickets = 3;
            // The bowler has 3 wickets, so a condition asking for 2 from that cricketer's ID
            // holds.
            Assert.True(m.ConditionCheck(new ConditionSet(new List<Condition> { new Condition(Condition.ConditionType.BowlerWickets, 2, bowler.GetCricketer().id) })));
            // The win conditions are evaluated here and their result is passed in.
            m.CompleteMatchOutcome(3, false, m.ConditionCheck(m.winConditions), false);
            Get<SaveMatchDataToTournament>("End/Save").Trigger();

            // Two of the three goals are met, which gives two stars, both tour1's best and the
            // sequence total.
            Assert.Equal(new[] { true, true, false }, SeqData.sequence.matches[0].goals.Select(g => g.isComplete));
            Assert.Equal((2, 2), (SeqData.sequence.matches[0].bestStar, SeqData.sequence.starsEarned));
            Assert.True(SeqData.sequence.LastPlayedMatch().isMatchComplete);
            SaveLoad.Load();
            SequenceMatchesData saved = PlayerData.FindSequenceMatches("Island Tour");
            Assert.Equal((2, 2), (saved.matches[0].bestStar, saved.starsEarned));

            // Back at the list the finished match is cleared and its circle shows two stars.
            Restart();
            SaveLoad.Load();
            Scenarios();
            // After a restart and reload, the finished match no longer counts as last played.
            Assert.Null(SeqData.sequence.LastPlayedMatch());
            // Stars 0 and 1 are lit and star 2 is dark.
            Assert.Equal(new[] { true, true, false }, Enumerable.Range(0, 3).Select(i => EngineHost.Find("Canvas/List/Match_tour1/Star" + i).activeSelf));
        }

        [Fact]
        public void AMatchStaysLockedUntilEnoughStarsAndTheRewardsComeWhenAllAreDone()
        {
            SequenceStarredMatchesData s = Scenarios();
            // With no stars, tour2 needs 2 and tour3 needs 4, while tour1 is open.
            Assert.Equal("Need\n2 more", Text("Canvas/List/Match_tour2/Padlock/Need"));
            Assert.Equal("Need\n4 more", Text("Canvas/List/Match_tour3/Padlock/Need"));
            Assert.False(EngineHost.Find("Canvas/List/Match_tour1/Padlock").activeSelf);
            // a match opened and restarted at once: the scenario file is read again, the new sequence's list is not added to
            Get<UI_Subcontinent_MatchCircle>("Canvas/List/Match_tour1").StartMatch();
            // Restarting reads the scenario file again, yet the count stays at 3 rather than 6.
            s.RestartLastPlayedMatch();
            Assert.Equal(3, SeqData.sequence.matches.Count);

            PlayerData.signedInToGoogle = true;
            int credits = PlayerData.credits;
            // SetStars keeps the best result, so 3 then 1 leaves tour1 on 3.
            SeqData.sequence.SetStars("tour1", 3);
            SeqData.sequence.SetStars("tour1", 1);
            SeqData.sequence.RecountStars();
            s.UpdateUI();
            Program.Frames(1);
            Assert.Equal(3, SeqData.sequence.matches[0].bestStar);
            Assert.False(EngineHost.Find("Canvas/List/Match_tour2/Padlock").activeSelf);
            // Three stars open tour2, but tour3 still needs 4 - 3 = 1 more.
            Assert.True(EngineHost.Find("Canvas/List/Match_tour3/Padlock").activeSelf);
            Assert.Equal("Need\n1 more", Text("Canvas/List/Match_tour3/Padlock/Need"));
            // Counting those stars adds 50 credits.
            Assert.Equal(credits + 50, PlayerData.credits);
            Assert.False(EngineHost.Find("Canvas/AllComplete").activeSelf);

            SeqData.sequence.SetStars("tour2", 3);
            SeqData.sequence.SetStars("tour3", 3);
            SeqData.sequence.RecountStars();
            s.UpdateUI();
            Assert.True(EngineHost.Find("Canvas/AllComplete").activeSelf);
            // All nine stars show AllComplete and add 100 and then 200 more, 350 in all.
            Assert.Equal(credits + 50 + 100 + 200, PlayerData.credits);
            s.UpdateUI();
            // A second UpdateUI pays nothing more.
            Assert.Equal(credits + 350, PlayerData.credits);
        }
    }
}
