/*
 * Base content page that ties a view model to its page and shows validation errors on the page's
 * own controls. Once the page gets a parent, it makes the view model the validation source by
 * default and marks required controls. When it appears, it subscribes to ErrorsChanged; each
 * change writes error text into the matching fields, found by reflection on member names, and then
 * scrolls to and focuses the topmost field in error. Dispose unsubscribes, disposes the view model
 * and unlocks orientation on phones. The generic subclass types the view model and refines the
 * tablet status bar rule.
 */
namespace JalneTia
{
	using System;
	using System.ComponentModel;
	using System.ComponentModel.DataAnnotations;
	using System.Linq;
	using Microsoft.Maui.Controls;
	using Microsoft.Maui.Graphics;
	using System.Reflection;

	public class MonoFormsView : ContentPage, IView, IDisposable, IBind, IUnbind
	{
		public ViewModel ViewModel { get; protected set; }
		public ValidationObject ObjectToValidate { get; set; }

		public bool IsDisposed { get; private set; }
		public StatusBarType StatusBarType { get; set; }
		public Color StatusBarColor { get; set; }
		public event EventHandler<EventArgs> OnErrorsDisplayed;
		public TransitionAnimation PopFromWorkspaceTransitionAnimation { get; set; }
		public virtual bool ShouldResizeOnKeyboardVisibilityChanged => true;
		/// <summary>
		/// When true, disposing the view on a phone unlocks the device orientation.
		/// </summary>
		protected virtual bool ShouldLockOrientationOnDefault => true;

		public MonoFormsView(ViewModel viewModel)
		{
			ViewModel = viewModel;
			IsDisposed = false;

			PopFromWorkspaceTransitionAnimation = TransitionAnimation.Slide;

			Microsoft.Maui.Controls.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(this, true);

			// Displayed errors lead to scrolling to the topmost invalid field; Dispose removes
			// this handler.
			OnErrorsDisplayed += ScrollToError;

			// This line changes orientation state immediately before previous view dispose
			NavigationPage.SetHasNavigationBar(this, false);
		}

		public void Dispose()
		{
			// Repeated calls return here, so the view model is disposed at most once.
			if (IsDisposed) return;

			// unbind from validation
			if (ObjectToValidate != null)
				ObjectToValidate.ErrorsChanged -= HandleError;

			OnErrorsDisplayed -= ScrollToError;

			// Subclass cleanup runs before the view model is disposed, so overrides can still use
			// it.
			OnDispose();

			ViewModel?.Dispose();

			IsDisposed = true;

			if (ServiceManager.Current.DeviceService.DeviceType == DeviceType.Phone && ShouldLockOrientationOnDefault)
				ServiceManager.Current.DeviceService.UnlockOrientation();

			GC.SuppressFinalize(this);
		}

		protected virtual void OnDispose()
		{
		}

		public void Bind(object item)
		{
		}

		protected virtual void OnBind()
		{
		}

		public void Unbind()
		{
		}

		protected virtual void OnUnbind()
		{
		}

		/// <summary>
		/// Looks the element up by its XAML name first. If that lookup throws, it falls back to a
		/// field of that name on the runtime type, returning null when there is no such field or it
		/// holds something that is not a T.
		/// </summary>
		T FindElementByName<T>(string elementName) where T : VisualElement
		{
			try
			{
				return this.FindByName<T>(elementName);
			}
			catch
			{
				var fieldInfo = GetFieldInfo(GetType(), elementName);

				if (fieldInfo == null)
					return null;

				return fieldInfo.GetValue(this) as T;
			}
		}

		void ScrollToError(object sender, EventArgs args)
		{
			var scrollView = FindElementByName<ScrollView>("MainScrollView");
			if (scrollView == null) return;

			VisualElement topMostElement = null;
			
			// Expects ObjectToValidate to be set. Among named controls that match error member
			// names, the one with the smallest Y wins; for example, fields at Y 300 and Y 120
			// leave the one at 120.
			foreach (var validationResult in ObjectToValidate.ValidationErrors)
				foreach (var memberName in validationResult.MemberNames)
				{
					var field = FindElementByName<VisualElement>(memberName);

					if(field is not null)
					{
						if (topMostElement is null)
						{
							topMostElement = field;
						}
						else if (field.Y < topMostElement.Y)
						{
							topMostElement = field;
						};
					}
				}

			// Scrolling happens only when the field has no ScrollToOnFocusBehavior and sits inside
			// the scroll view. Focus is requested in either case when the field implements
			// IVisualElement.
			var usingScrollBehavior = topMostElement?.Behaviors.All(behavior => !(behavior is ScrollToOnFocusBehavior));
			if (topMostElement != null && usingScrollBehavior is not null && usingScrollBehavior.Value && ScrollViewContainsElement(scrollView, topMostElement))
			{
				scrollView.ScrollToAsync(topMostElement, ScrollToPosition.Start, true);
			}
			(topMostElement as IVisualElement)?.GetFocus(this, EventArgs.Empty);
		}

		/// <summary>
		/// Walks up the RealParent links; the result is true when the scroll view is the element
		/// itself or any of its ancestors.
		/// </summary>
		bool ScrollViewContainsElement(ScrollView scrollViewToCheck, Element element)
		{
			if (scrollViewToCheck == element)
			{
				return true;
			}

			if (element.RealParent is not null)
			{
				return ScrollViewContainsElement(scrollViewToCheck, element.RealParent);
			}

			return false;
		}

