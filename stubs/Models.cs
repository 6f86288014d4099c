// Stand-in for the platform's script API, written from the calls in the two scripts.
using Tickblaze.Scripts.Api.Enums;

namespace Tickblaze.Scripts.Api.Models
{
    public enum Color
    {
        Blue,
        Red,
        Green,
        Cyan,
    }

    // Values by bar index; a bar never set reads as 0.
    public class DataSeries
    {
        private readonly List<double> _values = [];

        public int Count => _values.Count;

        public double this[int index]
        {
            get => index < _values.Count ? _values[index] : 0;
            set
            {
                while (_values.Count <= index)
                    _values.Add(0);
                _values[index] = value;
            }
        }
    }

    public sealed class PlotSeries(Color color) : DataSeries
    {
        public Color Color { get; set; } = color;

        // Only the bars given a colour of their own are held.
        public Dictionary<int, Color> Colors { get; } = [];

        public bool IsVisible { get; set; } = true;

        // Counted back from the last bar written, which is the bar being calculated.
        public double Last(int barsAgo) => this[Count - 1 - barsAgo];
    }

    public sealed class PlotLevel
    {
        // The colour and line style only matter to a chart, which the stand-in does not draw.
        public PlotLevel(double value, Color color, LineStyle lineStyle)
        {
            Value = value;
        }

        public double Value { get; set; }
    }

    public readonly record struct Bar(double Close);

    public sealed class BarSeries
    {
        public BarSeries(IEnumerable<double> closes)
        {
            foreach (var close in closes)
                Close[Close.Count] = close;
        }

        public DataSeries Close { get; } = new();

        public int Count => Close.Count;

        public Bar this[int index] => new(Close[index]);
    }

    public sealed record Position(OrderDirection Direction, int EntryBar, double EntryPrice, int Quantity);

    // A closed trade, kept by the stand-in for the caller to read.
    public sealed record Trade(Position Entry, int ExitBar, double ExitPrice, string Comment);
}
