/*
 * Tracks the coach marks drawn over Android views and keeps them in step with layout. Each
 * AddOrBringForward method looks a mark up by tag name in CoachMarks. A missing mark is built
 * through ECFactory, tagged, added to the parent ViewGroup, raised to the front and recorded. An
 * existing mark goes to RefreshOrCreateCoachMark, which, if the parent or target frame changed,
 * removes it on the main thread and reruns the same AddOrBringForward call to rebuild it. The
 * SetupCoachMark methods pick the kind of mark from a UserCoachMark or remove it when it should
 * not show, and turning UpdatesEnabled off stops both setup and refresh.
 */
namespace EasyCoachMark.Toolbox
{
	using System;
	using System.Linq;
	using System.Collections.Generic;
	using System.Drawing;
	using Android.App;
	using Android.Views;
	using SkiaSharp;
	using JalneTia;

	public class AndroidECViewManager
	{
		/// <summary>
		/// The AddOrBringForward methods add a mark only when FindCoachMark finds none for its tag,
		/// and lookups return the first match.
		/// </summary>
		public List<ECCoachMark> CoachMarks { get; private set; } = new List<ECCoachMark>();

		private Activity _context;

		private SKColor _pastelGreen;
		private SKColor _transparent;

		public bool UpdatesEnabled { get; set; } = true;

		public AndroidECViewManager(Activity context)
		{
			_context = context;
			SetColors();
		}

		private void SetColors()
		{
			// The Forms pastel green is carried over through its ARGB hex string into the SKColor
			// used for arrows and highlights.
			_pastelGreen = SKColor.Parse(StyleHelper.PastelGreen.ToArgbHex());
			_transparent = SKColors.Transparent;
		}

		#region Manage/update coachmarks for a view

		public virtual void AddOrBringForwardTooltipInViewGroup(UserCoachMarkNames tagName, string text, ViewGroup parent, RectangleF entityToAttachTo, Action<ECCoachMark> tappedAction)
		{
			var coachMark = FindCoachMark(tagName);
			if (coachMark == null)
			{
				coachMark = AddToolTipInViewGroup(tagName, text, parent, entityToAttachTo);
				// The tap handler is attached only when the mark is created, so a later call with
				// a different tappedAction has no effect until the mark is rebuilt.
				coachMark.Tapped += (sender, e) =>
				{
					tappedAction?.Invoke(coachMark);
				};
			}
			else
			{
				// The callback re-enters this method after the old mark is removed, so
				// FindCoachMark then misses and a fresh mark is built from the current frames.
				RefreshOrCreateCoachMark(coachMark, parent, entityToAttachTo,
					() =>
					{
						AddOrBringForwardTooltipInViewGroup(tagName, text, parent, entityToAttachTo, tappedAction);
					});
			}
		}

		public virtual ECCoachMark AddToolTipInViewGroup(UserCoachMarkNames tagName, string text, ViewGroup parent, RectangleF entityToAttachTo)
		{
			// ContextFrame is the parent's X and Y within its own parent plus its size;
			// RefreshOrCreateCoachMark builds the same rectangle to detect changes.
			var context = new ECContext
			{
				EntityToAttachFrame = entityToAttachTo,
				ContextFrame = new RectangleF(parent.GetX(), parent.GetY(), parent.Width, parent.Height),
				Text = text
			};

			var coachMark = ECFactory.GetTooltip(ToolTipPosition.Above, context);
			TagAndAddCoachMark(coachMark, parent, tagName);

			return coachMark;
		}

		public virtual void AddOrBringForwardTooltipInViewGroup(UserCoachMarkNames tagName, string text, ViewGroup parent, View view, Action<ECCoachMark> tappedAction)
		{
			var coachMark = FindCoachMark(tagName);
			if (coachMark == null)
			{
				coachMark = AddToolTipInViewGroup(tagName, text, parent, view);
				coachMark.Tapped += (sender, e) =>
				{
					tappedAction?.Invoke(coachMark);
				};
			}
			else
			{
				RefreshOrCreateCoachMark(coachMark, parent, view,
					() =>
					{
						AddOrBringForwardTooltipInViewGroup(tagName, text, parent, view, tappedAction);
					});
			}
		}

