/*
 * Maps a bound bool to opacity for one-way bindings: true gives 0.0, while false, null or any
 * non-bool value gives 1.0.
 */
namespace Obbevo.Ui.Converters;

using System.Globalization;
using Avalonia.Data.Converters;

public class BoolToOpacityConverter : IValueConverter
{
    public object Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
    {
        return value is bool b && b ? 0.0 : 1.0;
    }

    public object ConvertBack(object? value, Type targetType,
        object? parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
