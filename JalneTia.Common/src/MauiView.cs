/*
 * Base page that shows validation errors from a ValidationObject on its named fields through
 * reflection. Once the page gets a parent, the object defaults to the view model and the fields
 * named after its mandatory members get IsRequired set; on appearing the page subscribes to
 * ErrorsChanged. Each change copies error messages into the ValidationText of fields with matching
 * names and raises OnErrorsDisplayed, which scrolls to and focuses the topmost error field.
 * Dispose detaches the handlers, disposes the view model and unlocks orientation on phones.
 */
using Mellatra.Core.Infrastructure.Exceptions.RaygunBreadcrumbs;
using Mindscape.Raygun4Net.Breadcrumbs;
using System.Linq;
using System.Reflection;

namespace JalneTia;

public class MauiView : ContentPage, IView, IDisposable, IBind, IUnbind
{
    public ViewModel ViewModel { get; protected set; } = null!;
    public ValidationObject ObjectToValidate { get; set; } = null!;
    public bool IsDisposed { get; private set; }

    public event EventHandler<EventArgs> OnErrorsDisplayed = null!;

    public TransitionAnimation PopFromWorkspaceTransitionAnimation { get; set; }

    /// <summary>
    /// Subclasses return false to skip the orientation unlock in Dispose on phones.
    /// </summary>
    protected virtual bool ShouldLockOrientationOnDefault => true;

    public MauiView(ViewModel viewModel)
    {
        ViewModel = viewModel;
        IsDisposed = false;
        PopFromWorkspaceTransitionAnimation = TransitionAnimation.Slide;
        Microsoft.Maui.Controls.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(this, true);
        OnErrorsDisplayed += ScrollToError;

        NavigationPage.SetHasNavigationBar(this, false);
    }

