using CALMENO.Indicators.CaseyCP;
using Tickblaze.Scripts.Api.Models;
using Xunit;

namespace CALMENO.Tests
{
    public class CaseyCP_OscillatorTests
    {
        private static CaseyCP_Oscillator Run(int lookback, int smoothLookback, params double[] closes)
        {
            var oscillator = new CaseyCP_Oscillator(lookback, smoothLookback);
            oscillator.Run(new BarSeries(closes));
            return oscillator;
        }

        [Fact]
        public void PlotsZeroWhileWarmingUpThenTheAverageOfTheChangesPlacedInTheirRange()
        {
            // Warm-up is bars 0 to 3, yet its changes count. Changes -0.1, +1/3, -1/6, +0.1, -0.1,
            // +0.05 from bar 1: each the top (100) or bottom (0) of itself and the one before, so
            // bars 2 to 6 give 100, 0, 100, 0, 100, each averaged over three bars.
            var oscillator = Run(2, 3, 100, 90, 120, 100, 110, 99, 103.95);

            double[] expected = [0, 0, 0, 0, 200 / 3.0, 100 / 3.0, 200 / 3.0];
            for (var index = 0; index < expected.Length; index++)
                Assert.Equal(expected[index], oscillator[index], 9);
        }

        [Theory]
        [InlineData(new double[] { 100, 100, 100, 100, 100 }, 0)]
        // The zero close leaves bar 4's change at 0, the top of -1 and 0.
        [InlineData(new double[] { 100, 100, 100, 0, 5 }, 100)]
        public void FlatChangesGiveZeroAndAZeroPreviousCloseLeavesTheChangeAtZero(double[] closes, double last)
        {
            Assert.Equal(last, Run(2, 1, closes).Last(0), 9);
        }

        [Fact]
        public void RecoloursOnlyWhenThisAndThePreviousValueAreBeyondALevel()
        {
            // Values from bar 3: 100, 100, 0, 0.
            var oscillator = Run(2, 1, 100, 100, 100, 101, 103.02, 104.0502, 104.0502);

            Color[] expected = [Color.Blue, Color.Red, Color.Blue, Color.Green];
            Assert.Equal(expected, Enumerable.Range(3, 4).Select(index => oscillator.Result.Colors[index]));
            Assert.False(oscillator.Result.Colors.ContainsKey(2));
        }
    }
}
