/*
 * One colour of a Gradient and its position, such as 0 or 1.
 */
using Android.Graphics;

namespace JalneTia;

public class GradientStop
{
    public Color Color { get; set; }

    public float Location { get; set; }
}
