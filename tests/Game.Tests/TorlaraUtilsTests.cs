using System;
using System.Collections;
using Torlara.Utils;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class TorlaraUtilsTests
    {
        int steps;
        Task task;

        IEnumerator CountThenStop()
        {
            while (true)
            {
                steps++;
                if (steps == 3)
                    task.Stop();
                yield return null;
            }
        }

        [Fact]
        public void TaskStoppedFromInsideItsRoutineRunsNoMore()
        {
            EngineHost.Reset();
            task = new Task(CountThenStop(), true);
            EngineHost.Frames(1);
            Assert.True(task.Running);
            EngineHost.Frames(10);
            Assert.Equal(3, steps);
            Assert.False(task.Running);
        }

        [Fact]
        public void UnixTimeRoundTrip()
        {
            DateTime time = new DateTime(2020, 1, 2, 3, 4, 5, 678, DateTimeKind.Utc);
            long ms = TimeManip.ToUnixTime(time);
            Assert.Equal(1577934245678L, ms);
            Assert.Equal(time, TimeManip.ToHumanTime(ms));
            Assert.Equal(0L, TimeManip.ToUnixTime(new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)));
        }
    }
}
