using CALMENO.Indicators.CaseyCP;
using CALMENO.Strategies.LongRSIMeanReversionStrategy;
using Tickblaze.Scripts.Api.Bases;
using Tickblaze.Scripts.Api.Enums;
using Tickblaze.Scripts.Api.Models;
using Xunit;

namespace CALMENO.Tests
{
    public class LongRSIMeanReversionStrategyTests
    {
        // With both RSI periods at 1 a rise reads 100, a fall 0 and a flat bar 50, so every cross
        // is known from the closes.
        private static LongRSIMeanReversionStrategy Run(int exitNumberOfBars, params double[] closes)
        {
            var strategy = new LongRSIMeanReversionStrategy
            {
                RsiEntryPeriod = 1,
                RsiExitPeriod = 1,
                ExitNumberOfBars = exitNumberOfBars,
                PositionSize = 3,
            };
            strategy.Run(new BarSeries(closes));
            return strategy;
        }

        [Fact]
        public void BuysOnTheEntryCrossWhileFlatOnlyAndClosesOnTheExitCross()
        {
            // Falls on bars 2 and 4 (the second while long), rises on bar 5.
            var strategy = Run(6, 10, 10, 9, 9, 8, 10);

            var trade = Assert.Single(strategy.Trades);
            // Fills are at the bar's close, so the entry price is bar 2's close of 9 and the exit
            // price is bar 5's close of 10; the quantity is Run's PositionSize of 3.
            Assert.Equal(new Trade(new Position(OrderDirection.Long, 2, 9, 3), 5, 10, "Exit RSI Mean Reversion"), trade);
            Assert.Null(strategy.Position);
        }

        /// <summary>
        /// With 3 bars, the position opened on bar 2 closes on bar 5, which is 2 plus 3.
        /// </summary>
        [Theory]
        [InlineData(3, 5)]
        [InlineData(0, 3)]
        public void ClosesAfterTheNumberOfBarsOrOnTheNextBarWhenItIsZero(int exitNumberOfBars, int exitBar)
        {
            var strategy = Run(exitNumberOfBars, 10, 10, 9, 9, 9, 9, 9, 9, 9);

            var trade = Assert.Single(strategy.Trades);
            Assert.Equal((2, exitBar, "Exit RSI Mean Reversion Bars"), (trade.Entry.EntryBar, trade.ExitBar, trade.Comment));
        }

        private sealed class OscillatorReader : Indicator
        {
            private CaseyCP_Oscillator? _oscillator;

            public List<(double Value, double Last)> Read { get; } = [];

            protected override void Initialize() => _oscillator = new CaseyCP_Oscillator(2, 3);

            /// <summary>
            /// Last reads the latest bar written, so it matches the indexed value only if the
            /// oscillator has already been calculated for this bar.
            /// </summary>
            protected override void Calculate(int index) => Read.Add((_oscillator![index], _oscillator.Last()));
        }

        [Fact]
        public void AnIndicatorMadeInInitializeIsCalculatedBeforeEachBar()
        {
            var bars = new BarSeries([100, 90, 120, 100, 110, 99, 103.95, 101]);
            var alone = new CaseyCP_Oscillator(2, 3);
            alone.Run(bars);
            var reader = new OscillatorReader();
            reader.Run(bars);

            // Each pair must equal the value the oscillator gives when run on its own, which shows
            // it was stepped before the reader.
            Assert.Equal(Enumerable.Range(0, bars.Count).Select(index => (alone[index], alone[index])), reader.Read);
        }
    }
}