		/// <summary>
		/// Writes every current error message into the ValidationText property of the field whose
		/// name matches a member name, converting the message to that property's type. Members with
		/// no such field or property are skipped. If any error exists, it raises OnErrorsDisplayed.
		/// </summary>
		protected void HandleError(object sender, DataErrorsChangedEventArgs args)
		{
			if (string.IsNullOrEmpty(args.PropertyName))
				return;

			var results = ObjectToValidate.ValidationErrors;

			foreach (var validationResult in results)
				foreach (var memberName in validationResult.MemberNames)
				{
					var fieldInfo = GetFieldInfo(GetType(), memberName);

					//skip fields not part of this view
					if (fieldInfo == null)
						continue;

					var control = fieldInfo.GetValue(this);
					
					var property = GetPropertyInfo(fieldInfo.FieldType, nameof(IValidationText.ValidationText));

					if (property == null)
						continue;

					property.SetValue(control, Convert.ChangeType(validationResult.ErrorMessage, property.PropertyType));
				}

			if (results.Any())
				OnErrorsDisplayed?.Invoke(this, EventArgs.Empty);
		}
		
		/// <summary>
		/// Matches by exact name on the given type. Private fields declared in a base class are not
		/// found with these flags.
		/// </summary>
		protected FieldInfo GetFieldInfo(Type fromType, string propertyName)
		{
			return fromType.GetField(propertyName, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
		}

		protected PropertyInfo GetPropertyInfo(Type fromType, string propertyName)
		{
			return fromType.GetProperty(propertyName, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
		}

		protected override void OnParentSet()
		{
			base.OnParentSet();
			
			// A validation source set before the page gets a parent is kept; otherwise the view
			// model is used.
			if (ObjectToValidate == null)
				ObjectToValidate = ViewModel;

			// Runs to completion before OnParentSet returns, since the async method contains no
			// await.
			TagRequireFieldsAsync();
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
			// ErrorsChanged is hooked here, after OnParentSet, so the validation source chosen
			// there is the one subscribed.
			if (ObjectToValidate != null)
				ObjectToValidate.ErrorsChanged += HandleError;

			ViewModel.SendScreenData(null);
			ViewModel.ShowView();
		}

		protected async void TagRequireFieldsAsync()
		{
			var fields = MandatoryFieldChecker.GetMandatoryFields(ObjectToValidate);
			foreach (var field in fields)
			{
				TagRequiredField(field);
			}
		}

		/// <summary>
		/// Sets IsRequired to true on the field named after the member, looking the property up on
		/// the field's declared type. Empty names, missing fields and types without the property
		/// are skipped.
		/// </summary>
		void TagRequiredField(string memberName)
		{
			if (string.IsNullOrEmpty(memberName))
			{
				return;
			}

			var fieldInfo = GetFieldInfo(GetType(), memberName);

			//skip fields not part of this view
			if (fieldInfo == null)
			{
				return;
			}

			var control = fieldInfo.GetValue(this);

			var property = GetPropertyInfo(fieldInfo.FieldType, nameof(IRequiredIndicator.IsRequired));

			if (property == null)
			{ 
				return;
			}
			
			property.SetValue(control, Convert.ChangeType(true, property.PropertyType));
		}

		/// <summary>
		/// With the default rule, tablets get the Blueprint colour with a light status bar, and
		/// other devices get white with a dark bar.
		/// </summary>
		protected void ApplyToolbarViewStatusBarTheme()
		{
			var showBlueprintStatusBar = ShowBlueprintStatusBar();
			StatusBarColor = showBlueprintStatusBar ? StyleHelper.Blueprint : StyleHelper.White;
			StatusBarType = showBlueprintStatusBar
				? StatusBarType.Light
				: StatusBarType.Dark;
		}

		protected virtual bool ShowBlueprintStatusBar()
		{
			return ServiceManager.Current.DeviceService.DeviceType == DeviceType.Tablet;
		}
	}

	public class MonoFormsView<TViewModel> : MonoFormsView where TViewModel : ViewModel
	{

		/// <summary>
		/// Hides the base property with a typed one. The getter casts, so a base view model of
		/// another type throws InvalidCastException.
		/// </summary>
		public new TViewModel ViewModel
		{
			get => (TViewModel)base.ViewModel;
			set => base.ViewModel = value;
		}

		public MonoFormsView(TViewModel viewModel) : base(viewModel)
		{
			ViewModel = viewModel;
		}

		/// <summary>
		/// Keeps the tablet-only rule, but a view model deriving from BaseMenuViewModel gets the
		/// white bar when the improved mobile navigation flag is on. For example, a tablet with the
		/// flag on and a menu view model gives false.
		/// </summary>
		protected override bool ShowBlueprintStatusBar()
		{
			if (!base.ShowBlueprintStatusBar())
			{
				return false;
			}

			var featureFlagService = AppContext.GetService<IFeatureFlagService>();
			var isNewNavigationEnabled = featureFlagService.IsImprovedMobileNavigationEnabled();
			var isMenuView = typeof(TViewModel).IsSubclassOf(typeof(BaseMenuViewModel));
			return !(isNewNavigationEnabled && isMenuView);
		}
	}
}
