/*
 * Extends the platform button with named style presets, property change notifications for data
 * binding, click throttling and user action logging. Assigning SystemButtonType stores the value
 * and runs StyleSystemButton, which picks a background, text colour, image or fixed caption for
 * that preset. RefreshButtonStyle, the SystemButtonImagePosition and DrawableSize setters, and
 * OnLayout all rerun it with the stored type, so image positions are recomputed from the current
 * size and text. PerformClick logs the action under ViewName before raising the click handlers,
 * and goes through the throttler unless EnableClickThrottling is false. Each touch down is
 * reported to MainActivity with its local coordinates.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views;
using AndroidX.Core.Content;
using Java.Lang;
using Android.Widget;

namespace JalneTia
{
	public class Button
		: Android.Widget.Button
		, INotifyPropertyChanged, IBindings, IUnbind, IUserActionView
	{
		/// <summary>
		/// One throttler serves every PerformClick call on this instance, so it can compare
		/// consecutive clicks. Whether each click runs is decided inside EventThrottler.
		/// </summary>
		private EventThrottler _clickThrottler = new EventThrottler();
		private SystemButtonType _systemButtonType;
		private SystemButtonImagePosition _systemButtonImagePosition;
		/// <summary>
		/// Only StyleButtonWithPositionedImageAndCustomSize reads this optional image size; null
		/// falls back to the drawable's intrinsic size.
		/// </summary>
		private Rectangle? _drawableSize;

		#region Bindings
		public BindingCollection Bindings { get; private set; }
		public LegacyBindingCollection LegacyBindings { get; private set; }
		#endregion

		/// <summary>
		/// Set to false to disable the click throttling on this button
		/// Otherwise this property prevents consecutive clicks occuring on this button
		/// </summary>
		public bool EnableClickThrottling { get; set; }

		public SystemButtonType SystemButtonType
		{
			get
			{
				return _systemButtonType;
			}

			// The setter restyles first and then notifies, so a binding sees the new value after
			// the view has changed. Assigning the same value again still restyles and notifies.
			set
			{
				_systemButtonType = value;
				StyleSystemButton(value);
				RaisePropertyChanged();
			}
		}

		public SystemButtonImagePosition SystemButtonImagePosition
		{
			get
			{
				return _systemButtonImagePosition;
			}

			// Only the Option preset reads this value, but setting it restyles whatever preset is
			// current.
			set
			{
				_systemButtonImagePosition = value;
				RefreshButtonStyle();
				RaisePropertyChanged();
			}
		}

		public Rectangle? DrawableSize
		{
			get
			{
				return _drawableSize;
			}

			// Only the Option preset reads this: the rectangle's Width and Height become the image
			// size, and its X and Y are ignored.
			set
			{
				_drawableSize = value;
				RefreshButtonStyle();
				RaisePropertyChanged();
			}
		}

		#region INotifyPropertyChanged
		public event PropertyChangedEventHandler PropertyChanged;
		#endregion

		#region Constructors
		/// <summary>
		/// Passes null attributes and the same style argument as the SystemButtonType constructors
		/// below.
		/// </summary>
		public Button(Context context) : base(context, null, 16973846)
		{
			Initialize();
		}

		public Button(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Initialize();
		}

		/// <summary>
		/// Like every constructor, this one runs Initialize, so Bindings and LegacyBindings are
		/// never null after construction.
		/// </summary>
		protected Button(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
		{
			Initialize();
		}

		public Button(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
			Initialize();
		}

		public Button(Context context, SystemButtonType systemButtonType, Action click) : this(context, systemButtonType, null, click)
		{
		}

		/// <summary>
		/// Text is assigned before SystemButtonType, so presets with a fixed caption (Done, Next,
		/// Save, Cancel, Delete, OK) overwrite the given title, while the others keep it. The click
		/// handler is attached after styling, and a null action makes the click a no-op.
		/// </summary>
		public Button(Context context, SystemButtonType systemButtonType, string title, Action click) : base(context, null, 16973846)
		{
			Initialize();

			if (title != null)
			{
				Text = title;
			}

			SystemButtonType = systemButtonType;
			Click += (s, e) =>
			{
				click?.Invoke();
			};
		}
		#endregion

		#region Initialization

		/// <summary>
		/// Throttling is on by default, and text keeps its case and is centred in both directions.
		/// </summary>
		private void Initialize()
		{
			Bindings = new BindingCollection(this);
			LegacyBindings = new LegacyBindingCollection(this);
			EnableClickThrottling = true;

			SetAllCaps(false);
			Gravity = GravityFlags.Center;
		}

		public void Unbind()
		{
			OnUnbind();
		}

		/// <summary>
		/// An override should call the base method so that both binding collections are still
		/// disposed.
		/// </summary>
		protected virtual void OnUnbind()
		{
			Bindings.Dispose();
			LegacyBindings.Dispose();
		}
		#endregion

		/// <summary>
		/// The image-positioning styles read Width, Height and Text at call time, so they only
		/// reflect later changes after this reruns them.
		/// </summary>
		public void RefreshButtonStyle ()
		{
			StyleSystemButton (_systemButtonType);
		}

		#region System Button
		/// <summary>
		/// Each preset uses one of a few routines: text on a drawable background, an image on a
		/// transparent background, an image over the grey background, or the Option image beside
		/// the text. Done, Next, Save, Cancel, Delete and OK also set their caption from
		/// AppStrings. None leaves the current look untouched, and any value without a case throws
		/// ArgumentException.
		/// </summary>
		private void StyleSystemButton(SystemButtonType systemButtonType)
		{
			switch (systemButtonType)
			{
				case SystemButtonType.Default:
					StyleTextButton(Resource.Drawable.button_background_default, ColorHelper.Blueprint, null);
					break;

				case SystemButtonType.DefaultGrey:
					StyleTextButton(Resource.Drawable.button_background_grey, ColorHelper.TextColor, null);
					break;

				case SystemButtonType.Primary:
				case SystemButtonType.ModernPrimary:
					StyleTextButton(Resource.Drawable.button_background_primary, ColorHelper.White, null);
					break;

				case SystemButtonType.Success:
					StyleTextButton(Resource.Drawable.button_background_success, ColorHelper.White, null);
					break;

				case SystemButtonType.Danger:
					StyleTextButton(Resource.Drawable.button_background_danger, ColorHelper.White, null);
					break;

				case SystemButtonType.Done:
					StyleTextButton(Resource.Drawable.button_background_primary, ColorHelper.White, AppStrings.Done);
					break;

				case SystemButtonType.Next:
					StyleTextButton(Resource.Drawable.button_background_primary, ColorHelper.White, AppStrings.Next);
					break;

				case SystemButtonType.Save:
					StyleTextButton(Resource.Drawable.button_background_primary, ColorHelper.White, AppStrings.Save);
					break;

				case SystemButtonType.Cancel:
					StyleTextButton(Resource.Drawable.button_background_grey, ColorHelper.TextColor, AppStrings.Cancel);
					break;

				case SystemButtonType.Back:
					StyleTransparentButtonWithImage(Resource.Drawable.button_back);
					break;

				case SystemButtonType.Forward:
					StyleTransparentButtonWithImage(Resource.Drawable.button_forward);
					break;

				case SystemButtonType.Add:
					StyleTransparentButtonWithImage(Resource.Drawable.button_add);
					break;

				case SystemButtonType.Delete:
					StyleTextButton(Resource.Drawable.button_background_danger, ColorHelper.White, AppStrings.Delete);
					break;

                case SystemButtonType.Action:
                    StyleDefaultButtonWithImage(Resource.Drawable.button_action);
                    break;

                case SystemButtonType.Refresh:
                    StyleDefaultButtonWithImage(Resource.Drawable.button_refresh);
                    break;

                case SystemButtonType.Search:
                    StyleDefaultButtonWithImage(Resource.Drawable.button_search);
                    break;

                case SystemButtonType.List:
                    StyleDefaultButtonWithImage(Resource.Drawable.button_list);
                    break;

                case SystemButtonType.Attachment:
                    StyleDefaultButtonWithImage(Resource.Drawable.button_attachment);
                    break;

                case SystemButtonType.Filter:
                    StyleTransparentButtonWithImage(Resource.Drawable.button_filter);
                    break;

                case SystemButtonType.AddCircleBlue:
                    StyleTransparentButtonWithImage(Resource.Drawable.button_add_circle_blue);
                    break;

                case SystemButtonType.OK:
                    StyleTextButton(Resource.Drawable.button_background_primary, ColorHelper.White, AppStrings.OK);
                    break;

                case SystemButtonType.AddItem:
                    StyleTextButton(Resource.Drawable.button_background_default, ColorHelper.Blueprint, null);
                    break;

                case SystemButtonType.DarkBackButton:
                    StyleTransparentButtonWithBitmapDrawable(ImageSourceHelper.DarkBackButton.ToBitmapDrawable(Context));
                    break;

                case SystemButtonType.Option:
                    StyleButtonWithPositionedImageAndCustomSize(Resource.Drawable.button_background_success, Resource.Drawable.button_option, ColorHelper.White);
                    break;

                case SystemButtonType.Preview:
                    StyleDefaultButtonWithImage(Resource.Drawable.button_preview);
                    break;

                case SystemButtonType.CircleArrowLeft:
                    StyleTransparentButtonWithImage(Resource.Drawable.circle_arrow_left);
                    break;

                case SystemButtonType.CircleArrowRight:
                    StyleTransparentButtonWithImage(Resource.Drawable.circle_arrow_right);
                    break;

                case SystemButtonType.None:
                    break;

				default:
					throw new ArgumentException(nameof(systemButtonType));
			}
		}

        /// <summary>
        /// In this flat-colour variant the background becomes a solid colour and the text uses one
        /// colour in every state. The drawable overload, by contrast, greys the text when disabled.
        /// </summary>
        public void StyleTextButton(Android.Graphics.Color backgroundColor, Android.Graphics.Color textColor, string text)
		{
			SetBackgroundColor(backgroundColor);
			SetTextColor(textColor);
			SetMinWidth(Resources.GetDimensionPixelSize(Resource.Dimension.button_min_width));

			if (text != null)
			{
				Text = text;
			}
		}

		public void StyleTextButton(int backgroundDrawableId, Android.Graphics.Color textColor, string text)
		{
			Background = ContextCompat.GetDrawable(Context, backgroundDrawableId);
			SetMinWidth(Resources.GetDimensionPixelSize(Resource.Dimension.button_min_width));

			// Specs are matched in order. An enabled button gets textColor, and the negated
			// attribute matches any state without enabled, which gets Concrete.
			var states = new ColorStateList(new int[][]
			{
				new int[] { global::Android.Resource.Attribute.StateEnabled },
				new int[] { -global::Android.Resource.Attribute.StateEnabled },
			},
			new int[]
			{
				textColor.ToArgb(),
				ColorHelper.Concrete.ToArgb(),
			});

			SetTextColor(states);

			if (text != null)
			{
				Text = text;
			}
		}

		/// <summary>
		/// Places the image just before where centred text would start. For example, with Width
		/// 300, text measuring 100 and an image 24 wide, the start is 150 - 50 - 24 - 5 = 71, so
		/// the bounds run from 71 to 95. Width is 0 before the first layout, which gives a negative
		/// start. SetCompoundDrawablesRelative keeps the bounds set here, unlike the
		/// WithIntrinsicBounds variant.
		/// </summary>
		public void StyleTextButtonWithImage(int backgroundDrawableId, int imageDrawableId, Android.Graphics.Color textColor)
		{
			Drawable drawable = ContextCompat.GetDrawable(Context, imageDrawableId);
			Background = ContextCompat.GetDrawable(Context, backgroundDrawableId);
			SetMinWidth(Resources.GetDimensionPixelSize(Resource.Dimension.button_min_width));

			var textWidth = Paint.MeasureText(Text);
			var imageWidth = drawable.IntrinsicWidth;

			var startPosition = Width / 2f - textWidth / 2f - imageWidth - 5f;
			drawable.SetBounds((int)startPosition, 0, (int)(startPosition + imageWidth), drawable.IntrinsicHeight);
			SetCompoundDrawablesRelative(drawable, null, null, null);
			SetTextColor(textColor);
		}

        /// <summary>
        /// Used only by the Option preset. It sizes the image from DrawableSize or the intrinsic
        /// size, positions it from the current Width, Height and text, and puts it in the start or
        /// end compound slot according to SystemButtonImagePosition.
        /// </summary>
        public void StyleButtonWithPositionedImageAndCustomSize(int backgroundDrawableId, int imageDrawableId, Android.Graphics.Color textColor)
        {
            Drawable drawable = ContextCompat.GetDrawable(Context, imageDrawableId);
            Background = ContextCompat.GetDrawable(Context, backgroundDrawableId);
            SetMinWidth(Resources.GetDimensionPixelSize(Resource.Dimension.button_min_width));

            var textWidth = Paint.MeasureText(Text);
            var imageWidth = _drawableSize?.Width ?? drawable.IntrinsicWidth;
            var imageHeight = _drawableSize?.Height ?? drawable.IntrinsicHeight;

            var textViewWidth = Width;

            // Right places the image 10 past the view width. Any other position puts it so it ends
            // 5 before the text: with Width 200, text measuring 80 and a 24-wide image, start =
            // 200 - 80 - 24 - 5 = 91.
            var startPosition = _systemButtonImagePosition == SystemButtonImagePosition.Right 
                ? textViewWidth + 10
                : textViewWidth - textWidth - imageWidth - 5f;

            // Centres the image vertically when the view is taller than it: Height 48 and image
            // height 24 give (48 - 24) / 2 = 12. A view no taller than the image puts it at 0.
            // Both operands are integers, so odd differences round down.
            var topPosition = Height <= imageHeight ? 0 : (Height - imageHeight) / 2;
            drawable.SetBounds((int)startPosition, (int)topPosition, (int)(startPosition + imageWidth), (int)(topPosition + imageHeight));

            // Right uses the end slot and everything else the start slot; in right-to-left layouts
            // these slots swap sides.
            if (_systemButtonImagePosition == SystemButtonImagePosition.Right)
            {
                SetCompoundDrawablesRelative(null, null, drawable, null);
            }
            else
            {
                SetCompoundDrawablesRelative(drawable, null, null, null);
            }

            // Fixed 30-pixel horizontal padding replaces whatever the style set, while the
            // vertical padding is kept.
            SetPadding(30, PaddingTop, 30, PaddingBottom);
            SetTextColor(textColor);
        }

		/// <summary>
		/// Uses the older resource lookups and adds a 2-pixel shadow offset by 1 up and left. The
		/// text colour is a single colour, not a state list.
		/// </summary>
		[Obsolete("Use StyleTextButton(color, color, text) or StyleTextButton(int, color, text) instead")]
		public void StyleTextButton(int backgroundDrawableResId, int textColorResId, int textShadowColorResId, string text)
		{
			SetBackgroundDrawable(Resources.GetDrawable(backgroundDrawableResId));
			SetTextColor(Resources.GetColor(textColorResId));
			SetShadowLayer(2f, -1f, -1f, Resources.GetColor(textShadowColorResId));
			SetMinWidth(Resources.GetDimensionPixelSize(Resource.Dimension.button_min_width));

			if (text != null)
			{
				Text = text;
			}
		}

		[Obsolete("Use StyleTextButton(color, color, text) instead")]
		public void StyleTextButton(int backgroundDrawableResId, int textColorResId, string text)
		{
			// Same as the overload above but without the shadow.
			SetBackgroundDrawable(Resources.GetDrawable(backgroundDrawableResId));
			SetTextColor(Resources.GetColor(textColorResId));
			SetMinWidth(Resources.GetDimensionPixelSize(Resource.Dimension.button_min_width));

			if (text != null)
			{
				Text = text;
			}
		}

		/// <summary>
		/// Stacks the image, centred, over the given background through SetDrawables.
		/// </summary>
		public void StyleButtonWithImage(int backgroundDrawableResId, int imageResId)
		{
			SetDrawables(ContextCompat.GetDrawable(Context, backgroundDrawableResId), (BitmapDrawable)ContextCompat.GetDrawable(Context, imageResId));
			SetMinWidth(Resources.GetDimensionPixelSize(Resource.Dimension.button_min_width));
		}

		/// <summary>
		/// The image becomes a layer of the background rather than a compound drawable, so it is
		/// centred in the whole button and any text draws over it. The resource must resolve to a
		/// BitmapDrawable, or the cast throws.
		/// </summary>
		public void StyleTransparentButtonWithImage(int imageResId)
		{
			SetBackgroundColor(Android.Graphics.Color.Transparent);
			SetDrawables(null, (BitmapDrawable)ContextCompat.GetDrawable(Context, imageResId));
			SetMinWidth(Resources.GetDimensionPixelSize(Resource.Dimension.button_min_width));
		}

		public void StyleDefaultButtonWithImage(int imageResId)
		{
			// Same as StyleButtonWithImage with the grey background drawable fixed.
			SetDrawables(ContextCompat.GetDrawable(Context, Resource.Drawable.button_background_grey), (BitmapDrawable)ContextCompat.GetDrawable(Context, imageResId));
			SetMinWidth(Resources.GetDimensionPixelSize(Resource.Dimension.button_min_width));
		}

		/// <summary>
		/// For images built in code rather than looked up by resource id, such as the
		/// DarkBackButton preset.
		/// </summary>
		public void StyleTransparentButtonWithBitmapDrawable(BitmapDrawable bitmapDrawable)
		{
			SetBackgroundColor(Android.Graphics.Color.Transparent);
			SetDrawables(null, bitmapDrawable);
			SetMinWidth(Resources.GetDimensionPixelSize(Resource.Dimension.button_min_width));
		}
		#endregion

		/// <summary>
		/// Builds a LayerDrawable with the background first and the image on top, skipping nulls.
		/// Centre gravity draws the bitmap at its own size instead of stretching it over the
		/// button. The result replaces the whole background, so an earlier background or colour is
		/// lost.
		/// </summary>
		private void SetDrawables(Drawable background, BitmapDrawable image)
		{
			var drawables = new List<Drawable>();

			if (background != null)
			{
				drawables.Add(background);
			}

			if (image != null)
			{
				image.Gravity = GravityFlags.Center;
				drawables.Add(image);
			}

			var layerDrawable = new LayerDrawable(drawables.ToArray());
			Background = layerDrawable;
		}

		#region Overrides
		/// <summary>
		/// Raises a Text change on every edit, so bindings also follow text set by code, including
		/// the fixed preset captions.
		/// </summary>
		protected override void OnTextChanged(ICharSequence text, int start, int before, int after)
		{
			base.OnTextChanged(text, start, before, after);
			RaisePropertyChanged(nameof(Text));
		}

		/// <summary>
		/// Also called when an ancestor's visibility changes, since changedView may be a parent;
		/// the reported property is always Visibility.
		/// </summary>
		protected override void OnVisibilityChanged(View changedView, ViewStates visibility)
		{
			base.OnVisibilityChanged(changedView, visibility);
			RaisePropertyChanged(nameof(Visibility));
		}

		/// <summary>
		/// The action is logged before the base call, so the log entry comes before the click
		/// handlers run. True is returned whether or not the throttler let the click run.
		/// </summary>
		public override bool PerformClick()
		{
			if (EnableClickThrottling)
			{
				_clickThrottler.TryToExecuteEvent(() =>
				{
					LogAction();
					// ReSharper disable once BaseMethodCallWithDefaultParameter
					base.PerformClick();
				});
			}
			else
			{
				LogAction();
				// ReSharper disable once BaseMethodCallWithDefaultParameter
				base.PerformClick();
			}

			return true;
		}

		/// <summary>
		/// Only the down event is recorded, with coordinates relative to this button. The event is
		/// then handled normally, so recording never consumes a touch.
		/// </summary>
		public override bool OnTouchEvent(MotionEvent e)
		{
			if (e.Action == MotionEventActions.Down)
			{
				MainActivity.RegisterTouchInfo(new TouchInfo(this, new System.Drawing.PointF(e.GetX(), e.GetY())));
			}

			return base.OnTouchEvent(e);
		}
		#endregion

		#region INotifyPropertyChanged implementation
		/// <summary>
		/// The delegate is copied to a local first, so a handler removed between the null check and
		/// the call cannot cause a null dereference. CallerMemberName fills in the calling
		/// property's name, as the setters above rely on.
		/// </summary>
		protected void RaisePropertyChanged([CallerMemberName] string propertyName = "")
		{
			var propertyChanged = PropertyChanged;
			if (propertyChanged != null)
			{
				propertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		#endregion

		/// <summary>
		/// Only the AddItem preset is rerun when the layout changes. Other presets, including
		/// Option, keep the image positions computed at their last styling until RefreshButtonStyle
		/// or a setter reruns it.
		/// </summary>
		protected override void OnLayout (bool changed, int left, int top, int right, int bottom)
		{
			base.OnLayout (changed, left, top, right, bottom);

			if (changed) 
			{ 
				if (SystemButtonType == SystemButtonType.AddItem) {
					StyleSystemButton (_systemButtonType);
				}
			}
		}

		/// <summary>
		/// Names the button in the user action log as its text plus the runtime type name; for
		/// example, text Send gives Send_Button. With no text it uses the preset name instead, such
		/// as Back_Button. Subclasses report their own type name.
		/// </summary>
		public string ViewName
		{
            get
            {
                if (!string.IsNullOrEmpty(Text))
                    return Text + "_" + GetType().Name;

                return $"{_systemButtonType}_{GetType().Name}";
            }
		}

		/// <summary>
		/// Pairs ViewName with the screen name of the view model on top of the stack, passing null
		/// when the peek returns null.
		/// </summary>
		public void LogAction()
		{
			UserActionLog.Instance.LogAction(UserAction.Create(AppContext.Current.ViewModelStack.PeekFromViewModelStack()?.ScreenName, ViewName));
		}
	}
}
