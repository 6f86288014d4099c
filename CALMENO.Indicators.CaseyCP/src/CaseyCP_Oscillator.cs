/*
 * Computes a smoothed oscillator that places each bar's close-to-close fractional change within
 * the high-low range of recent changes, scaled to 0–100. Calculate fills the change series first,
 * HighestT and LowestT scan its last Lookback entries, the resulting C% goes into a second series,
 * and SMA averages that series into Result. Result stays zero until index exceeds the larger
 * lookback, after which bars are colored against the overbought and oversold levels.
 */
using Tickblaze.Scripts.Api;
using Tickblaze.Scripts.Api.Attributes;
using Tickblaze.Scripts.Api.Enums;
using Tickblaze.Scripts.Api.Models;

using Indicator = Tickblaze.Scripts.Api.Bases.Indicator;

namespace CALMENO.Indicators.CaseyCP
{
    public sealed class CaseyCP_Oscillator : Indicator
    {
        #region Parameters

        [ParameterAttribute("Lookback")]
        [NumericRange(1, int.MaxValue, 1)]
        public int Lookback { get; set; } = 4;

        [ParameterAttribute("SmoothLookback")]
        [NumericRange(1, int.MaxValue, 1)]
        public int SmoothLookback { get; set; } = 3;

        #endregion

        #region Plots

        [PlotAttribute("Result")]
        public PlotSeries Result { get; set; } = new(Color.Blue);

        [PlotAttribute("Overbought Level")]
        public PlotLevel OverboughtLevel { get; set; } = new(75, Color.Red, LineStyle.DottedPoint);

        [PlotAttribute("Oversold Level")]
        public PlotLevel OversoldLevel { get; set; } = new(25, Color.Green, LineStyle.DottedPoint);

        #endregion

        #region Private properties

        private int _barsRequiredToCalculate;
        /// <summary>
        /// Per-bar C% values before smoothing, written by Calculate and read back by SMA.
        /// </summary>
        private DataSeries? _caseyC = null;
        /// <summary>
        /// Per-bar fractional change of the close against the previous close, which HighestT and
        /// LowestT scan.
        /// </summary>
        private DataSeries? _change = null;

        #endregion

        #region Constructors

        public CaseyCP_Oscillator()
        {
            Name = "Casey C% Oscillator";
            ShortName = "CALMENO.CCO";
            ScalePrecision = 1;
            IsOverlay = false;
            IsPercentage = true;
        }

        /// <summary>
        /// Runs the parameterless constructor first so the name and scale settings are kept, then
        /// sets both lookbacks.
        /// </summary>
        public CaseyCP_Oscillator(int lookback, int smoothLookback) : this()
        {
            Lookback = lookback;
            SmoothLookback = smoothLookback;
        }

        #endregion

        protected override void Initialize()
        {
            _caseyC = new DataSeries();
            _change = new DataSeries();
            // The result starts only after index exceeds the longer lookback, so every window
            // below is full and Result[index - 1] exists.
            _barsRequiredToCalculate = Math.Max(Lookback, SmoothLookback);
        }

        protected override void Calculate(int index)
        {
            double caseyC = 0;
            // Skipped on the first bar and when the prior close is zero, which would divide by
            // zero; that bar's change entry is then not written here.
            if (index > 0 && Bars[index - 1].Close != 0)
            {
                _change![index] = (Bars[index].Close - Bars[index - 1].Close)
                                  / Bars[index - 1].Close;
            }

            // highest/lowest in lookback
            double highestVal = HighestT(index, Lookback);
            double lowestVal = LowestT(index, Lookback);

            // compute C%
            if (highestVal - lowestVal == 0)
                caseyC = 0;
            else
                caseyC = ((_change![index] - lowestVal) / (highestVal - lowestVal)) * 100;

            // Example: changes -0.01, 0.02, 0.005 and a current 0.01 give highest 0.02 and lowest
            // -0.01, so C% = (0.01 + 0.01) / 0.03 * 100 ≈ 66.7. Stored even during warm-up so SMA
            // has history later.
            _caseyC![index] = caseyC;

            // Not enough bars => handle early exit logic
            if (index <= _barsRequiredToCalculate)
            {
                Result[index] = 0;
                return;
            }

            // final smoothing
            Result[index] = SMA(index, SmoothLookback);

            // Red only when this and the previous result are both above the overbought level,
            // green when both are below oversold; a single bar across a level keeps the default
            // plot color.
            Result.Colors[index] = Result[index] > OverboughtLevel.Value && Result[index - 1] > OverboughtLevel.Value ? Color.Red :
                                            Result[index] < OversoldLevel.Value && Result[index - 1] < OversoldLevel.Value ? Color.Green : Result.Color;
        }

        /// <summary>
        /// Simple moving average with a dynamic period window.
        /// </summary>
        private double SMA(int index, int period)
        {
            // Calculate only calls this once index exceeds SmoothLookback, so there the window is
            // always the full period.
            int actualCount = Math.Min(period, index + 1);
            double sum = 0.0;
            for (int i = 0; i < actualCount; i++)
            {
                sum += _caseyC![index - i];
            }

            return sum / actualCount;
        }

        /// <summary>
        /// Highest value of <see cref="_change"/> in the lookback window.
        /// </summary>
        private double HighestT(int index, int period)
        {
            // Starting at the lowest double means the first entry always replaces it; actualCount
            // is at least one because period is at least 1 and index is non-negative.
            double maxVal = double.MinValue;
            int actualCount = Math.Min(period, index + 1);

            for (int i = 0; i < actualCount; i++)
            {
                if (_change![index - i] > maxVal)
                    maxVal = _change[index - i];
            }

            return maxVal;
        }

        /// <summary>
        /// Lowest value of <see cref="_change"/> in the lookback window.
        /// </summary>
        private double LowestT(int index, int period)
        {
            double minVal = double.MaxValue;
            int actualCount = Math.Min(period, index + 1);

            for (int i = 0; i < actualCount; i++)
            {
                if (_change![index - i] < minVal)
                    minVal = _change[index - i];
            }

            return minVal;
        }

        /// <summary>
        /// The indexer and Last expose Result so callers can read the oscillator by bar index or by
        /// bars ago.
        /// </summary>
        public double this[int index] => Result[index];

        public double Last(int barsAgo = 0) => Result.Last(barsAgo);
    }
}
