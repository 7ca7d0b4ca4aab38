/*
 * Three rule checks that need no scene: XP entries of a match are merged by reason and added to a
 * running total, a setting is pulled back into its allowed options on toggle or set, and preset
 * innings rows become dismissal types.
 */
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

            // Entries that share a reason are summed in first-seen order: Sixes becomes 3 + 3 = 6
            // XP with reward 1 + 1 = 2, Achievements 10 + 25 = 35, and the total is 5 + 6 + 2 + 35
            // = 48.
            x.AddToXP(x.ConsolidateXP(match));

            Assert.Equal(new[] { "Started match", "Sixes", "Fours", "Achievements" }, x.xp.ConvertAll(r => r.reason).ToArray());
            XPAccumulate sixes = x.xp.Find(r => r.reason == "Sixes");
            Assert.Equal(6, sixes.amount);
            Assert.Equal(2, sixes.crReward);
            Assert.Equal(35, x.xp.Find(r => r.reason == "Achievements").amount);
            Assert.Equal(48, x.GetXP());
            // The input list keeps all six of its entries.
            Assert.Equal(6, match.Count);

            x.AddToXP(x.ConsolidateXP(new List<XPAccumulate> { new XPAccumulate(3, "Sixes", 8, 1), new XPAccumulate(-5, "Ducks", 8, 0) }));

            // A later match merges only within itself, so its Sixes adds a fifth entry and Ducks a
            // sixth, and the total drops to 48 + 3 - 5 = 46.
            Assert.Equal(6, x.xp.Count);
            Assert.Equal(46, x.GetXP());
            Assert.Equal("46XP", x.ToString());
        }

        [Fact]
        public void ASettingOutsideItsOptionsFallsToTheFirstAndAnUnsetOneTogglesToTheSecond()
        {
            string key = "RulesTests_" + Guid.NewGuid().ToString("N");
            int[] options = { 0, 2, 5 };

            // 1 is not one of the options, so the toggle goes to the first.
            SettingsOptions.SetSettingValue(key, 1);
            SettingsOptions.ToggleSettingValue(key, options);
            Assert.Equal(0, SettingsOptions.GetSettingValue(key, -1));
            // Setting 7, which is outside the options, stores the first option, 0.
            SettingsOptions.SetSettingValue(key, 7, options);
            Assert.Equal(0, SettingsOptions.GetSettingValue(key, -1));

            string unset = "RulesTests_" + Guid.NewGuid().ToString("N");
            // An unset key toggled over 0 and 1 ends on 1, and the -1 default shows that a value
            // was stored.
            SettingsOptions.ToggleSettingValue(unset, new[] { 0, 1 });
            Assert.Equal(1, SettingsOptions.GetSettingValue(unset, -1));
        }

        [Fact]
        public void APresetInningsTakesEachBattersDismissalCodeZeroBeingBowled()
        {
            World.Reset();
            World.Teams();
            Inning inning = new Inning(MasterList.GetTeam(10).info, MasterList.GetTeam(11).info);
            int[] codes = { 0, 1, 0, 0, 0, 0 };
            int[][] rows = new int[codes.Length][];
            for (int i = 0; i < codes.Length; i++)
                rows[i] = new[] { i + 1, 10, 8, 1, 0, 19, 20, codes[i] };

            inning.chasingStats.PresetData(6, 0, new[] { 6, 7 }, rows, inning.defendingStats.bowlers);

            WicketType[] howOut = Array.ConvertAll(inning.chasingStats.batters, b => b.howOut);
            // Code 0 becomes Bowled and 1 becomes Caught, and only the six preset batters are
            // compared.
            Assert.Equal(new[] { WicketType.Bowled, WicketType.Caught, WicketType.Bowled, WicketType.Bowled, WicketType.Bowled, WicketType.Bowled }, howOut[..6]);
        }
    }
}
