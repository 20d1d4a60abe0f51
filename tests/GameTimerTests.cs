/*
 * Checks the four GameTimer modes by ticking 0.4 s per frame before each Update call against a 1.0
 * s limit. Elapsed time runs 0.4, 0.8, 1.2, so the limit is first passed on the third frame; the
 * modes differ in what happens after that.
 */
using submit;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class GameTimerTests
    {
        static bool[] Run(GameTimer timer, int frames)
        {
            var ups = new bool[frames];
            // Tick comes before Update, so Update already sees the time of its own frame.
            for (int i = 0; i < frames; i++) { Engine.Tick(0.4f); ups[i] = timer.Update(); }
            return ups;
        }

        [Fact]
        public void NormalReachesItsLimitAndStaysUp()
        {
            Fresh.World();
            var timer = new GameTimer(1.0f, GameTimer.TYPE.NORMAL);
            Assert.Equal(new[] { false, false, true, true }, Run(timer, 4));
            // The rate stays at 1.0 even though 1.2 s have passed.
            Assert.Equal(1.0f, timer.timeRate);
        }

        [Fact]
        public void OneShotReportsOnce()
        {
            Fresh.World();
            var timer = new GameTimer(1.0f, GameTimer.TYPE.ONE_SHOT);
            // Only the third frame reports the limit; later frames return false.
            Assert.Equal(new[] { false, false, true, false, false }, Run(timer, 5));
        }

        [Fact]
        public void LoopWrapsToZeroAndSmoothLoopKeepsTheRemainder()
        {
            Fresh.World();
            var loop = new GameTimer(1.0f, GameTimer.TYPE.LOOP);
            var smooth = new GameTimer(1.0f, GameTimer.TYPE.LOOP_SMOOTH);
            for (int i = 0; i < 3; i++)
            {
                Engine.Tick(0.4f);
                Assert.Equal(i == 2, loop.Update());
                Assert.Equal(i == 2, smooth.Update());
            }
            // At 1.2 s, LOOP drops the overshoot to 0, while LOOP_SMOOTH keeps 1.2 - 1.0 = 0.2,
            // compared to 3 decimals.
            Assert.Equal(0.0f, loop.leftTime);
            Assert.Equal(0.2f, smooth.leftTime, 3);
        }
    }
}
