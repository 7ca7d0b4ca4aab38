/*
 * Drives the quick-match flow through the World harness: it loads scenes, triggers their scripts,
 * steps frames and reads the text on screen. The constructor resets the world before each test,
 * and Load waits for the team database before any UI is read. Quick and Chased build a Match
 * directly. Chased also fills the chasing innings and settles its outcome, so the MatchEnd scene
 * has a finished match to show. WorldCup puts a tournament match in progress, so later tests can
 * check that a quick match or the nets leave that match as it was.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.World;

namespace Game.Tests
{
    // Jobs 5, 6, 8 and 9: a quick match's setup, first innings, match end and continue, in the Player's
    // scene scripts (MatchSetup, MatchFirstInning, MatchEnd, AdvertisementBeforeGame).
    public class QuickMatchTests
    {
        public QuickMatchTests()
        {
            Reset(scenes: true);
            // The counter is static, so it would carry over from earlier tests; zeroing it lets
            // the continue test expect exactly 1.
            AdAfterFirstInning.timesFinishedFirstInning = 0;
        }

        void Load(string scene)
        {
            // Sends the harness's scene command, then waits until the team database exists. The
            // four extra frames give the new scene's scripts time to fill their text before the
            // tests read it.
            Run("scene " + scene);
            Until(() => MasterList.teamDatabase != null);
            Frames(4);
        }

        static string Scene => SceneManager.GetActiveScene().name;

        // Alderland v Brackmoor over 10 overs, the first innings set: target runs to win.
        Match Quick(int target)
        {
            Teams();
            Match m = new Match("Quick Match", new TournamentTeam(ObjectCopier.Clone(MasterList.GetTeam(10).info)), new TournamentTeam(ObjectCopier.Clone(MasterList.GetTeam(11).info)), 10, 0, 0);
            // The first innings is set to one run below the target, with 6 as the second argument.
            // For example, Quick(121) gives 120, and MatchEnd later shows that innings as "120/6".
            m.SetupFirstInning(target - 1, 6);
            return m;
        }

        void Teams()
        {
            // Reads the stub team list, which supplies Alderland (10) and Brackmoor (11), and
            // waits until the database is built.
            Run("include " + Path.Combine(Root, "stubs/Player/teams.txt"));
            Until(() => MasterList.teamDatabase != null);
        }

        // The chase as MatchReferee leaves it for MatchEnd: Trigger's innings for my side, each listed
        // batter's runs and balls (the first `wickets` of them out), then NextInning's outcome from the
        // win and lose conditions (or the old fixed rules, ties disallowed) and the match's XP merged into the profile.
        Match Chased(int target, int wickets, int[] runs, int[] balls, bool oldNoTies = false)
        {
            Match m = Quick(target);
            m.innings.Add(new Inning(m.chasing.team, m.defending.team));
            m.isMatchStarted = true;
            m.accumulatedXP = new List<XPAccumulate> { new XPAccumulate(1, "Started match", 7, 0) };
            MatchData.match = m;
            BattingStats bat = m.GetInning().chasingStats;
            // Each listed batter gets their runs and balls, and one empty BallData is added per
            // ball. The innings' ball count then gives the overs: 20+22+14 = 56 balls is shown as
            // 9.2 overs.
            for (int i = 0; i < runs.Length; i++)
            {
                bat.batters[i].SetScore(runs[i]);
                bat.batters[i].ballsFaced = balls[i];
                for (int b = 0; b < balls[i]; b++) m.GetInning().AddBallData(new BallData());
                // Batters from index `wickets` onward are left not out.
                if (i >= wickets) continue;
                // The first batter out is caught and the rest are bowled. Defending players 5 and
                // 3 are the bowler and the fielder, which is the "c [3] b [5]" order the scorecard
                // test expects.
                bat.batters[i].howOut = i == 0 ? WicketType.Caught : WicketType.Bowled;
                bat.batters[i].wicketTaker = m.defending.team.cricketers[5];
                bat.batters[i].secondaryWicketTaker = m.defending.team.cricketers[3];
            }
            bat.wicketsFallen = wickets;
            // With 1 wicket this gives {2, 1}; an all-out innings uses {10, 10}.
            bat.notOut = wickets < 10 ? new[] { wickets + 1, wickets } : new[] { 10, 10 };
            m.allowTies = !oldNoTies;
            // The old-rules flag goes both into allowTies and into the outcome call, so the tie
            // case can be checked both ways.
            m.CompleteMatchOutcome(7, m.ConditionCheck(m.loseConditions), m.ConditionCheck(m.winConditions), oldNoTies);
            // Merges the match's consolidated XP into the profile, as the end screen's saved
            // totals expect.
            PlayerData.xpa.AddToXP(PlayerData.xpa.ConsolidateXP(m.accumulatedXP));
            return m;
        }

        [Fact]
        public void SetupShowsBothTeamsChangesThemAndGoesOnToTheFirstInnings()
        {
            Load("MatchSetup");
            Assert.Equal(("Alderland", "Brackmoor"), (Text("Setup/Chasing/Name"), Text("Setup/Defending/Name")));
            Assert.StartsWith("Nils Isterwick\nDario Rusklow\n", Text("Setup/Chasing/Players"));
            Assert.Equal(11, Text("Setup/Defending/Players").Split('\n').Length);
            Assert.Equal("AlderlandKit", Get<MeshRenderer>("Setup/Chasing/Kit").sharedMaterial.name);
            // The featured team is one of three, so only membership is checked.
            Assert.Contains(Text("Setup/Featured/Name"), new[] { "Estrelia", "Fennick Isles", "Halvoria" });

            // my side moves on to the opponent's team, so the opponent moves on too
            Get<SetTeamsChange>("Setup/NextChasing").Trigger();
            Get<SetTeamsChange>("Setup/NextDefending").Trigger();
            Frames(1);
            Assert.Equal(("Brackmoor", "Dunmarra"), (Text("Setup/Chasing/Name"), Text("Setup/Defending/Name")));
            Assert.Equal("DunmarraLogo", Get<Image>("Setup/Defending/Logo").sprite.name);
            // After one step each, my side goes from ID 10 to 11 and the opponent from 11 to 13.
            Assert.Equal((11, 13), (MatchData.match.chasing.team.ID, MatchData.match.defending.team.ID));

            Get<FinishMatchSetup>("Setup/Play").Trigger();
            Frames(2);
            Assert.Equal("MatchFirstInning", Scene);
        }

        [Fact]
        public void OversCycleTenTwentyThirtyAndDifficultyTheModesKeptInTheMatchAndThePrefs()
        {
            Load("MatchSetup");
            SetMatchOvers overs = Get<SetMatchOvers>("Setup/Overs");
            SetMatchDifficulty difficulty = Get<SetMatchDifficulty>("Setup/Difficulty");
            // nothing kept yet: one step on from the new match's 10
            Assert.Equal("20 Overs", Text("Setup/Overs/Text"));
            // With nothing saved, setup already shows 20, so toggling runs 30, 10, 20. Each step
            // updates the label, the match and the nextmatchovers pref.
            foreach (int o in new[] { 30, 10, 20 })
            {
                overs.Toggle();
                Assert.Equal((o + " Overs", o, o), (Text("Setup/Overs/Text"), MatchData.match.overs, PlayerPrefs.GetInt("nextmatchovers")));
            }
            Assert.Equal("Amateur", Text("Setup/Difficulty/Text"));
            // Each tuple pairs a mode with how many of the three stars should be lit. Lit stars
            // have alpha 1 and dim ones 0.2, checked to 3 decimals.
            foreach (var (mode, lit) in new[] { (Match.DifficultyMode.Professional, 2), (Match.DifficultyMode.Legend, 3), (Match.DifficultyMode.Amateur, 1) })
            {
                difficulty.Toggle();
                Assert.Equal((mode.ToString(), mode, (int)mode), (Text("Setup/Difficulty/Text"), MatchData.match.difficulty, PlayerPrefs.GetInt("nextmatchdifficulty")));
                for (int s = 0; s < 3; s++) Assert.Equal(s < lit ? 1f : 0.2f, Get<Image>("Setup/Difficulty/Star" + s).color.a, 3);
            }
            // This leaves the overs at 30, and Choose(2) ends on Legend. After Restart, setup must
            // read both back from the prefs.
            overs.Toggle();
            difficulty.Choose(2);

            Restart();
            Load("MatchSetup");
            Assert.Equal(("30 Overs", "Legend"), (Text("Setup/Overs/Text"), Text("Setup/Difficulty/Text")));
            Assert.Equal((30, Match.DifficultyMode.Legend), (MatchData.match.overs, MatchData.match.difficulty));
        }

        [Fact]
        public void SwapExchangesTwoCricketersAndTheListCardsRatingsAndTargetFollowTheShownTeam()
        {
            Load("MatchSetup");
            Match m = MatchData.match;
            TeamInfo mine = m.chasing.team, theirs = m.defending.team;
            Cricketer first = mine.cricketers[0];
            // An extra cricketer with batting 40 and a right-hand flag, so a twelfth row (B11)
            // appears in the squad list.
            Cricketer sub = new Cricketer(999, "Ola", "Spinwell", 99, 1, "Alderland", 40, 40, 40, 40, 90, 99, 99, BowlerType.LegSpin, true, true);
            mine.cricketers.Add(sub);
            Run("active Squad true");
            Frames(3);
            SquadSelectionButtonsList list = Get<SquadSelectionButtonsList>("Squad");
            Assert.Equal(("Ola Spinwell", "Spinwell", "40", "R"), (Text("Squad/B11/Name"), Text("Squad/B11/Pref"), Text("Squad/B11/Bat"), Text("Squad/B11/Hand")));
            // The shown target and bowling rating are kept, to prove the swap changes them.
            string target = Text("Setup/ExpectedTarget"), bowling = Text("Setup/BowlingOverall");

            // Picking rows 0 and 11 fills the two cards and shows the Swap button.
            list.ChooseSwapPlayer(0);
            list.ChooseSwapPlayer(11);
            Assert.Equal((first.FullName(), "Ola Spinwell"), (Text("Setup/Card1/Name"), Text("Setup/Card2/Name")));
            Assert.True(EngineHost.Find("Setup/Swap").activeSelf);
            list.Swap();
            // The swap exchanges the two entries in the team's own list, not only the rows shown.
            Assert.Equal((sub, first), (mine.cricketers[0], mine.cricketers[11]));
            Assert.Equal(("Ola Spinwell", first.FullName()), (Text("Squad/B0/Name"), Text("Squad/B11/Name")));
            Assert.Equal(((int)mine.CalculateBowlingSkill()).ToString(), Text("Setup/BowlingOverall"));
            Assert.NotEqual(bowling, Text("Setup/BowlingOverall"));
            // The expected target reads as the low and high ends of GetTargetScore, at factors 0
            // and 1.
            Assert.Equal(FirstInning.GetTargetScore(m, 0) + "-" + FirstInning.GetTargetScore(m, 1), Text("Setup/ExpectedTarget"));
            Assert.NotEqual(target, Text("Setup/ExpectedTarget"));

            // the opponents' squad: the cards, the list and the ratings are theirs
            list.whichOne = Match.MatchOutcome.Defending;
            Cricketer a = theirs.cricketers[1], b = theirs.cricketers[2];
            list.ChooseSwapPlayer(1);
            list.ChooseSwapPlayer(2);
            Assert.Equal((a.FullName(), b.FullName()), (Text("Setup/Card1/Name"), Text("Setup/Card2/Name")));
            list.Swap();
            Assert.Equal((b, a), (theirs.cricketers[1], theirs.cricketers[2]));
            Assert.Equal((b.FullName(), a.FullName()), (Text("Squad/B1/Name"), Text("Squad/B2/Name")));
            Assert.Equal(((int)theirs.CalculateBattingSkill()).ToString(), Text("Setup/BattingOverall"));
            // The opponents have only eleven players, so the twelfth row is hidden.
            Assert.False(EngineHost.Find("Squad/B11").activeSelf);
        }

        [Fact]
        public void FirstInningsCountsUpToTheTargetAndTheAdLeadsOnToTheChase()
        {
            Load("MatchSetup");
            Get<FinishMatchSetup>("Setup/Play").Trigger();
            Frames(2);
            Match m = MatchData.match;
            // A fresh match starts at 20 overs, so the first innings reads "20 OVERS".
            Assert.Equal(("20 OVERS", "Amateur"), (Mesh("FirstInning/Overs"), Mesh("FirstInning/Difficulty")));
            // Partway through the count-up, the score reads as runs and a single-digit wicket
            // count.
            Frames(270);
            Assert.Matches(@"^\d+/\d$", Mesh("FirstInning/Score"));
            Until(() => EngineHost.Find("FirstInning/Target").activeSelf);

            // The innings ends one run below the chase target, inside the range shown on the setup
            // screen.
            int score = m.chaseTarget - 1;
            Assert.InRange(score, FirstInning.GetTargetScore(m, 0), FirstInning.GetTargetScore(m, 1));
            Assert.Equal(score.ToString(), Mesh("FirstInning/Score"));
            // 20 overs × 6 gives the 120 balls.
            Assert.Equal("Need " + m.chaseTarget + " runs\nto win\nfrom 120 balls", Mesh("FirstInning/Target/Text"));
            Assert.Equal((m.defending.team.ID, 120), (m.GetInning().teamBatting.ID, m.chaseTargetBalls));

            // the chase scene itself is the chase's tests' part
            Run("scenes " + Dir);
            Get<AdAfterFirstInning>("FirstInning/Continue").Trigger();
            Frames(1);
            // The counter reads 1 only because the constructor reset it.
            Assert.Equal(("Match", 1), (Scene, AdAfterFirstInning.timesFinishedFirstInning));
        }

        [Fact]
        public void TheTargetGrowsWithDifficultyAndOversAndStopsShortOfSixSixesAnOver()
        {
            Match m = Quick(100);
            // Each mode is scored at the middle factor 0.5, so the targets should rise from
            // Amateur to Legend.
            int[] byMode = new[] { Match.DifficultyMode.Amateur, Match.DifficultyMode.Professional, Match.DifficultyMode.Legend }
                .Select(d => { m.difficulty = d; return FirstInning.GetTargetScore(m, 0.5f); }).ToArray();
            Assert.True(byMode[0] < byMode[1] && byMode[1] < byMode[2]);
            int[] byOvers = new[] { 10, 20, 30 }.Select(o => { m.overs = o; return FirstInning.GetTargetScore(m, 0.5f); }).ToArray();
            Assert.True(byOvers[0] < byOvers[1] && byOvers[1] < byOvers[2]);
            Assert.True(FirstInning.GetTargetScore(m, 0) < FirstInning.GetTargetScore(m, 1));

            // A multiplier of 0 is put back to 1, so the result matches the 30-over value just
            // computed.
            m.difficultyMultiplier = 0;
            Assert.Equal(byOvers[2], FirstInning.GetTargetScore(m, 0.5f));
            Assert.Equal(1, m.difficultyMultiplier);
            m.difficultyMultiplier = 10;
            // Even with a multiplier of 10, the target stops at 30 × 36 − 1 = 1079, one run short
            // of six sixes in every ball of 30 overs.
            Assert.Equal(30 * 36 - 1, FirstInning.GetTargetScore(m, 1));
        }

        [Fact]
        public void MatchEndShowsTheResultTheMatchXPItsCreditsOnceAndTheScorecard()
        {
            // 30 + 50 + 41 = 121 runs reaches the target of 121 for 1 wicket, so the result is won
            // by 10 − 1 = 9 wickets.
            Match m = Chased(121, 1, new[] { 30, 50, 41 }, new[] { 20, 22, 14 });
            Run("scene MatchEnd");
            Frames(150);
            Assert.Equal("won by 9 wickets", Mesh("End/Outcome"));
            Assert.Equal(("121/1", "9.2 overs", "120/6"), (Text("End/Score"), Text("End/Overs"), Text("End/Target")));
            GameObject xp = EngineHost.Find("End/XP");
            // Child 0 of the XP list is skipped; each remaining row's first two Texts are its
            // label and its amount.
            string[] rows = Enumerable.Range(1, xp.transform.childCount - 1).Select(i => xp.transform.GetChild(i).GetComponentsInChildren<Text>())
                .Select(t => t[0].text + ": " + t[1].text).ToArray();
            Assert.Equal(new[] { "Started match: 1 XP", "Scored runs: 121 XP  /  12 CR", "Won match: 25 XP  /  2 CR" }, rows);
            // 12 CR for runs plus 2 CR for the win gives 14, counted once.
            Assert.Equal((14, "14 CR", "Congratulations!"), (PlayerData.credits, Text("End/TotalCR"), Text("End/MatchCR")));
            Assert.True(EngineHost.Find("End/Next").activeSelf);
            // The end screen clears the current match.
            Assert.Null(MatchData.match);

            Run("active End/Scorecard true");
            Frames(1);
            Transform card = EngineHost.Find("End/Scorecard").transform;
            Func<int, string> row = i => string.Join(" | ", card.GetChild(i).GetComponentsInChildren<Text>().Select(t => t.text));
            // A header plus eleven batter rows.
            Assert.Equal(12, card.childCount);
            Cricketer c0 = m.chasing.team.cricketers[0], c1 = m.chasing.team.cricketers[1];
            // A dismissed batter's row holds the name with the surname in capitals, the dismissal,
            // runs with balls in brackets, and the batting position.
            Assert.Equal(c0.firstName + " " + c0.lastName.ToUpper() + " | c " + m.defending.team.cricketers[3].PrefName() + " b " + m.defending.team.cricketers[5].PrefName() + " | 30 (20) | 1", row(1));
            Assert.Equal(c1.firstName + " " + c1.lastName.ToUpper() + " | not out | 50 (22) | 2", row(2));
            Assert.EndsWith(" | not out | 41 (14) | 3", row(3));
            // The eleventh batter never batted, so the dismissal and score cells are empty.
            Assert.EndsWith(" |  |  | 11", row(11));

            // the profile holds the credits once, saved with the match's XP
            PlayerData.credits = 0;
            SaveLoad.Load();
            // 1 + 121 + 25 = 147 XP, the sum of the three rows, read back from the save together
            // with 14 credits.
            Assert.Equal((14, 147), (PlayerData.credits, PlayerData.xpa.GetXP()));
        }

        [Theory]
        [InlineData(130, 3, "won by 7 wickets")]
        [InlineData(121, 9, "won by 1 wicket")]
        [InlineData(100, 10, "Lost by 20 runs")]
        [InlineData(119, 10, "Lost by 1 run")]
        [InlineData(120, 4, "Match Tied")]
        [InlineData(119, 10, "Lost by 1 run", true)]
        public void TheResultReadsWonByWicketsLostByRunsOrTied(int score, int wickets, string text, bool oldNoTies = false)
        {
            // A single batter holds the whole score. Wins count the wickets left (10 − 3 = 7),
            // losses count the runs short of 120 (120 − 100 = 20), and a single wicket or run is
            // worded in the singular.
            Chased(121, wickets, new[] { score }, new[] { 60 }, oldNoTies);
            Run("scene MatchEnd");
            Frames(1);
            Assert.Equal(text, Mesh("End/Outcome"));
        }

        // The World Cup opened on Alderland, its first match waiting with its first innings played.
        void WorldCup()
        {
            Teams();
            TournamentPool pool = new TournamentPool { name = "World Cup", matchesAgainstEachTeamInGroup = 1, myTeam = MasterList.GetTeam(10).info };
            // The pool is loaded and handed to the save data. After that, MatchData.match holds
            // the first fixture, whose first innings is set next.
            pool.Load();
            TournamentData.saveData = new TournamentSaveData();
            TournamentData.saveData.SetMyTeam(pool.myTeam);
            TournamentData.saveData.SetData(pool);
            PlayerData.currentTournaments.Add(TournamentData.saveData);
            MatchData.match.SetupFirstInning(80, 6);
        }

        [Fact]
        public void AQuickMatchOrPracticeLetsTheTournamentGoAndLeavesItsMatchAsSaved()
        {
            WorldCup();
            Match fixture = MatchData.match;
            fixture.isMatchStarted = true;
            // the scenario list was opened before: its type goes with the tournament
            PlayerData.currentTournamentType = PlayerData.TournamentType.Sequence;

            Load("MatchSetup");
            // Opening quick setup drops the tournament's save data and puts the tournament type
            // back to Tournament.
            Assert.Null(TournamentData.saveData);
            Assert.Equal(PlayerData.TournamentType.Tournament, PlayerData.currentTournamentType);
            Get<FinishMatchSetup>("Setup/Play").Trigger();
            Frames(2);
            Until(() => EngineHost.Find("FirstInning/Target").activeSelf);
            Assert.Equal("Quick Match", MatchData.match.tournamentName);
            // The tournament still holds the very same fixture object, so the quick match was
            // built apart from it.
            Assert.Same(fixture, PlayerData.currentTournaments.Single().GetCurrentMatch());

            // the tournament screen loads it again; then the nets
            TournamentData.saveData = PlayerData.currentTournaments.Single();
            // The tournament's state is put back by hand before the nets scene is opened.
            MatchData.match = fixture;
            PlayerData.currentTournamentType = PlayerData.TournamentType.Sequence;
            Load("Nets");
            Run("call UI/Play TriggerScript Trigger");
            Frames(1);
            // Practice builds its own match with team 23 chasing; the tournament's fixture keeps
            // its own name.
            Assert.Equal(("Practice Mode", 23), (MatchData.match.tournamentName, MatchData.match.chasing.team.ID));
            Assert.Null(TournamentData.saveData);
            Assert.Equal(PlayerData.TournamentType.Tournament, PlayerData.currentTournamentType);
            Assert.Same(fixture, PlayerData.currentTournaments.Single().GetCurrentMatch());
            Assert.Equal("World Cup", fixture.tournamentName);
        }

        [Fact]
        public void AMatchLeftMidChaseResumesThroughTheAdWithItsScore()
        {
            // a World Cup whose first match the referee has started and saved after two balls
            WorldCup();
            Load("Match");
            string play = Path.Combine(Root, "stubs/Player/play/");
            // Plays a six and a four from the stub plays (6 + 4 = 10 runs), then waits until the
            // referee is ready to bowl again.
            Run("call UI/Play TriggerScript Trigger", "frames 1", "include " + play + "six.txt", "include " + play + "four.txt",
                "until Referee BallStatus state = PreBowling");
            Assert.Equal("10/0", Mesh("Board/Score"));

            Restart();
            // After Restart, only the saved profile brings the tournament back.
            SaveLoad.Load();
            TournamentData.saveData = PlayerData.currentTournaments.Single();
            // Adds a ContinuePreviousMatch script to the Play object, so that its continue path
            // can be called.
            Run("new Play ContinuePreviousMatch");
            Get<ContinuePreviousMatch>("Play").GoToContinueMatch();
            Frames(1);
            // Continuing goes through the ad scene before the match.
            Assert.Equal("AdvertisementBeforeGame", Scene);
            Until(() => Scene == "Match" && MasterList.teamDatabase != null);
            Frames(4);
            Run("call UI/Play TriggerScript Trigger");
            Frames(2);
            // The resumed board shows the same 10 runs after 2 balls, which is 0.2 overs.
            Assert.Equal(("10/0", "0.2"), (Mesh("Board/Score"), Mesh("Board/Overs")));
        }
    }
}
