/*
 * Holds an ordered list of colour stops and builds lighter or darker copies of it. Stops keep the
 * order they are added in, so the two-colour constructor gives the start colour at 0 and the end
 * colour at 1, and the one-colour constructor gives a single stop at 1.
 */
using Android.Graphics;

namespace JalneTia;

public class Gradient
{
    public List<GradientStop> GradientStops { get; private set; }

    public Gradient()
    {
        GradientStops = new List<GradientStop>();
    }


    public Gradient(Color startColor, Color endColor) : this()
    {
        AddGradientStop(startColor, 0.0F);
        AddGradientStop(endColor, 1.0F);
    }


    public Gradient(Color color) : this()
    {
        AddGradientStop(color, 1.0F);
    }


    public void AddGradientStop(Color color, float location)
    {
        var gradientStop = new GradientStop
        {
            Color = color,
            Location = location
        };

        GradientStops.Add(gradientStop);
    }


    /// <summary>
    /// Returns a new gradient and leaves this one unchanged; each stop keeps its location, and only
    /// its colour goes through ColorHelper.Lighten.
    /// </summary>
    public Gradient Lighten(float amount)
    {
        var gradientHigh = new Gradient();

        foreach (var gradientStop in GradientStops)
        {
            var lightenColor = ColorHelper.Lighten(gradientStop.Color, amount);

            gradientHigh.AddGradientStop(lightenColor, gradientStop.Location);
        }

        return gradientHigh;
    }


    public Gradient Darken(float amount)
    {
        var gradientLow = new Gradient();

        foreach (var gradientStop in GradientStops)
        {
            var darkenColor = ColorHelper.Darken(gradientStop.Color, amount);

            gradientLow.AddGradientStop(darkenColor, gradientStop.Location);
        }

        return gradientLow;
    }
}
