using Android.Content;
using Android.Runtime;
using Android.Util;
using System;

namespace JalneTia
{
    /// <summary>
    /// A list message view whose title text uses the count text color.
    /// </summary>
    public class DashboardMessageView : ListMessageView
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DashboardMessageView"/> class.
        /// </summary>
        /// <param name="context">Context.</param>
        public DashboardMessageView(Context context)
            : base(context)
        {
            Initialize();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DashboardMessageView"/> class.
        /// </summary>
        /// <param name="context">Context.</param>
        /// <param name="attrs">Attributes.</param>
        public DashboardMessageView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            Initialize();
        }

        /// <summary>
        /// This constructor is not used. Ignore it. It is important to it exists otherwise there might be
        /// runtime exceptions.
        /// </summary>
        /// <param name="javaReference">Java reference handle.</param>
        /// <param name="transfer">Ownership details.</param>
        protected DashboardMessageView(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
            Initialize();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DashboardMessageView"/> class.
        /// </summary>
        /// <param name="context">Context.</param>
        /// <param name="attrs">Attributes.</param>
        /// <param name="defStyle">Define style.</param>
        public DashboardMessageView(Context context, IAttributeSet attrs, int defStyle)
            : base(context, attrs, defStyle)
        {
            Initialize();
        }

        #endregion
		
        #region Private Methods

        private void Initialize()
        {
            // Runs from every constructor, so every instance gets the color, including ones built
            // from a Java handle.
            TitleTextView.SetTextColor(ColorHelper.CountTextColor);
        }

        #endregion
    }
}
