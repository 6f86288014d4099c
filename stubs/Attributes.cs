// Stand-in for the platform's script API, written from the calls in the two scripts.
namespace Tickblaze.Scripts.Api.Attributes
{
    // The setting's name, by which the platform (here the example) applies a value.
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class ParameterAttribute(string name) : Attribute
    {
        public string Name { get; } = name;
    }

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class PlotAttribute(string name) : Attribute
    {
        public string Name { get; } = name;
    }

    // The bounds a setting must stay within; the step only guides an editor, so it is not kept.
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class NumericRangeAttribute : Attribute
    {
        public NumericRangeAttribute(double minimum, double maximum, double step)
        {
            Minimum = minimum;
            Maximum = maximum;
        }

        public double Minimum { get; }

        public double Maximum { get; }
    }
}
