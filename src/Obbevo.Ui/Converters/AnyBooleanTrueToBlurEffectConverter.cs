/*
 * Turns several bound values into a blur effect of the configured radius when at least one value
 * is a true bool, and into no value otherwise.
 */
namespace Obbevo.Ui.Converters;

using System.Globalization;
using Avalonia.Data.Converters;
using Avalonia.Media;
using Extensions;

public class AnyBooleanTrueToBlurEffectConverter : IMultiValueConverter
{
    public double Radius { get; set; } = 10;

    public object Convert(IList<object?> values, Type targetType, object? parameter, CultureInfo culture)
    {
        // Nulls and non-bool values count as false, and UnsetValue leaves the target property at
        // its fallback.
        return values.Any(o => o is bool b && b)
            ? new BlurEffect().WithRadius(Radius)
            : Avalonia.AvaloniaProperty.UnsetValue;
    }

    public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
