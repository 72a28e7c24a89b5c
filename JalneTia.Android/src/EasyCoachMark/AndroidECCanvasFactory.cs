/*
 * Creates AndroidECCanvas instances on the static Context activity, which must be set before
 * GetECCanvas or Scale is used; Scale is the display density.
 */
namespace EasyCoachMark
{
	using System.Drawing;
	using Android.App;

	public class AndroidECCanvasFactory : IECCanvasFactory
	{
		public static Activity Context { get; set; }
		public float Scale
		{
			get
			{
				return Context.Resources.DisplayMetrics.Density;
			}
		}

		public IECCanvas GetECCanvas(RectangleF frame)
		{
			return new AndroidECCanvas(frame, Context);
		}
	}
}