		public virtual ECCoachMark AddToolTipInViewGroup(UserCoachMarkNames tagName, string text, ViewGroup parent, View view)
		{
			// The target's top-left is taken in the parent's coordinates, e.g. a 100 by 40 view at
			// 16,200 inside the parent gives the frame 16,200,100,40.
			var pos = PositioningToolbox.GetAbsolutePositions(view, parent);
			var entityToAttachTo = new RectangleF(pos, new SizeF(view.Width, view.Height));

			var context = new ECContext
			{
				EntityToAttachFrame = entityToAttachTo,
				ContextFrame = new RectangleF(parent.GetX(), parent.GetY(), parent.Width, parent.Height),
				Text = text
			};

			var coachMark = ECFactory.GetTooltip(ToolTipPosition.Above, context);
			TagAndAddCoachMark(coachMark, parent, tagName);

			return coachMark;
		}

		public virtual void AddOrBringForwardArrowInViewGroup(UserCoachMarkNames tagName, View view, ViewGroup parent, Action<ECCoachMark> tappedAction, PointF offset, bool flipped = false)
		{
			var coachMark = FindCoachMark(tagName);
			if (coachMark == null)
			{
				coachMark = AddArrowInViewGroup(tagName, view, parent, offset, flipped);
				coachMark.Tapped += (sender, e) =>
				{
					tappedAction?.Invoke(coachMark);
				};
			}
			else
			{
				RefreshOrCreateCoachMark(coachMark, parent, view,
					() =>
					{
						AddOrBringForwardArrowInViewGroup(tagName, view, parent, tappedAction, offset, flipped);
					});
			}
		}

		public virtual ECCoachMark AddArrowInViewGroup(UserCoachMarkNames tagName, View view, ViewGroup parent, PointF offset, bool flipped)
		{
			var pos = PositioningToolbox.GetAbsolutePositions(view, parent);
			var entityToAttachTo = new RectangleF(pos, new SizeF(view.Width, view.Height));

			var coachMark = ECFactory.GetArrow(new ECContext
			{
				EntityToAttachFrame = entityToAttachTo,
				ContextFrame = new RectangleF(parent.GetX(), parent.GetY(), parent.Width, parent.Height),
				Offset = offset
			}, _pastelGreen, flipped);
			TagAndAddCoachMark(coachMark, parent, tagName);

			return coachMark;
		}

		public virtual void AddOrBringForwardArrowInViewGroup(UserCoachMarkNames tagName, ViewGroup parent, RectangleF entityToAttachTo, Action<ECCoachMark> tappedAction, PointF offset, bool flipped = false)
		{
			var coachMark = FindCoachMark(tagName);
			if (coachMark == null)
			{
				coachMark = AddArrowInViewGroup(tagName, parent, entityToAttachTo, offset, flipped);
				coachMark.Tapped += (sender, e) =>
				{
					tappedAction?.Invoke(coachMark);
				};
			}
			else
			{
				RefreshOrCreateCoachMark(coachMark, parent, entityToAttachTo,
					() =>
					{
						AddOrBringForwardArrowInViewGroup(tagName, parent, entityToAttachTo, tappedAction, offset, flipped);
					});
			}
		}

		public virtual ECCoachMark AddArrowInViewGroup(UserCoachMarkNames tagName, ViewGroup parent, RectangleF entityToAttachTo, PointF offset, bool flipped)
		{
			var coachMark = ECFactory.GetArrow(new ECContext
			{
				EntityToAttachFrame = entityToAttachTo,
				ContextFrame = new RectangleF(parent.GetX(), parent.GetY(), parent.Width, parent.Height),
				Offset = offset
			}, _pastelGreen, flipped);
			TagAndAddCoachMark(coachMark, parent, tagName);

			return coachMark;
		}

		public virtual void AddOrBringForwardHighlightInViewGroup(UserCoachMarkNames tagName, View view, ViewGroup parent, Action<ECCoachMark> tappedAction)
		{
			var coachMark = FindCoachMark(tagName);
			if (coachMark == null)
			{
				coachMark = AddHighlightInViewGroup(tagName, view, parent);
				if (coachMark == null)
				{
					return;
				}
				coachMark.Tapped += (sender, e) =>
				{
					tappedAction?.Invoke(coachMark);
				};
			}
			else
			{
				RefreshOrCreateCoachMark(coachMark, parent, view,
					() =>
					{
						AddOrBringForwardHighlightInViewGroup(tagName, view, parent, tappedAction);
					});
			}
		}

