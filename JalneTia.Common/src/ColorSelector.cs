/*
 * Turns a RadioButton into a round color swatch. The constructor replaces the control template
 * with a ringed ellipse. The ellipse's fill follows Color, its size follows Dimension, and the
 * ring shows only while IsChecked is true. Every binding uses the button itself as source, so
 * later changes to these properties update the drawn swatch.
 */
using CommunityToolkit.Maui.Markup;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Controls.Shapes;

namespace JalneTia
{
    public class ColorSelector : RadioButton
    {
        public static readonly BindableProperty ColorProperty =
            BindableProperty.Create(nameof(Color), typeof(Color), typeof(ColorSelector));

        public Color Color
        {
            get => (Color)GetValue(ColorProperty);
            set => SetValue(ColorProperty, value);
        }

        /// <summary>
        /// Defaults to 30 when not set.
        /// </summary>
        public static readonly BindableProperty DimensionProperty =
            BindableProperty.Create(nameof(Dimension), typeof(double), typeof(ColorSelector), 30d);

        public double Dimension
        {
            get => (double)GetValue(DimensionProperty);
            set => SetValue(DimensionProperty, value);
        }

        public ColorSelector()
        {
            ControlTemplate = new ControlTemplate(() =>
            {
                // The inner ellipse takes Dimension minus the 4 of padding and the 4 of stroke, so
                // 30 gives 22. Unchecked, the stroke is transparent rather than removed, so its
                // thickness stays and the swatch keeps its place.
                return new Border
                {
                    BackgroundColor = StyleHelper.Aluminium,
                    Padding = 4,
                    StrokeThickness = 4,
                    StrokeShape = new Ellipse()
                }
                .Center()
                .Bind(Border.StrokeProperty, nameof(IsChecked), Microsoft.Maui.Controls.BindingMode.Default,
                    convert: (bool isChecked) => isChecked ? StyleHelper.Coal : Colors.Transparent, source: this)
                .Content(new Ellipse()
                    .Center()
                    .Bind(HeightRequestProperty, nameof(Dimension), 
                        Microsoft.Maui.Controls.BindingMode.Default, convert: (double dimension) => dimension - 4 - 4, source: this)
                    .Bind(WidthRequestProperty, nameof(Dimension), 
                        Microsoft.Maui.Controls.BindingMode.Default, convert: (double dimension) => dimension - 4 - 4, source: this)
                    .Bind(BackgroundColorProperty, nameof(Color), source: this));
            });
        }
    }
}
