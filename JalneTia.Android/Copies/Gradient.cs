/*
 * Holds a list of color stops and derives lighter or darker copies of it. Lighten and Darken leave
 * the original untouched: each builds a new gradient stop by stop through ColorHelper and keeps
 * every stop's location.
 */
using System.Collections.Generic;

namespace JalneTia
{
	public class Gradient
	{
		/// <summary>
		/// Stops stay in the order they were added, and their locations are neither sorted nor
		/// range-checked here.
		/// </summary>
		public List<GradientStop> GradientStops { get; private set; }

		public Gradient()
		{
			GradientStops = new List<GradientStop>();
		}

		public Gradient(Android.Graphics.Color startColor, Android.Graphics.Color endColor) : this()
		{
			AddGradientStop(startColor, 0f);
			AddGradientStop(endColor, 1f);
		}

		public Gradient(Android.Graphics.Color color) : this()
		{
			// A single-color gradient has one stop, at location 1.
			AddGradientStop(color, 1.0f);
		}

		public void AddGradientStop(Android.Graphics.Color color, float location)
		{
			var gradientStop = new GradientStop
			{
				Color = color,
				Location = location
			};

			GradientStops.Add(gradientStop);
		}

		public Gradient Lighten(float amount)
		{
			var gradient = new Gradient();

			foreach (var gradientStop in GradientStops)
			{
				var color = ColorHelper.Lighten(gradientStop.Color, amount);
				gradient.AddGradientStop(color, gradientStop.Location);
			}

			return gradient;
		}

		public Gradient Darken(float amount)
		{
			var gradient = new Gradient();

			foreach (var gradientStop in GradientStops)
			{
				var color = ColorHelper.Darken(gradientStop.Color, amount);
				gradient.AddGradientStop(color, gradientStop.Location);
			}

			return gradient;
		}
	}

	public class GradientStop
	{
		public Android.Graphics.Color Color { get; set; }

		public float Location { get; set; }
	}
}
