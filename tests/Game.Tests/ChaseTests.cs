using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Game.Tests.World;

namespace Game.Tests
{
    // Jobs 7 and 12: the chase, the tutorial and the nets, in the Player's scene scripts. The test is
    // the host: it hands the game what the physics engine would (bat, ground, rope, fielder, stumps).
    public class ChaseTests
    {
        public ChaseTests() => Reset(scenes: true);

        static BallStatus.BallState State => Get<BallStatus>("Referee").state;
        static BattingStats Batting => MatchData.match.GetInning().chasingStats;
        static Batter Bat(int i) => Batting.batters[i];

        void Load(string scene)
        {
            Run("scene " + scene);
            Until(() => MasterList.teamDatabase != null);
        }

        // The Match scene, the first innings played: target runs to win in overs overs against team defending; play is pressed.
        void Chase(int target, int overs, int defending = 11, Match.DifficultyMode difficulty = Match.DifficultyMode.Amateur)
        {
            Load("Match");
            MatchData.match = new Match("Quick Match", new TournamentTeam(MasterList.GetTeam(10).info), new TournamentTeam(MasterList.GetTeam(defending).info), overs, 0, 0);
            MatchData.match.difficulty = difficulty;
            MatchData.match.SetupFirstInning(target - 1, 6);
            Run("call UI/Play TriggerScript Trigger");
            Frames(1);
        }

        static void Bowled() => Until(() => State == BallStatus.BallState.Bowled);

        // The batter aims, holds the shot button as the ball comes, lets go, and the bat meets the ball.
        void Hit(int h, int v)
        {
            Bowled();
            Run("input Horizontal " + h, "input Vertical " + v, "input Shot true");
            Frames(50);
            Run("input Shot false");
            Frames(2);
            Run("call Batter/Bat BatHit OnTriggerStay @Ball");
        }

        void Four()
        {
            Hit(0, -1);
            Run("call Ground LandSpots OnCollisionEnter @Ball", "call Rope BoundaryHit OnCollisionEnter @Ball");
        }

        void Six()
        {
            Hit(-1, 0);
            Run("call Boundary AirBoundary OnTriggerExit @Ball");
        }

        // The batter leaves the ball; past the bat it reaches what the message names.
        void Leave(string message)
        {
            Bowled();
            Frames(60);
            Run(message);
            Frames(2);
        }

        void Dot() => Leave("call Field/Keeper FielderStopBall OnTriggerEnter @Ball");
        void Wicket() => Leave("call Stumps StumpsBowled OnTriggerEnter @Stumps/Bail");

        // The summary bar shows the new over until the user taps it.
        void NewOver()
        {
            Until(() => EngineHost.Find("Summary/NewOver").activeSelf);
            Run("input hit Summary/Tap", "include " + Path.Combine(Root, "stubs/Player/play/click.txt"), "input hit none");
        }

        void MatchEnds() => Until(() => SceneManager.GetActiveScene().name == "MatchEnd");

        [Fact]
        public void ChaseWonWhenTheTargetIsReachedAndMatchEndLoads()
        {
            Chase(10, 2);
            // paused in the run-up: game time stops until resumed
            Frames(10);
            Run("input Pause true");
            Frames(1);
            Run("input Pause false");
            Vector3 runUp = Get<Transform>("Bowler").position;
            Frames(20);
            Assert.Equal(0f, Time.timeScale);
            Assert.Equal(0f, TimeEvolution.deltaTime);
            Assert.Equal(runUp, Get<Transform>("Bowler").position);
            Run("input Pause true");
            Frames(1);
            Assert.Equal(1f, Time.timeScale);
            Run("input Pause false");

            Six();
            Four();
            MatchEnds();

            Assert.Equal(Match.MatchOutcome.Chasing, MatchData.match.outcome);
            Assert.Equal(10, MatchData.match.winBy);
            Assert.Equal(10, Batting.CalculateTotalScore());
            Assert.Contains(PlayerData.xpa.xp, x => x.reason == "Won match");
            Assert.Equal(1, PlayerData.statistics.matchesComplete);
        }

        [Fact]
        public void ChaseLostWhenTheOversRunOutShortOfTheTarget()
        {
            Chase(30, 1);
            Four();
            for (int i = 0; i < 5; i++) Dot();
            MatchEnds();

            Assert.Equal(Match.MatchOutcome.Defending, MatchData.match.outcome);
            Assert.Equal(25, MatchData.match.winBy);
            Assert.Equal(6, MatchData.match.GetInning().GetBallsBowled());
        }

        [Fact]
        public void TieWhenTheLastBallLeavesTheChaseOneShort()
        {
            Chase(7, 1);
            Six();
            for (int i = 0; i < 5; i++) Dot();
            MatchEnds();

            Assert.Equal(Match.MatchOutcome.Tie, MatchData.match.outcome);
            Assert.Contains(PlayerData.xpa.xp, x => x.reason == "Tied match");
        }

