// Stand-in for the platform's script API, written from the calls in the two scripts. It does the
// platform's part of running a script, and draws nothing.
using Tickblaze.Scripts.Api.Enums;
using Tickblaze.Scripts.Api.Models;

namespace Tickblaze.Scripts.Api.Bases
{
    public abstract class Script
    {
        // The script whose Initialize is running: an indicator made there is run along with it.
        [ThreadStatic]
        private static Script? _initializing;

        private readonly List<Script> _indicators = [];

        protected Script()
        {
            if (this is Indicator)
                _initializing?._indicators.Add(this);
        }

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
            Start(bars);
            for (var index = 0; index < bars.Count; index++)
                Step(index);
        }

        private void Start(BarSeries bars)
        {
            Bars = bars;
            var outer = _initializing;
            _initializing = this;
            Initialize();
            _initializing = outer;
            foreach (var indicator in _indicators)
                indicator.Start(bars);
        }

        // Indicators that the script made are calculated for a bar before the script sees it.
        private void Step(int index)
        {
            foreach (var indicator in _indicators)
                indicator.Step(index);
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

    public abstract class Strategy : Script
    {
        private int _index;

        public string Description { get; set; } = "";

        // Null while flat.
        public Position? Position { get; private set; }

        public List<Trade> Trades { get; } = [];

        protected internal abstract void OnBar(int index);

        private protected override void OnBarClosed(int index)
        {
            _index = index;
            OnBar(index);
        }

        // Fills at once at the current bar's close. Buy is the only action, and the script buys
        // only while flat, so the order opens a long position.
        protected void ExecuteMarketOrder(OrderAction action, int quantity)
        {
            Position = new(OrderDirection.Long, _index, Bars[_index].Close, quantity);
        }

        protected void ClosePosition(string comment)
        {
            Trades.Add(new(Position!, _index, Bars[_index].Close, comment));
            Position = null;
        }
    }
}