    /// <summary>
    /// Runs once: later calls return at once because IsDisposed is set after teardown. The
    /// OnDispose hook runs before the view model is disposed, so overrides can still use it.
    /// </summary>
    public void Dispose()
    {
        if (IsDisposed)
        {
            return;
        }

        if(ObjectToValidate is not null)
        {
            ObjectToValidate.ErrorsChanged -= HandleError;
        }
        OnErrorsDisplayed -= ScrollToError;

        OnDispose();

        ViewModel?.Dispose();
        IsDisposed = true;

        if(ServiceManager.Current.DeviceService.DeviceType == DeviceType.Phone && ShouldLockOrientationOnDefault)
        {
            ServiceManager.Current.DeviceService.UnlockOrientation();
        }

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
    /// Falls back to reflection only when FindByName throws; a null from FindByName is returned as
    /// is. The fallback reads the page's field with the given name.
    /// </summary>
    private T FindElementByName<T>(string elementName) where T : VisualElement
    {
        try
        {
            return this.FindByName<T>(elementName);
        }
        catch //findByName only finds items registered to the namescope, so search reflection for the element
        {
            var elementInfo = GetFieldInfo(base.GetType(), elementName) as FieldInfo;
            if (elementInfo is null)
            {
                return null;
            }
            return elementInfo.GetValue(this) as T;
        }
    }

    private void ScrollToError(object sender, EventArgs args)
    {
        // Without an element named MainScrollView, both scrolling and focus are skipped.
        var mainScrollView = FindElementByName<ScrollView>("MainScrollView");
        if(mainScrollView is null)
        {
            return;
        }
        VisualElement elementToScrollTo = null!;

        // Picks the error field with the smallest Y, the highest on the page: fields at Y 300 and
        // Y 120 give the one at 120. Member names with no matching element are skipped.
        foreach (var errors in ObjectToValidate.ValidationErrors)
        {
            foreach (var name in errors.MemberNames)
            {
                var viewElement = FindElementByName<VisualElement>(name);
                if (viewElement is null)
                {
                    continue;
                }

                if(elementToScrollTo is null)
                {
                    elementToScrollTo = viewElement;
                    continue;
                }

                if(viewElement.Y < elementToScrollTo.Y)
                {
                    elementToScrollTo = viewElement;
                }
            }
        }

        if(elementToScrollTo is not null) //all Behaviors must be not of type ScrollOnFocusBehavior to scroll
        {
            if (elementToScrollTo.Behaviors.All(behavior => behavior is not ScrollToOnFocusBehavior) && ScrollViewContainsElement(mainScrollView, elementToScrollTo))
            {
                mainScrollView.ScrollToAsync(elementToScrollTo, ScrollToPosition.MakeVisible, true);
            }
        }

        // Focus is requested even when the scroll was skipped, as long as an error field was
        // found.
        if(elementToScrollTo as IVisualElement is not null)
        {
            (elementToScrollTo as IVisualElement).GetFocus(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// Walks up RealParent links; true when the scroll view is the element itself or one of its
    /// ancestors.
    /// </summary>
    private bool ScrollViewContainsElement(ScrollView scrollViewToCheck, Element element)
    {
        return Equals(scrollViewToCheck, element) || element.RealParent is not null && ScrollViewContainsElement(scrollViewToCheck, element.RealParent);
    }

    /// <summary>
    /// Ignores notifications without a property name. Otherwise it re-applies every current error,
    /// not only the changed property's: each member name is matched to a page field, and the
    /// message is written, converted to the property's type, into that field's ValidationText
    /// property. When two errors share a member, the later one in the list wins.
    /// </summary>
    protected void HandleError(object sender, DataErrorsChangedEventArgs args)
    {
        if (string.IsNullOrEmpty(args.PropertyName))
        {
            return;
        }

        var allErrors = ObjectToValidate.ValidationErrors;

        foreach (var errors in allErrors)
        {
            foreach (var name in errors.MemberNames)
            {
                var elementInfo = GetFieldInfo(base.GetType(), name) as FieldInfo;
                if (elementInfo is null)
                {
                    continue;
                }

                var viewElement = elementInfo.GetValue(this);
                var validationPropInfo = GetPropertyInfo(elementInfo.FieldType, nameof(IValidationText.ValidationText));
                if (validationPropInfo is null)
                    continue;
                validationPropInfo.SetValue(viewElement, Convert.ChangeType(errors.ErrorMessage, validationPropInfo.PropertyType));
            }
        }

        // Scrolling and focus happen only while at least one error exists.
        if (allErrors.Any())
        {
            OnErrorsDisplayed?.Invoke(this, EventArgs.Empty);
        }
    }

    protected FieldInfo GetFieldInfo(Type fromType, string propertyName)
    {
        return fromType.GetField(propertyName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static) as FieldInfo;
    }

    protected PropertyInfo GetPropertyInfo(Type fromType, string propertyName)
    {
        return fromType.GetProperty(propertyName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static) as PropertyInfo;
    }

    /// <summary>
    /// The default validation object is set before tagging, since tagging reads mandatory fields
    /// from ObjectToValidate; OnAppearing later subscribes to the same object.
    /// </summary>
    protected override void OnParentSet()
    {
        base.OnParentSet();

        if(ObjectToValidate is null)
        {
            ObjectToValidate = this.ViewModel;
        }

        TagRequireFieldsAsync();
    }

    /// <summary>
    /// Records a navigation breadcrumb and a user action under the view model's screen name before
    /// handing over to the view model.
    /// </summary>
    protected override void OnAppearing()
    {
        base.OnAppearing();
        RaygunBreadcrumbs.Record(new RaygunNavigationBreadcrumb(ViewModel.ScreenName)); //breadcrumb of nav
        UserActionLog.Instance.LogAction(UserAction.Create(ViewModel.ScreenName, string.Empty));

        if (ObjectToValidate is not null)
        {
            ObjectToValidate.ErrorsChanged += HandleError;
        }

        ViewModel.SendScreenData();
        ViewModel.ShowView();
    }

    /// <summary>
    /// Asks MandatoryFieldChecker for the mandatory member names of ObjectToValidate and tags the
    /// field of the same name for each.
    /// </summary>
    protected async void TagRequireFieldsAsync()
    {
        var requiredProperties = MandatoryFieldChecker.GetMandatoryFields(ObjectToValidate);
        foreach (var name in requiredProperties)
        {
            TagRequiredField(name);
        }
    }

    /// <summary>
    /// Empty names, names with no matching field and field types without an IsRequired property are
    /// skipped; otherwise IsRequired is set to true, converted to the property's type.
    /// </summary>
    private void TagRequiredField(string memberName)
    {
        if (string.IsNullOrEmpty(memberName))
        {
            return;
        }

        var elementInfo = GetFieldInfo(base.GetType(), memberName) as FieldInfo;
        if (elementInfo is null)
        {
            return;
        }

        var viewElement = elementInfo.GetValue(this);

        var validationPropInfo = GetPropertyInfo(elementInfo.FieldType, nameof(IRequiredIndicator.IsRequired));
        if (validationPropInfo is null)
            return;

        validationPropInfo.SetValue(viewElement, Convert.ChangeType(true, validationPropInfo.PropertyType));
    }
}