        [Fact]
        public void TenBowledWicketsLoseByTheLoseCondition()
        {
            // the opening bowler is a pace bowler of skill over 80, who swings it; the next over is a pace bowler's of skill 80 or less
            Chase(100, 10, 14);
            Get<TeamBowling>("Board").nextBowler = MatchData.match.GetInning().defendingStats.bowlers.FindIndex(b => b.GetCricketer().bowl_Type == BowlerType.Fast && b.GetCricketer().bowl_Skill <= 80);
            for (int i = 0; i < 10; i++)
            {
                Wicket();
                if (i == 5) NewOver();
            }
            // who bowled no swing
            Assert.Equal(BowlerType.Fast, Get<TeamBowling>("Board").GetBowler().GetCricketer().bowl_Type);
            Assert.Equal(0f, Get<BallSpin>("Ball").swing);
            MatchEnds();

            Assert.Equal(10, Batting.wicketsFallen);
            Assert.All(Batting.batters.Take(10), b => Assert.Equal(WicketType.Bowled, b.howOut));
            Assert.Equal(Match.MatchOutcome.Defending, MatchData.match.outcome);
            Assert.Equal(99, MatchData.match.winBy);
        }

        [Fact]
        public void FoursSixesByesAndRunsAreScoredThroughTheReferee()
        {
            Chase(100, 10);
            Four();
            Six();
            // a ball the batter leaves, to the rope or over it: four byes each
            Leave("call Rope BoundaryHit OnCollisionEnter @Ball");
            Leave("call Boundary AirBoundary OnTriggerExit @Ball");
            Bowled();
            Assert.Equal(10, Bat(0).GetScore());
            Assert.Equal(1, Bat(0).fours);
            Assert.Equal(1, Bat(0).sixes);
            Assert.Equal(8, Batting.extras);

            // swept into the outfield: the three nearest fielders run to it (algorithm 2), the runs come from the time taken
            Vector3 point = Get<Transform>("Field/Point").position, cover = Get<Transform>("Field/Cover").position, longOn = Get<Transform>("Field/LongOn").position;
            Run("set Field PickClosestFielder fieldingAlgorithmVersion 2");
            Hit(1, 0);
            Run("call Ground LandSpots OnCollisionEnter @Ball");
            Frames(250);
            Assert.NotEqual(point, Get<Transform>("Field/Point").position);
            Assert.NotEqual(cover, Get<Transform>("Field/Cover").position);
            Assert.Equal(longOn, Get<Transform>("Field/LongOn").position);
            Run("call Field/Cover FielderStopBall OnTriggerEnter @Ball");
            Bowled();
            Assert.Equal(12, Bat(0).GetScore());
            Assert.Equal("20/0", Mesh("Board/Score"));
            Assert.Equal("12 (5)", Mesh("Board/Batter1Score"));
        }

        [Fact]
        public void AnInterstitialShowsAtTheEndOfEveryAdovrmoduloOversOnceMbaigMatchesArePlayed()
        {
            PlayerPrefs.SetInt("ServerSettingDownloadTime", (int)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalMinutes);
            ServerSettings.settings["adovrmodulo"] = "1";
            ServerSettings.settings["mbaig"] = "1";
            new GameObject("Advertisement").AddComponent<SCAdvertisement>();
            Chase(100, 10);
            for (int i = 0; i < 6; i++) Dot();
            NewOver();
            Bowled();
            Assert.Equal(0, SCAdvertisement.adsShown);
            PlayerData.statistics.matchesComplete = 2;
            for (int i = 0; i < 6; i++) Dot();
            Until(() => SCAdvertisement.adsShown == 1);
        }