		public virtual ECCoachMark AddHighlightInViewGroup(UserCoachMarkNames tagName, View view, ViewGroup parent)
		{
			// Only TextViews can be highlighted; any other view yields null, and the
			// AddOrBringForward caller then adds nothing.
			if (!(view is TextView textView))
			{
				return null;
			}
			var pos = PositioningToolbox.GetAbsolutePositions(textView, parent);
			var entityToAttachTo = new RectangleF(pos, new SizeF(textView.Width, textView.Height));

			// The highlight redraws the TextView's own text at its TextSize, which Android reports
			// in pixels, in the sans-serif family.
			var coachMark = ECFactory.GetHighlight(new ECContext
			{
				EntityToAttachFrame = entityToAttachTo,
				ContextFrame = new RectangleF(parent.GetX(), parent.GetY(), parent.Width, parent.Height),
				Text = textView.Text
			}, _pastelGreen, _transparent, textView.TextSize, SKTypeface.FromFamilyName("sans-serif"));
			TagAndAddCoachMark(coachMark, parent, tagName);

			return coachMark;
		}

		public virtual void AddOrBringForwardSnacktipInViewGroup(UserCoachMark userCoachMark, ViewGroup parent, View view, Action<ECCoachMark> tappedAction, PointF offset)
		{
			// Snacktips are keyed by the model's FieldName and carry its title, text and
			// DissapearAfter value as HideAfter.
			var coachMark = FindCoachMark(userCoachMark.FieldName);
			if (coachMark == null)
			{
				coachMark = AddSnacktipInViewGroup(userCoachMark, parent, view, offset);
				coachMark.Tapped += (sender, e) =>
				{
					tappedAction?.Invoke(coachMark);
				};
			}
			else
			{
				RefreshOrCreateCoachMark(coachMark, parent, view,
					() =>
					{
						AddOrBringForwardSnacktipInViewGroup(userCoachMark, parent, view, tappedAction, offset);
					});
			}
		}

		public virtual ECCoachMark AddSnacktipInViewGroup(UserCoachMark userCoachMark, ViewGroup parent, View view, PointF offset)
		{
			var pos = PositioningToolbox.GetAbsolutePositions(view, parent);
			var entityToAttachTo = new RectangleF(pos, new SizeF(view.Width, view.Height));

			var coachMark = ECFactory.GetSnacktip(new ECContext
			{
				EntityToAttachFrame = entityToAttachTo,
				ContextFrame = new RectangleF(parent.GetX(), parent.GetY(), parent.Width, parent.Height),
				Text = userCoachMark.Text,
				Title = userCoachMark.Title,
				HideAfter = userCoachMark.DissapearAfter,
				Offset = offset
			});
			TagAndAddCoachMark(coachMark, parent, userCoachMark.FieldName);

			return coachMark;
		}

		#endregion

		#region Manage/update coachmarks for usercoachmark model

		public void SetupCoachMarkForView(UserCoachMark userCoachMark, ViewGroup parent, View viewToAttachTo, Action<ECCoachMark> tappedAction = null)
		{
			SetupCoachMarkForView(userCoachMark, parent, viewToAttachTo, PointF.Empty, tappedAction);
		}

