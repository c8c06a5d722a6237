/*
 * Sets a blur's radius in place and returns the same instance for chaining.
 */
namespace Obbevo.Ui.Extensions;

using Avalonia.Media;

public static class BlurEffectExtensions
{
    public static BlurEffect WithRadius(this BlurEffect effect, double radius)
    {
        effect.Radius = radius;
        return effect;
    }
}
