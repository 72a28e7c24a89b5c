/*
 * A toolbar built from a horizontal root layout with left, centre and right sections, plus a
 * title. The title either fills the centre section or floats centred over the whole bar. Setting
 * the view-list properties rebuilds only the affected section through UpdateViewsLayout.
 * SuspendLayout and ResumeLayout batch these rebuilds into one. When RequireTitleAdjusting is on
 * and the title is a plain TextView, a global layout listener repositions the title so it does not
 * overlap the left section.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using Color = Android.Graphics.Color;

namespace JalneTia
{
	public class ToolBar : FrameLayout, INotifyPropertyChanged, IBindings, IUnbind
	{
		/// <summary>
		/// This is the nesting depth of SuspendLayout calls. While it is above zero, setters store
		/// their values but skip the rebuild.
		/// </summary>
		int _suspendLayoutCount;
		bool _usePadding = true;
		bool _showBottomBorder = true;
		LinearLayout _rootLayout;
		LinearLayout _leftLayout;
		LinearLayout _centreLayout;
		LinearLayout _rightLayout;
		TextView _textView;

		/// <summary>
		/// This records whether RefreshTitleView is subscribed to GlobalLayout, so it is never
		/// added twice or removed when absent.
		/// </summary>
		bool _globalLayoutHasListener;
		/// <summary>
		/// This is the overlap margin last applied to the title. It is reset to 0 whenever the
		/// title is re-placed, so the next refresh recomputes the title's position.
		/// </summary>
		int _currentTitleMargin;
		int _padding;
		bool _equalSpacing;
		string _title;

		View _titleView;
		IEnumerable<View> _leftViews;
		IEnumerable<View> _centreViews;
		IEnumerable<View> _rightViews;
		bool _allowTitleViewToFillRemainingSpace;

		public BindingCollection Bindings { get; private set; }
		public LegacyBindingCollection LegacyBindings { get; private set; }

		public event PropertyChangedEventHandler PropertyChanged;

		public bool RequireTitleAdjusting { get; set; }

		public bool UsePadding
		{
			get { return _usePadding; }
			set
			{
				if (value == _usePadding)
					return;

				_usePadding = value;

				SetLayoutsPadding();

				RaisePropertyChanged("UsePadding");
			}
		}

		public bool EqualSpacing
		{
			get { return _equalSpacing; }
			set
			{
				if (value == _equalSpacing)
					return;

				_equalSpacing = value;

				UpdateLayoutWidths();

				RaisePropertyChanged("EqualSpacing");
			}
		}

		public string Title
		{
			get
			{
				return _title;
			}
			set
			{
				if (_title == value)
					return;

				_title = value;

				// One TextView is reused for every text title. Changing from one string to another
				// only updates the text, because TitleView already holds _textView and its setter
				// returns early.
				if (value != null)
				{
					_textView.Text = value;
					TitleView = _textView;
				}
				else
					TitleView = null;

				RaisePropertyChanged("Title");
			}
		}

		public View TitleView
		{
			get
			{
				return _titleView;
			}
			set
			{
				if (_titleView == value)
					return;

				_titleView = value;

				UpdateViewsLayout(false, false, true);
				RaisePropertyChanged("TitleView");
			}
		}

		public IEnumerable<View> LeftViews
		{
			get
			{
				return _leftViews;
			}
			set
			{
				if (_leftViews == value)
					return;

				_leftViews = value;

				UpdateViewsLayout(true, false, false);
				RaisePropertyChanged("LeftViews");
			}
		}

		public View LeftView
		{
			get
			{
				// This returns a view only when there is exactly one left view. With none, or with
				// two or more, it returns null.
				if (_leftViews == null || _leftViews.Count() != 1)
					return null;

				return _leftViews.First();
			}
			set
			{
				// A new one-element array is created on every set, so LeftViews always sees a new
				// reference and rebuilds the left section. Listeners are notified for both
				// properties.
				if (value != null)
					LeftViews = new View[] { value };
				else
					LeftViews = null;

				RaisePropertyChanged("LeftView");
			}
		}

		public IEnumerable<View> CentreViews
		{
			get
			{
				return _centreViews;
			}
			set
			{
				if (_centreViews == value)
					return;

				_centreViews = value;

				UpdateViewsLayout(false, false, false, true);
				RaisePropertyChanged("CentreViews");
			}
		}

		public View CentreView
		{
			get
			{
				if (_centreViews == null || _centreViews.Count() != 1)
					return null;

				return _centreViews.First();
			}
			set
			{
				if (value != null)
					CentreViews = new View[] { value };
				else
					CentreViews = null;

				RaisePropertyChanged("CentreView");
			}
		}

		public IEnumerable<View> RightViews
		{
			get
			{
				return _rightViews;
			}
			set
			{
				if (_rightViews == value)
					return;

				_rightViews = value;

				UpdateViewsLayout(false, true, false);
				RaisePropertyChanged("RightViews");
			}
		}

		public View RightView
		{
			get
			{
				if (_rightViews == null || _rightViews.Count() != 1)
					return null;

				return _rightViews.First();
			}
			set
			{
				if (value != null)
					RightViews = new View[] { value };
				else
					RightViews = null;

				RaisePropertyChanged("RightView");
			}
		}

		public bool AllowTitleViewToFillRemainingSpace
		{
			get
			{
				return _allowTitleViewToFillRemainingSpace;
			}
			set
			{
				if (_allowTitleViewToFillRemainingSpace == value)
					return;

				_allowTitleViewToFillRemainingSpace = value;

				UpdateViewsLayout(false, false, true);
				RaisePropertyChanged("AllowTitleViewToFillRemainingSpace");
			}
		}

		public bool ShowBottomBorder
		{
			get
			{
				return _showBottomBorder;
			}
			set
			{
				if (value == _showBottomBorder)
					return;

				_showBottomBorder = value;

				SetBackground();

				RaisePropertyChanged("ShowBottomBorder");
			}
		}

		public ToolBar(Context context) : base(context)
		{
			Initialize();
		}

		public ToolBar(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Initialize();
		}

		protected ToolBar(System.IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
		{
			Initialize();
		}

		void Initialize()
		{
			Bindings = new BindingCollection(this);
			LegacyBindings = new LegacyBindingCollection(this);

			_padding = Resources.GetDimensionPixelSize(Resource.Dimension.tool_bar_padding);

			int size = Resources.GetDimensionPixelSize(Resource.Dimension.tool_bar_item_size);

			// The bar's height is the item size plus padding above and below. For example, a 40px
			// item with 8px padding gives 56px.
			var layoutParams = new ViewGroup.LayoutParams(LayoutParams.MatchParent, size + _padding * 2);
			LayoutParameters = layoutParams;

			SetBackground();

			_rootLayout = new LinearLayout(this.Context);
			_rootLayout.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
			this.AddView(_rootLayout);

			_leftLayout = new LinearLayout(this.Context);
			_leftLayout.SetGravity(GravityFlags.Left);
			_rootLayout.AddView(_leftLayout);

			_centreLayout = new LinearLayout(this.Context);
			_centreLayout.SetGravity(GravityFlags.Center);
			// Zero width with weight 1 lets the centre take whatever space the side sections
			// leave.
			_centreLayout.LayoutParameters = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.MatchParent, 1.0F);
			_rootLayout.AddView(_centreLayout);

			_rightLayout = new LinearLayout(this.Context);
			_rightLayout.SetGravity(GravityFlags.Right);
			_rootLayout.AddView(_rightLayout);

			UpdateLayoutWidths();
			SetLayoutsPadding();

			_textView = new TextView(this.Context);
			_textView.SetTextSize(ComplexUnitType.Px, Resources.GetDimensionPixelSize(Resource.Dimension.tool_bar_text_size));
			_textView.SetTextColor(ColorHelper.TextColor);
			_textView.Gravity = GravityFlags.CenterVertical;
			_textView.IsMultiline = false;
			_textView.Ellipsize = TextUtils.TruncateAt.End;
		}

		void UpdateLayoutWidths()
		{
			if (_leftLayout != null)
			{
				// With equal spacing, the left and right sections also get weight 1, so all three
				// sections share the width in thirds. Otherwise the sides wrap their content. The
				// null checks cover any call made before Initialize has built the layouts.
				if (_equalSpacing)
					_leftLayout.LayoutParameters = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.MatchParent, 1.0F);
				else
					_leftLayout.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.MatchParent);
			}

			if (_rightLayout != null)
			{
				if (_equalSpacing)
					_rightLayout.LayoutParameters = new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.MatchParent, 1.0F);
				else
					_rightLayout.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.MatchParent);
			}
		}

		void SetLayoutsPadding()
		{
			// The sides get no padding on their inner edge, so the gap between a side and the
			// centre comes only from the centre's padding.
			SetPadding(_leftLayout, _padding, _padding, 0, _padding);
			SetPadding(_centreLayout, _padding, _padding, _padding, _padding);
			SetPadding(_rightLayout, 0, _padding, _padding, _padding);
		}

		void SetBackground()
		{
			// ToolBarBackground is used when the bottom border is on. Otherwise the background is
			// the flat navigation colour.
			if (_showBottomBorder)
				Background = ContextCompat.GetDrawable(Context, Resource.Drawable.ToolBarBackground);
			else
				SetBackgroundColor(ColorHelper.NavigationBackgroundColor);

		}

		protected override void OnDetachedFromWindow()
		{
			// The layout listener is dropped on detach so that RefreshTitleView does not run for a
			// view that is no longer in a window.
			RemoveGlobalLayoutListener();
			base.OnDetachedFromWindow();
		}

		public void Unbind()
		{
			OnUnbind();
		}

		protected virtual void OnUnbind()
		{
			Bindings.Dispose();
			LegacyBindings.Dispose();

			// Each left view, right view and title view that implements IUnbind is unbound as
			// well. Views of other types are skipped.
			if (LeftViews != null)
			{
				foreach (var view in LeftViews)
				{
					UnbindView(view);
				}
			}
			if (RightViews != null)
			{
				foreach (var view in RightViews)
				{
					UnbindView(view);
				}
			}
			if (TitleView != null)
			{
				UnbindView(TitleView);
			}
		}

		void SetPadding(LinearLayout layout, int left, int top, int right, int bottom)
		{
			if (_usePadding)
			{
				if (layout != null)
					layout.SetPadding(left, top, right, bottom);
			}
			else
			{
				if (layout != null)
					layout.SetPadding(0, 0, 0, 0);
			}
		}

		void UnbindView(View view)
		{
			var unbind = view as IUnbind;
			if (unbind != null)
				unbind.Unbind();
		}

		#region Notifying Layout

		protected void RaisePropertyChanged(string propertyName)
		{
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}

		/// <summary>
		/// Each call must be matched by a ResumeLayout call. Nested suspends only rebuild when the
		/// outermost resume runs.
		/// </summary>
		public void SuspendLayout()
		{
			_suspendLayoutCount++;
		}

		/// <summary>
		/// Extra resumes at zero are ignored. The last matching resume rebuilds left, centre,
		/// right and title.
		/// </summary>
		public void ResumeLayout()
		{
			if (_suspendLayoutCount == 0)
				return;

			_suspendLayoutCount--;
			if (_suspendLayoutCount == 0)
			{
				UpdateViewsLayout(true, true, true, true);
			}
		}

		void UpdateView(LinearLayout layoutToUpdate, IEnumerable<View> viewsToUpdate, bool isSideView)
		{
			// The section is rebuilt from scratch each time, and a null list hides the section
			// entirely.
			layoutToUpdate.RemoveAllViews();

			if (viewsToUpdate == null)
			{
				layoutToUpdate.Visibility = ViewStates.Gone;
				return;
			}

			var views = viewsToUpdate.ToArray();
			for (int i = 0; i < views.Count(); i++)
			{
				View view = views[i];
				// In side sections, a Spacer of width _padding goes before every view except the
				// first. For example, three views become view, spacer, view, spacer, view.
				if (isSideView && (i > 0))
				{
					layoutToUpdate.AddView(new Spacer(Context), new LinearLayout.LayoutParams(_padding, ViewGroup.LayoutParams.MatchParent));
				}

				// RemoveFromParent is called before AddView, because an Android view that still
				// has a parent cannot be added to another.
				view.RemoveFromParent();
				// An existing width is kept, but the height is always forced to MatchParent so
				// items fill the bar vertically.
				SetViewLayoutParams(view);
				layoutToUpdate.AddView(view);
			}

			layoutToUpdate.Visibility = ViewStates.Visible;
		}

		void UpdateTitleView()
		{
			// Children are walked backwards so that RemoveViewAt does not shift the indices still
			// to be visited. Any centre child that is not one of _centreViews is removed, which
			// clears a title placed there in fill mode.
			for (int i = _centreLayout.ChildCount - 1; i >= 0; i--)
			{
				var child = _centreLayout.GetChildAt(i);
				if (_centreViews == null || !_centreViews.Contains(child))
					_centreLayout.RemoveViewAt(i);
			}
			// A title floating over the bar is a direct child of this FrameLayout. Any child other
			// than the root layout is treated as the old title and removed.
			var existingTitleView = this.GetChildViews().FirstOrDefault(v => v != _rootLayout);
			if (existingTitleView != null)
               existingTitleView.RemoveFromParent();

			if (_titleView == null) 
				return;

			_titleView.RemoveFromParent();

			// In fill mode the title sits inside the centre section. Otherwise it is added over
			// the whole bar with centre gravity, so it stays centred on the bar whatever the
			// sides' widths.
			if (_allowTitleViewToFillRemainingSpace)
			{
				AddViewToCenterLayout(_titleView);
			}
			else
			{
				if (_titleView.LayoutParameters == null)
					SetTitleViewLayoutParams();

				// The check is for the exact TextView type, so subclasses are never adjusted.
				// Adjustment starts from a zero margin, and RefreshTitleView is called at once as
				// well as on later layouts.
				if ((_titleView.GetType() == typeof(TextView)) && RequireTitleAdjusting)
				{
					_currentTitleMargin = 0;
					AddGlobalLayoutListener();
					RefreshTitleView(this, null);
				}
				else 
					AddTitleViewToToolbar();
			}
		}

		void AddTitleViewToToolbar()
		{
			// The title's width and height are carried over when present. Otherwise it uses
			// wrap-content width and match-parent height.
			int width = _titleView.LayoutParameters != null ? _titleView.LayoutParameters.Width : ViewGroup.LayoutParams.WrapContent;
			int height = _titleView.LayoutParameters != null ? _titleView.LayoutParameters.Height : ViewGroup.LayoutParams.MatchParent;

			_titleView.LayoutParameters = new FrameLayout.LayoutParams(width, height, GravityFlags.Center);
			_titleView.SetPadding(0, _padding, 0, _padding);
			this.AddView(_titleView);
		}

		void AddViewToCenterLayout(View viewToAdd)
		{
			viewToAdd.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
			_centreLayout.AddView(_titleView);
			_centreLayout.Visibility = ViewStates.Visible;
		}

		void SetTitleViewLayoutParams()
		{
			var width = _titleView.LayoutParameters != null ? _titleView.LayoutParameters.Width : ViewGroup.LayoutParams.WrapContent;
			var height = _titleView.LayoutParameters != null ? _titleView.LayoutParameters.Height : ViewGroup.LayoutParams.MatchParent;
			_titleView.LayoutParameters = new FrameLayout.LayoutParams(width, height, GravityFlags.Center);
		}

		void UpdateViewsLayout(bool updateLeftViewsLayout, bool updateRightViewsLayout, bool updateTitleViewLayout, bool updateCentreViewsLayout = false)
		{
			// Nothing is rebuilt while suspended. ResumeLayout later rebuilds every section.
			if (_suspendLayoutCount > 0)
				return;

			if (updateLeftViewsLayout)
			{
				UpdateView(_leftLayout, _leftViews, true);
			}

			if (updateCentreViewsLayout)
			{
				UpdateView(_centreLayout, _centreViews, false);
			}

			if (updateRightViewsLayout)
			{
               // The right views are reversed before being added, so the first item in RightViews
               // ends up at the far right.
               var revRightViews = _rightViews != null ? _rightViews.Reverse() : null;
                UpdateView(_rightLayout, revRightViews, true);
            }

			// The title is placed after the centre section is rebuilt, because UpdateTitleView
			// prunes centre children against _centreViews.
			if (updateTitleViewLayout)
			{
				UpdateTitleView();
			}
		}

		void RefreshTitleView(object sender, System.EventArgs args)
		{
            // The method returns until the bar has been measured. It also only adjusts plain
            // TextView titles.
            if (Width <= 0 || _titleView == null || _titleView.GetType() != typeof(TextView))
                return;
			
			// The listener is removed first because AdjustTitleView re-adds the title. That
			// triggers another layout, which would call this method again. The listener is
			// re-added at the end.
			RemoveGlobalLayoutListener();

			// The toolbar's half-width minus the title's half-width is the left x that centres the
			// title. For example, a 400px bar and a 100px title give 200 - 50 = 150.
			int toolbarCenterX = GetMiddlePosition(this);
			int titleViewCentreX = GetMiddlePosition(_titleView);
			int titleViewCenterX = toolbarCenterX - titleViewCentreX;

			// A positive margin is applied only when it differs from the last one. A margin of
			// zero or less puts the title back at the centred position. For example, a left
			// section ending at 180 with a title starting at 150 gives a margin of 30.
			var overlapMargin = GetTitleOverlapMargin(titleViewCenterX);
			if ((overlapMargin > 0) && (_currentTitleMargin != overlapMargin))
			{
				AdjustTitleView(titleViewCenterX, overlapMargin);
			}
			else if (overlapMargin <= 0)
			{
				AdjustTitleView(titleViewCenterX, 0);
			}

			_currentTitleMargin = overlapMargin;
			AddGlobalLayoutListener();
		}

		void AdjustTitleView(int titleViewCenterX, int margin)
		{
			_titleView.RemoveFromParent();
			RemoveView(_titleView);

			int rightPadding = _padding * 2;
			// If the shifted title plus twice the padding would reach the right edge, the title is
			// narrowed and moved past the left section. For example, bar 400, x 150, margin 30,
			// title 210 and padding 8 give 406, which is at least 400. The width becomes 400 - 150
			// - 30 - 16 = 204 and X becomes 188.
			if ((margin + titleViewCenterX + _titleView.Width + rightPadding) >= Width)
			{
				int differenceWidth = Width - titleViewCenterX - margin - rightPadding ;
				_titleView.LayoutParameters.Width = differenceWidth;
				_titleView.SetX(margin + titleViewCenterX + _padding);
			}
			else
			{
				// Otherwise the title wraps its content and sits at the centred x.
				_titleView.LayoutParameters.Width = ViewGroup.LayoutParams.WrapContent;
				_titleView.SetX(titleViewCenterX);
			}

			this.AddView(_titleView);
		}

		int GetTitleOverlapMargin(int titleViewCenterX)
		{
			// The margin is computed only when there is exactly one left view, because LeftView is
			// null otherwise.
			if (LeftView == null)
				return 0;

			float layoutX = _leftLayout.GetX();
			int layoutWidth = _leftLayout.Width;
			// The result is the amount by which the left section's right edge passes the title's
			// centred left x. It is negative when they do not overlap.
			int overlapMargin = (int)(layoutX + layoutWidth - titleViewCenterX);
			return overlapMargin;
		}

		int GetMiddlePosition(View view)
		{
			// This is half the view's width, or 0 for null, in the view's own coordinates.
			if (view != null)
				return view.Width / 2;
			else
				return 0;
		}

		void SetViewLayoutParams(View view)
		{
			if (view.LayoutParameters == null)
				view.LayoutParameters = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.MatchParent);
			else
				view.LayoutParameters.Height = ViewGroup.LayoutParams.MatchParent;
		}

		bool IsTitleTextEllipsis()
		{
			if (_titleView.GetType() != typeof(TextView))
				return false;

			// This returns false until the title text has been laid out. It reports true when the
			// last line has ellipsised characters.
			var layout = _textView.Layout;
			if (layout == null)
				return false;

			var numberOfLines = layout.LineCount;
			if (numberOfLines < 0)
				return false;

			var numberOfEllipsisCharacters = layout.GetEllipsisCount(numberOfLines - 1);
			return (numberOfEllipsisCharacters > 0);
		}

		#endregion

		#region Adjusting Title

		void AddGlobalLayoutListener()
		{
			// This does nothing unless title adjusting is enabled, and it never subscribes a
			// second time.
			if ((_globalLayoutHasListener) || (!RequireTitleAdjusting))
				return;

            ViewTreeObserver.GlobalLayout += RefreshTitleView;
            _globalLayoutHasListener = true;

		}

		void RemoveGlobalLayoutListener()
		{
			// This only unsubscribes when the flag shows a subscription, so it is safe to call
			// repeatedly, for example both on detach and during refresh.
			if (!_globalLayoutHasListener)
				return;

            ViewTreeObserver.GlobalLayout -= RefreshTitleView;
            _globalLayoutHasListener = false;
		}
		#endregion
	}
}
