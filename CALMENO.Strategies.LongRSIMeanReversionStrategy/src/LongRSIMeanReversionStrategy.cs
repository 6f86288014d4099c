/*
 * A long-only RSI mean-reversion strategy built on two RSIs of closing prices: a short one for
 * entries and a longer one for exits. On each bar, OnBar compares the current and previous RSI
 * values to find level crossings. A downward cross of the entry level buys when flat, an upward
 * cross of the exit level closes a long, and otherwise a bar countdown set at entry forces the
 * exit.
 */
using Tickblaze.Scripts;
using Tickblaze.Scripts.Api.Bases;
using Tickblaze.Scripts.Api.Enums;
using Tickblaze.Scripts.Api.Models;
using Tickblaze.Scripts.Api.Attributes;
using Tickblaze.Scripts.Indicators;

namespace CALMENO.Strategies.LongRSIMeanReversionStrategy
{
    public class LongRSIMeanReversionStrategy : Strategy
    {
        private RelativeStrengthIndex? _rsiEntry;
        private RelativeStrengthIndex? _rsiExit;
        /// <summary>
        /// Countdown set to ExitNumberOfBars at entry and lowered once per bar while long; zero
        /// triggers the time exit.
        /// </summary>
        private int _barsUntilExit;

        [NumericRange(1, int.MaxValue, 1)]
        [Parameter("RSI Entry Period")]
        public int RsiEntryPeriod { get; set; } = 2;

        [NumericRange(1, int.MaxValue, 1)]
        [Parameter("RSI Exit Period")]
        public int RsiExitPeriod { get; set; } = 4;

        [NumericRange(1, int.MaxValue, 1)]
        [Parameter("RSI Exit Level")]
        public int RsiExitValue { get; set; } = 70;

        [NumericRange(1, int.MaxValue, 1)]
        [Parameter("RSI Entry Level")]
        public int RsiEntryValue { get; set; } = 25;

        [NumericRange(0, 20, 1)]
        [Parameter("Exit - Number of bars")]
        public int ExitNumberOfBars { get; set; } = 6;

        [NumericRange(0, 1000, 1)]
        [Parameter("Position size")]
        public int PositionSize { get; set; } = 1;

        public LongRSIMeanReversionStrategy()
        {
            Name = "Long RSI Mean Reversion Strategy";
            ShortName = "CALMENO.LRSIMR";
            Description = "A mean reversion strategy based on the Relative Strength Index (RSI) generating a long signal when the RSI falls below the entry level and exiting when it rises above the exit level or after number of the bars.";
        }

        protected override void Initialize()
        {
            _rsiEntry = new RelativeStrengthIndex(Bars.Close, RsiEntryPeriod);
            _rsiExit = new RelativeStrengthIndex(Bars.Close, RsiExitPeriod);

            _rsiEntry.Result.Color = Color.Blue;
            _rsiExit.Result.Color = Color.Cyan;

            _rsiEntry.Average.IsVisible = false;
            _rsiExit.Average.IsVisible = false;

            // Both indicators get the same levels, so the chart lines match the thresholds OnBar
            // tests.
            _rsiEntry.OverboughtLevel.Value = RsiExitValue;
            _rsiEntry.OversoldLevel.Value = RsiEntryValue;
            _rsiExit.OverboughtLevel.Value = RsiExitValue;
            _rsiExit.OversoldLevel.Value = RsiEntryValue;

            _rsiEntry.ShowOnChart = true;
            _rsiExit.ShowOnChart = true;
        }

        protected override void OnBar(int index)
        {
            // Bar 0 has no previous value at index - 1 to compare against.
            if (index == 0) return;

            var rsiEntry = new double[] { _rsiEntry.Result[index], _rsiEntry.Result[index - 1] };
            var rsiExit = new double[] { _rsiExit.Result[index], _rsiExit.Result[index - 1] };

            // The decrement runs before the checks. With 6 bars and entry at bar 10, bars 11 to 16
            // count 5 down to 0, so bar 16 closes unless the RSI exit fires first.
            if (Position?.Direction == OrderDirection.Long && _barsUntilExit > 0)
                _barsUntilExit--;

            // Downward cross, e.g. 30 then 20 against level 25, and only when flat, so positions
            // never stack.
            if (rsiEntry[1] >= RsiEntryValue && RsiEntryValue > rsiEntry[0] && Position == null)
            {
                ExecuteMarketOrder(OrderAction.Buy, PositionSize);
                _barsUntilExit = ExitNumberOfBars;
            }
            else if (rsiExit[1] <= RsiExitValue && RsiExitValue < rsiExit[0])
            {
                // Upward cross, e.g. 65 then 75 against level 70. Because of the else-if chain, a
                // crossing bar skips the time-exit check even when flat.
                if (Position?.Direction == OrderDirection.Long)
                {
                    ClosePosition("Exit RSI Mean Reversion");
                    _barsUntilExit = 0;
                }
            }
            else if (Position?.Direction == OrderDirection.Long && _barsUntilExit == 0)
            {
                // The counter is already zero here, so it needs no reset.
                ClosePosition("Exit RSI Mean Reversion Bars");
            }
        }
    }
}