		public void SetupCoachMarkForView(UserCoachMark userCoachMark, ViewGroup parent, View viewToAttachTo, PointF offset, Action<ECCoachMark> tappedAction = null)
		{
			// Any null argument, or updates being disabled, leaves the tracked marks unchanged.
			if (parent == null || viewToAttachTo == null || userCoachMark == null || !UpdatesEnabled)
			{
				return;
			}

			if (userCoachMark != null)
			{
				// A mark that should not be visible is removed, so repeated setup calls both show
				// and retract marks.
				if (userCoachMark.ShouldBeVisible())
				{
					switch (userCoachMark.CoachMarkType)
					{
						case CoachMarkType.Tooltip:
							// Only tooltips wrap the caller's action: after it runs,
							// CoachMarkTapped hides the canvas; the other kinds pass tappedAction
							// straight through.
							AddOrBringForwardTooltipInViewGroup(userCoachMark.FieldName, userCoachMark.Text, parent, viewToAttachTo,
								(ECCoachMark coachmark) =>
								{
									tappedAction?.Invoke(coachmark);
									CoachMarkTapped(coachmark, userCoachMark);
								});
							break;
						// LeftPointingArrow draws the arrow unflipped and RightPointingArrow draws it flipped.
						case CoachMarkType.LeftPointingArrow:
							AddOrBringForwardArrowInViewGroup(userCoachMark.FieldName, viewToAttachTo, parent, tappedAction, offset);
							break;
						case CoachMarkType.RightPointingArrow:
							AddOrBringForwardArrowInViewGroup(userCoachMark.FieldName, viewToAttachTo, parent, tappedAction, offset, true);
							break;
						case CoachMarkType.Hightlight:
							AddOrBringForwardHighlightInViewGroup(userCoachMark.FieldName, viewToAttachTo, parent, tappedAction);
							break;
						case CoachMarkType.Snacktip:
							AddOrBringForwardSnacktipInViewGroup(userCoachMark, parent, viewToAttachTo, tappedAction, offset);
							break;
					}
				}
				else
				{
					CleanCoachMark(userCoachMark.FieldName);
				}
			}
		}

		public void SetupCoachMarkForFrame(UserCoachMark userCoachMark, ViewGroup parent, RectangleF frameToAttachTo, PointF offset)
		{
			if (parent == null || userCoachMark == null || !UpdatesEnabled)
			{
				return;
			}

			if (userCoachMark != null)
			{
				if (userCoachMark.ShouldBeVisible())
				{
					switch (userCoachMark.CoachMarkType)
					{
						// Frame-based setup has no tap action for arrows; the Hightlight type is
						// drawn as a flipped arrow, and RightPointingArrow, Snacktip and any other
						// type add nothing.
						case CoachMarkType.Tooltip:
							AddOrBringForwardTooltipInViewGroup(userCoachMark.FieldName, userCoachMark.Text, parent, frameToAttachTo, (coachMark) => { CoachMarkTapped(coachMark, userCoachMark); });
							break;
						case CoachMarkType.LeftPointingArrow:
							AddOrBringForwardArrowInViewGroup(userCoachMark.FieldName, parent, frameToAttachTo, null, offset);
							break;
						case CoachMarkType.Hightlight:
							AddOrBringForwardArrowInViewGroup(userCoachMark.FieldName, parent, frameToAttachTo, null, offset, true);
							break;
						default:
							break;
					}
				}
				else
				{
					CleanCoachMark(userCoachMark.FieldName);
				}
			}
		}

		public void SetupCoachMarkForPlusButton(UserCoachMark userCoachMark, ViewGroup parent, TableViewSection section)
		{
			if (section == null)
			{
				return;
			}
			// If the header has no AddButton, tbb is null and SetupCoachMarkForView returns
			// without adding a mark.
			var tbb = section.HeaderView.FindViewById<ToolBarButton>(Resource.Id.AddButton);

			SetupCoachMarkForView(userCoachMark, parent, tbb);
		}

		private void CoachMarkTapped(ECCoachMark coachMarkView, UserCoachMark userCoachMark)
		{
			// Hiding only makes the canvas Invisible; the mark stays in CoachMarks and in the
			// parent, so FindCoachMark still finds it.
			var nativeView = coachMarkView.CoachMarkView as AndroidECCanvas;
			nativeView.NativeCanvasView.Visibility = ViewStates.Invisible;
		}

		#endregion

		#region Refresh/create coachmarks

