using System;
using System.Collections.Generic;
using Xunit;

namespace Game.Tests
{
    public class RulesTests
    {
        [Fact]
        public void XPOfOneMatchIsMergedByReasonAndSummedIntoTheTotal()
        {
            Xperience x = new Xperience();
            List<XPAccumulate> match = new List<XPAccumulate>
            {
                new XPAccumulate(5, "Started match", 7, 0),
                new XPAccumulate(3, "Sixes", 7, 1),
                new XPAccumulate(2, "Fours", 7, 1),
                new XPAccumulate(3, "Sixes", 7, 1),
                new XPAccumulate(10, "Achievements", 7, 5),
                new XPAccumulate(25, "Achievements", 7, 5),
            };

            x.AddToXP(x.ConsolidateXP(match));

            Assert.Equal(new[] { "Started match", "Sixes", "Fours", "Achievements" }, x.xp.ConvertAll(r => r.reason).ToArray());
            XPAccumulate sixes = x.xp.Find(r => r.reason == "Sixes");
            Assert.Equal(6, sixes.amount);
            Assert.Equal(2, sixes.crReward);
            Assert.Equal(35, x.xp.Find(r => r.reason == "Achievements").amount);
            Assert.Equal(48, x.GetXP());
            Assert.Equal(6, match.Count);

            x.AddToXP(x.ConsolidateXP(new List<XPAccumulate> { new XPAccumulate(3, "Sixes", 8, 1), new XPAccumulate(-5, "Ducks", 8, 0) }));

            Assert.Equal(6, x.xp.Count);
            Assert.Equal(46, x.GetXP());
            Assert.Equal("46XP", x.ToString());
        }

        [Fact]
        public void SettingsAreKeptAndToggledThroughTheirOptions()
        {
            string key = "RulesTests_" + Guid.NewGuid().ToString("N");
            int[] options = { 0, 2, 5 };

            Assert.False(SettingsOptions.IsSettingActive(key));
            Assert.Equal(-99, SettingsOptions.GetSettingValue(key, -99));

            SettingsOptions.SetSettingValue(key, 1);
            Assert.True(SettingsOptions.IsSettingActive(key));
            Assert.Equal(1, SettingsOptions.GetSettingValue(key, 0));

            // 1 is not one of the options, so the toggle goes to the first.
            SettingsOptions.ToggleSettingValue(key, options);
            Assert.Equal(0, SettingsOptions.GetSettingValue(key, -1));
            Assert.False(SettingsOptions.IsSettingActive(key));
            SettingsOptions.ToggleSettingValue(key, options);
            Assert.Equal(2, SettingsOptions.GetSettingValue(key, -1));
            SettingsOptions.ToggleSettingValue(key, options);
            Assert.Equal(5, SettingsOptions.GetSettingValue(key, -1));
            SettingsOptions.ToggleSettingValue(key, options);
            Assert.Equal(0, SettingsOptions.GetSettingValue(key, -1));

            SettingsOptions.SetSettingValue(key, 5, options);
            Assert.Equal(5, SettingsOptions.GetSettingValue(key, -1));
            SettingsOptions.SetSettingValue(key, 7, options);
            Assert.Equal(0, SettingsOptions.GetSettingValue(key, -1));

            string unset = "RulesTests_" + Guid.NewGuid().ToString("N");
            SettingsOptions.ToggleSettingValue(unset, new[] { 0, 1 });
            Assert.Equal(1, SettingsOptions.GetSettingValue(unset, -1));
            Assert.True(SettingsOptions.IsSettingActive(unset));
        }

        [Fact]
        public void AClonedMatchChangesWithoutTouchingTheOriginal()
        {
            TeamInfo home = new TeamInfo { ID = 1, name = "Home", cricketers = new List<Cricketer> { new Cricketer(101, "Ann", "Bat", 7, 0, "X", 80, 70, 60, 50, 130, 60, 70, BowlerType.Fast, true, true) } };
            TeamInfo away = new TeamInfo { ID = 2, name = "Away", cricketers = new List<Cricketer>() };
            Match original = new Match("Cup", new TournamentTeam(home), new TournamentTeam(away), 20, 0, 0);
            original.accumulatedXP = new List<XPAccumulate> { new XPAccumulate(5, "Won match", 1, 0) };
            original.innings.Add(new Inning { teamBatting = home, chasingStats = new BattingStats { wicketsFallen = 2, notOut = new[] { 0, 1 } } });

            Match copy = ObjectCopier.Clone(original);
            copy.overs = 50;
            copy.chasing.team.name = "Changed";
            copy.chasing.team.cricketers[0].firstName = "Bob";
            copy.chasing.team.cricketers.Clear();
            copy.accumulatedXP[0].amount = 99;
            copy.GetInning().chasingStats.wicketsFallen = 9;
            copy.GetInning().chasingStats.notOut[0] = 4;

            Assert.Equal(20, original.overs);
            Assert.Equal("Home", original.chasing.team.name);
            Assert.Single(original.chasing.team.cricketers);
            Assert.Equal("Ann", original.chasing.team.cricketers[0].firstName);
            Assert.Equal(5, original.accumulatedXP[0].amount);
            Assert.Equal(2, original.GetInning().chasingStats.wicketsFallen);
            Assert.Equal(0, original.GetInning().chasingStats.notOut[0]);
            Assert.Equal("Cup", copy.tournamentName);
            Assert.Equal(2, copy.defending.team.ID);
        }
    }
}