        [Fact]
        public void WideCaughtAndTheOverChange()
        {
            Chase(100, 10);
            Cricketer first = Get<TeamBowling>("Board").GetBowler().GetCricketer();
            // a squad that lists this bowler and the keeper one after the other: no fielder is either of them
            TeamInfo squad = MasterList.GetTeam(11).info;
            Cricketer keeper = squad.cricketers.Find(c => c.id == squad.keeperID);
            squad.cricketers.RemoveAll(c => c == first || c == keeper);
            squad.cricketers.InsertRange(1, new[] { first, keeper });
            Leave("call Wides WideSwapSides OnTriggerEnter @Ball");
            Assert.Equal("WIDE BALL", Mesh("Summary"));
            Assert.Equal(1, Batting.extras);
            Assert.Equal(0, MatchData.match.GetInning().GetBallsBowled());
            for (int i = 0; i < 5; i++) Dot();
            Assert.DoesNotContain(new[] { "Point", "Cover", "LongOn" }, f => Get<FielderRunTo>("Field/" + f).myCricketer.id == first.id || Get<FielderRunTo>("Field/" + f).myCricketer.id == keeper.id);

            // the over's last ball, caught: the card names the catcher and this over's bowler
            Hit(1, 0);
            Frames(30);
            Run("call Field/Cover FielderStopBall OnTriggerEnter @Ball");
            Until(() => Mesh("Card/Caught") != "");
            Assert.Equal(WicketType.Caught, Bat(0).howOut);
            Assert.Equal(Get<FielderRunTo>("Field/Cover").myCricketer, Bat(0).secondaryWicketTaker);
            Assert.Equal("c " + Bat(0).secondaryWicketTaker.PrefName(), Mesh("Card/Caught"));
            Assert.Equal("b " + first.PrefName(), Mesh("Card/Bowled"));

            NewOver();
            Assert.NotEqual(first, Get<TeamBowling>("Board").GetBowler().GetCricketer());
            Assert.Equal(1, Get<PickClosestFielder>("Field").currentSetup);
            Bowled();
            Assert.Equal("1.0", Mesh("Board/Overs"));
            for (int i = 0; i < 6; i++) Dot();
            // the new-over card goes when its time is up; the next ball still waits for the tap
            Until(() => EngineHost.Find("Summary/NewOver").activeSelf);
            Until(() => !EngineHost.Find("Summary/NewOver").activeSelf);
            Assert.Equal(BallStatus.BallState.Dead, State);
            Assert.Equal(0, Get<PickClosestFielder>("Field").currentSetup);
        }

        // The ball slows right down by the bat; the user taps (or holds), and the bat meets it.
        void Tap(int hold)
        {
            Until(() => Time.timeScale < 0.01f && State == BallStatus.BallState.Bowled);
            Frames(20);
            Run("input mousebutton 0 true");
            Frames(hold);
            Run("input mousebutton 0 false");
            Frames(1);
            Run("call Batter/Bat BatHit OnTriggerStay @Ball");
        }

        [Fact]
        public void TutorialGuidesThreeBallsThenThreeShotsToSuccess()
        {
            Load("Tutorial");
            Tutorial tut = Get<Tutorial>("Tutorial");
            Run("call Tutorial Tutorial SetState @UI/Tutorial/Intro/Step2", "call UI/Tutorial/Intro/Go EnableGameObject Trigger", "call UI/Tutorial/Intro/Go TriggerScript Trigger");
            Tap(1);
            Until(() => tut.state == Tutorial.TutorialState.SecondBall);
            Tap(1);
            Until(() => tut.state == Tutorial.TutorialState.ThirdBall);
            Tap(40);
            Until(() => tut.state == Tutorial.TutorialState.HitShotCount);
            Assert.Equal("Hit 3 shots", tut.hitShotText.text);
            Run("call Rope BoundaryHit OnCollisionEnter @Ball");
            Six();
            Six();
            Six();
            Frames(1);

            Assert.Equal("SUCCESS!", tut.hitShotText.text);
            Assert.True(tut.exitScreen.activeSelf);
            Assert.Equal(50, PlayerData.credits);
            Assert.Equal(1, PlayerPrefs.GetInt("playedTutorial"));
            Assert.True(File.Exists(SaveLoad.filePath));
        }

        [Fact]
        public void NetsBuildThePracticeTeamsAndBowlBallAfterBall()
        {
            Load("Nets");
            Run("call UI/Play TriggerScript Trigger");
            Frames(1);
            Assert.Equal(23, MatchData.match.chasing.team.ID);
            Assert.Equal(36, MatchData.match.defending.team.ID);

            // a shot played out brings the next ball by itself; a bowled ball counts but nobody is out
            Hit(0, -1);
            Until(() => State == BallStatus.BallState.PreBowling);
            Wicket();
            Bowled();
            Assert.Equal(0, Batting.wicketsFallen);
            Assert.Equal(1, MatchData.match.GetInning().GetBallsBowled());
            Assert.Equal("0/0", Mesh("Board/Score"));

            // the user bowls the next ball (a pace bowler of skill over 80): the release aims it, with no drag and so no swing
            Run("set Bowler Bowl userControlled true");
            Dot();
            Frames(100);
            Run("input mousebutton 0 true");
            Frames(2);
            Run("input mousebutton 0 false");
            Bowled();
            Assert.Equal(0f, Get<BallSpin>("Ball").swing);
        }

        [Fact]
        public void TheComputerBatsByTheThresholdsOfTheDifficulty()
        {
            // at Professional, set from the next ball to leave it (play threshold 0), the computer leaves it
            Chase(100, 10, difficulty: Match.DifficultyMode.Professional);
            Run("set Batter/Bat BatHit ai_howCloseToPlay2 0", "set Batter/Bat BatHit userControlled false");
            Dot();
            Dot();
            Assert.False(Get<BatHit>("Batter/Bat").currentlyTryingShot);
        }
    }
}