		public virtual void RefreshOrCreateCoachMark(ECCoachMark coachMark, ViewGroup parent, View view, Action creationMethod)
		{
			// Disabled is set at the end of the canvas Hide fade, so a faded-out mark is left as
			// it is instead of being rebuilt.
			if (!UpdatesEnabled || coachMark.Disabled)
			{
				return;
			}
			// Both frames are built the same way as in the Add methods, so an unchanged layout
			// compares equal and nothing happens.
			var absoluteContextFrame = new RectangleF((float)parent.GetX(), (float)parent.GetY(), parent.Width, parent.Height);

			var pos = PositioningToolbox.GetAbsolutePositions(view, parent);
			var absoluteEntityFrame = new RectangleF(pos, new SizeF(view.Width, view.Height));
			// Any change of position or size counts, not only shrinking, e.g. a target moving from
			// 16,200 to 16,240 triggers a rebuild.
			var entityDidShrink = !coachMark.EntityToAttachToFrame.Equals(absoluteEntityFrame);

			if (!(coachMark.ContextFrame.Equals(absoluteContextFrame)) || entityDidShrink) // Remove and recreate the annotation
			{
				// The removal and rebuild are posted to the main thread, so they run after the
				// current call, and the creation callback then finds no mark and adds a new one.
				ServiceManager.ThreadingService.BeginInvokeOnMainThread(() =>
				{
					CleanCoachMark(coachMark.TagName);
					creationMethod?.Invoke();
				});
			}
		}

		public virtual void RefreshOrCreateCoachMark(ECCoachMark coachMark, ViewGroup parent, RectangleF entityToAttachTo, Action creationMethod)
		{
			if (!UpdatesEnabled || coachMark.Disabled)
			{
				return;
			}
			var absoluteContextFrame = new RectangleF((float)parent.GetX(), (float)parent.GetY(), parent.Width, parent.Height);

			// With a caller-given frame there is no position lookup; the stored frame is compared
			// directly.
			var entityDidShrink = !coachMark.EntityToAttachToFrame.Equals(entityToAttachTo);

			if (!(coachMark.ContextFrame.Equals(absoluteContextFrame)) || entityDidShrink) // Remove and recreate the annotation
			{
				ServiceManager.ThreadingService.BeginInvokeOnMainThread(() =>
				{
					CleanCoachMark(coachMark.TagName);
					creationMethod?.Invoke();
				});
			}
		}

		public virtual void TagAndAddCoachMark(ECCoachMark coachMark, ViewGroup parent, UserCoachMarkNames tagName)
		{
			coachMark.TagName = tagName;
			// CoachMarkView must be an AndroidECCanvas, and any other type fails here; the canvas
			// is added to the parent before it is raised, and the mark is recorded last, so a
			// failing AddView leaves it untracked.
			var nativeView = (coachMark.CoachMarkView as AndroidECCanvas).NativeCanvasView;
			parent.AddView(nativeView);
			BringForwardCoachMarkInViewGroup(coachMark, parent);
			CoachMarks.Add(coachMark);
		}

		public virtual void BringForwardCoachMarkInViewGroup(ECCoachMark coachMark, ViewGroup parent)
		{
			var nativeView = (coachMark.CoachMarkView as AndroidECCanvas).NativeCanvasView;
			// Picks the child with the greatest Z, where a tie keeps the later child, and calls
			// BringToFront only when that child is not this canvas; Aggregate throws on a parent
			// with no children.
			var highest = parent.GetChildViews().Aggregate((v1, v2) =>
			{
				return v1.GetZ() > v2.GetZ() ? v1 : v2;
			});
			if (nativeView != highest)
			{
				nativeView.BringToFront();
			}
		}
		#endregion

		protected virtual ECCoachMark FindCoachMark(UserCoachMarkNames tagName)
		{
			// Returns null when no tracked mark has the tag.
			return CoachMarks.FirstOrDefault(cm => cm.TagName == tagName);
		}
		#region Cleanup

		public virtual void CleanCoachMarks()
		{
			if (CoachMarks == null)
			{
				return;
			}
			// Each tracked mark is disposed first, and the list is emptied only after the loop,
			// because removing items during foreach would throw.
			foreach (var coachMark in CoachMarks)
			{
				coachMark.Dispose();
			}
			CoachMarks.Clear();
		}

		public virtual void CleanCoachMark(UserCoachMarkNames tagName)
		{
			var cm = FindCoachMark(tagName);
			if (cm == null)
			{
				return;
			}

			// An unknown tag is ignored; a found mark is disposed before it leaves the list.
			cm.Dispose();
			CoachMarks.Remove(cm);
		}
		#endregion
	}
}
