// Does the platform's part: reads closing prices, applies settings, runs each script and prints
// what it produces.
using System.Reflection;
using CALMENO.Indicators.CaseyCP;
using CALMENO.Strategies.LongRSIMeanReversionStrategy;
using Tickblaze.Scripts.Api.Attributes;
using Tickblaze.Scripts.Api.Bases;
using Tickblaze.Scripts.Api.Models;

if (args.Length == 0)
    return Refuse("usage: example <closes file> [Name=value ...]");

var bars = new BarSeries(File.ReadLines(args[0]).Select(double.Parse));
var oscillator = new CaseyCP_Oscillator();
var strategy = new LongRSIMeanReversionStrategy();
Script[] scripts = [oscillator, strategy];

// Each setting goes to the [Parameter] of that name, within its [NumericRange], as the platform's
// settings do. Every parameter of these scripts is a whole number.
foreach (var setting in args.Skip(1))
{
    var parts = setting.Split('=', 2);
    var target = scripts
        .SelectMany(script => script.GetType().GetProperties().Select(property => (script, property)))
        .FirstOrDefault(pair => pair.property.GetCustomAttribute<ParameterAttribute>()?.Name == parts[0]);
    if (target.property is null)
        return Refuse($"No script has a parameter named '{parts[0]}'.");
    var range = target.property.GetCustomAttribute<NumericRangeAttribute>();
    if (!int.TryParse(parts.ElementAtOrDefault(1), out var value) || value < range?.Minimum || value > range?.Maximum)
        return Refuse($"'{setting}' is refused: {parts[0]} takes a whole number from {range?.Minimum} to {range?.Maximum}.");
    target.property.SetValue(target.script, value);
}

oscillator.Run(bars);
Console.WriteLine("bar,close,value,colour");
for (var index = 0; index < bars.Count; index++)
{
    var colour = oscillator.Result.Colors.TryGetValue(index, out var color) ? color.ToString() : "";
    Console.WriteLine($"{index},{bars[index].Close},{oscillator[index].ToString($"F{oscillator.ScalePrecision}")},{colour}");
}

strategy.Run(bars);
Console.WriteLine();
Console.WriteLine("entry bar,entry price,exit bar,exit price,quantity,reason");
foreach (var trade in strategy.Trades)
    Console.WriteLine($"{trade.Entry.EntryBar},{trade.Entry.EntryPrice},{trade.ExitBar},{trade.ExitPrice},{trade.Entry.Quantity},{trade.Comment}");

return 0;

static int Refuse(string message)
{
    Console.Error.WriteLine(message);
    return 1;
}
