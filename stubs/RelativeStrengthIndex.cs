// Stand-in for the platform's built-in RSI, which cannot be had here: Wilder's RSI of the source,
// smoothed from the first bar.
using Tickblaze.Scripts.Api.Bases;
using Tickblaze.Scripts.Api.Enums;
using Tickblaze.Scripts.Api.Models;

namespace Tickblaze.Scripts.Indicators
{
    public sealed class RelativeStrengthIndex(DataSeries source, int period) : Indicator
    {
        private double _averageGain;
        private double _averageLoss;

        public PlotSeries Result { get; } = new(Color.Blue);

        // Kept so that a script can hide it; this stand-in calculates only Result.
        public PlotSeries Average { get; } = new(Color.Red);

        public PlotLevel OverboughtLevel { get; } = new(70, Color.Red, LineStyle.DottedPoint);

        public PlotLevel OversoldLevel { get; } = new(30, Color.Green, LineStyle.DottedPoint);

        protected internal override void Calculate(int index)
        {
            // Bar 0 has no change.
            if (index > 0)
            {
                var change = source[index] - source[index - 1];
                _averageGain = (_averageGain * (period - 1) + Math.Max(change, 0)) / period;
                _averageLoss = (_averageLoss * (period - 1) + Math.Max(-change, 0)) / period;
            }

            Result[index] = _averageLoss == 0 ? (_averageGain == 0 ? 50 : 100)
                : 100 - 100 / (1 + _averageGain / _averageLoss);
        }
    }
}
