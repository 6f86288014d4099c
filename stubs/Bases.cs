// Stand-in for the platform's script API, written from the calls in the two scripts. It does the
// platform's part of running a script, and draws nothing.
using Tickblaze.Scripts.Api.Models;

namespace Tickblaze.Scripts.Api.Bases
{
    public abstract class Script
    {
        public string Name { get; set; } = "";

        public string ShortName { get; set; } = "";

        public BarSeries Bars { get; private set; } = null!;

        protected internal virtual void Initialize()
        {
        }

        private protected abstract void OnBarClosed(int index);

        // The platform's part: hands over the bars, initializes once, then feeds each bar in order.
        public void Run(BarSeries bars)
        {
            Bars = bars;
            Initialize();
            for (var index = 0; index < bars.Count; index++)
                OnBarClosed(index);
        }
    }

    public abstract class Indicator : Script
    {
        public int ScalePrecision { get; set; }

        public bool IsOverlay { get; set; }

        public bool IsPercentage { get; set; }

        public bool ShowOnChart { get; set; }

        protected internal abstract void Calculate(int index);

        private protected override void OnBarClosed(int index) => Calculate(index);
    }
}
