/*
 * Records each tap on this list as a Raygun click breadcrumb and as a user-action log entry, both
 * tagged with the current screen name and a view name built from the runtime type. Rows are
 * recycled, and iOS draws full-width separators.
 */
using System.Windows.Input;
using CommunityToolkit.Maui.Behaviors;
using CommunityToolkit.Maui.Converters;
using Microsoft.Maui.Controls.PlatformConfiguration;
using Microsoft.Maui.Controls.PlatformConfiguration.iOSSpecific;
using Mindscape.Raygun4Net.Breadcrumbs;
using Mellatra.Core.Infrastructure.Exceptions.RaygunBreadcrumbs;

namespace JalneTia.Common.Views.Common.Controls.Modern;

public partial class CustomListView : Microsoft.Maui.Controls.ListView
{
  public static readonly BindableProperty TapItemCommandProperty = BindableProperty.Create(nameof(TapItemCommand), typeof(ICommand), typeof(CustomListView), null, Microsoft.Maui.Controls.BindingMode.TwoWay);

  public ICommand TapItemCommand
  {
    get => (ICommand)GetValue(TapItemCommandProperty);
    set => SetValue(TapItemCommandProperty, value);
  }

  public CustomListView()
        : base(ListViewCachingStrategy.RecycleElement)
  {
    InitializeComponent();
    On<iOS>().SetSeparatorStyle(SeparatorStyle.FullWidth);
  }

  /// <summary>
  /// Tapping logs the action only.
  /// </summary>
  public void OnTapped(object sender, EventArgs eventArgs)
  {
    LogAction();
  }

  /// <summary>
  /// For this class the value is "TapItem_CustomListView"; a subclass reports its own type name.
  /// </summary>
  private string ViewName => $"TapItem_{GetType().Name}";

  /// <summary>
  /// Uses the bound view model's screen name when it has one, otherwise the top of the view model
  /// stack, and null if that peek returns null.
  /// </summary>
  private string ScreenName => BindingContext is ViewModel vm
    ? vm.ScreenName
    : AppContext.Current.ViewModelStack.PeekFromViewModelStack()?.ScreenName;

  private void LogAction()
  {
    RaygunBreadcrumbs.Record(new RaygunClickBreadcrumb(
      ScreenName,
      ViewName));

    UserActionLog.Instance.LogAction(UserAction.Create(
      ScreenName,
      ViewName));
  }
}
