/*
 * Builds an editor page for one job service report item, with rows that depend on the view model's
 * section type. The constructor sets the validation target and binding context and loads the XAML.
 * InitializeView then turns each row descriptor from GetPropertiesForItems into a list control.
 * Each control is bound two-way to a "Source." path on the view model and is disabled whenever
 * JobServiceReport.CanUpdate is false. Each control is also stored in the field whose name matches
 * its bound property. Back, done and delete actions go straight to the view model.
 */
using System.ComponentModel;

namespace JalneTia;

public partial class JobServiceReportItemDetailView : MauiView<JobServiceReportItemDetailViewModel>
{
    /// <summary>
    /// These fields are filled by SetToProperty only for rows the current section builds; fields
    /// for rows not built stay null.
    /// </summary>
    public ListEntryText Name;
    public ListEntryText Description;
    public ListEntryText StaffMemberName;
    public ListDatePickerView Date;
    public ListTimePickerView StartTime;
    public ListTimePickerView EndTime;
    public ListEntryText Notes;
    public ListEntryNumeric Quantity;

    public JobServiceReportItemDetailView(JobServiceReportItemDetailViewModel viewModel) : base(viewModel)
    {
        // The `as` cast leaves ObjectToValidate null when Source is not an Entity.
        ObjectToValidate = ViewModel.Source as Entity;
        BindingContext = ViewModel;
        InitializeComponent();
        // This must run after InitializeComponent because it adds rows to Details, which the XAML
        // creates.
        InitializeView();
    }

    /// <summary>
    /// This is an async void event handler, so an exception from the scroll is not returned to the
    /// caller.
    /// </summary>
    public async void NavBarTapped(object sender, EventArgs e)
    {
        await MainScrollView.ScrollToAsync(0, 0, animated: true);
    }

    public void NavigationBackButtonPressed(object sender, EventArgs e)
    {
        ViewModel.Cancel();
    }

    /// <summary>
    /// Returning true stops the platform from handling the hardware back press itself, so only
    /// Cancel decides what happens next.
    /// </summary>
    protected override bool OnBackButtonPressed()
    {
        ViewModel.Cancel();
        return true;
    }

    public void OnDoneButtonClicked(object sender, EventArgs e)
    {
        ViewModel.Done();
    }

    public void OnDeleteButtonClicked(object sender, EventArgs e)
    {
        ViewModel.Delete();
    }

    /// <summary>
    /// Describes one row. For example, nameof(Notes) gives OriginalPropertyName "Notes", which
    /// picks the field to fill, and PropertyNameToBind "Source.Notes", which is the binding path.
    /// </summary>
    private class ItemPropertyInfo
    {
        public string Description { get; private set; }
        public string OriginalPropertyName { get; private set; }
        public string PropertyNameToBind { get; private set; }
        public string CanUpdatePropertyBinding { get; private set; }
        public ItemPropertyType ItemPropertyType { get; private set; }

        public ItemPropertyInfo(string taskName, string propertyNameToBind, ItemPropertyType itemPropertyType)
        {
            Description = taskName;
            OriginalPropertyName = propertyNameToBind;
            PropertyNameToBind = "Source." + propertyNameToBind;
            // Every row uses this same path, so all rows become editable or read-only together.
            CanUpdatePropertyBinding = "JobServiceReport.CanUpdate";
            ItemPropertyType = itemPropertyType;
        }
    }

    private enum ItemPropertyType
    {
        Text,
        Number,
        Date,
        Time
    }

    /// <summary>
    /// Rows appear in the order they are added here. Timesheets gives five rows (Staff, Date,
    /// Start, End, Note), or four for a sole trader. A section type with no case here returns an
    /// empty list, and the page shows no rows.
    /// </summary>
    private List<ItemPropertyInfo> GetPropertiesForItems()
    {
        var items = new List<ItemPropertyInfo>();
        
        switch (ViewModel.SectionType)
        {
            case JobServiceReportSectionType.Tasks:
                items.Add(new ItemPropertyInfo(AppStrings.TaskName, nameof(Name),
                    ItemPropertyType.Text));
                items.Add(new ItemPropertyInfo(AppStrings.Description, nameof(Description),
                    ItemPropertyType.Text));
                // Sole traders get no staff row, so StaffMemberName stays null for them.
                if (!ViewModel.IsSoleTrader)
                {
                    items.Add(new ItemPropertyInfo(AppStrings.Staff, nameof(StaffMemberName),
                        ItemPropertyType.Text));
                }
                break;
            case JobServiceReportSectionType.Timesheets:
                if (!ViewModel.IsSoleTrader)
                {
                    items.Add(new ItemPropertyInfo(AppStrings.Staff, nameof(StaffMemberName),
                        ItemPropertyType.Text));
                }
                items.Add(new ItemPropertyInfo(AppStrings.Date, nameof(Date),
                    ItemPropertyType.Date));
                items.Add(new ItemPropertyInfo(AppStrings.StartTime, nameof(StartTime),
                    ItemPropertyType.Time));
                items.Add(new ItemPropertyInfo(AppStrings.EndTime, nameof(EndTime),
                    ItemPropertyType.Time));
                items.Add(new ItemPropertyInfo(AppStrings.Note, nameof(Notes),
                    ItemPropertyType.Text));
                break;
            case JobServiceReportSectionType.Costs:
                items.Add(new ItemPropertyInfo(AppStrings.Description, nameof(Description),
                    ItemPropertyType.Text));
                items.Add(new ItemPropertyInfo(AppStrings.Quantity, nameof(Quantity),
                    ItemPropertyType.Number));
                break;
        }

        return items;
    }

    private void InitializeView()
    {
        foreach (var itemPropertyInfo in GetPropertiesForItems())
        {
            switch (itemPropertyInfo.ItemPropertyType)
            {
                case ItemPropertyType.Text:
                    var item = new ListEntryText
                    {
                        TitleText = itemPropertyInfo.Description,
                        PlaceholderText = itemPropertyInfo.Description
                    };

                    // TwoWay lets edits in the row write back into the same-named property on
                    // Source.
                    item.SetBinding(BaseListItem.DetailTextProperty,
                        new Microsoft.Maui.Controls.Binding(itemPropertyInfo.PropertyNameToBind, Microsoft.Maui.Controls.BindingMode.TwoWay));
                    
                    // The converter flips CanUpdate, so CanUpdate true gives IsDisabled false.
                    item.SetBinding(BaseListItem.IsDisabledProperty,
                        new Microsoft.Maui.Controls.Binding(itemPropertyInfo.CanUpdatePropertyBinding,
                        converter: new InverseBoolConverter()));
                    
                    Details.Children.Add(item);
                    // This runs after the row is added to Details, so the row is shown even if no
                    // matching field exists.
                    SetToProperty(itemPropertyInfo.OriginalPropertyName, item);
                    break;
                case ItemPropertyType.Number:
                    var numericItem = new ListEntryNumeric
                    {
                        TitleText = itemPropertyInfo.Description,
                        PlaceholderText = itemPropertyInfo.Description
                    };
                    // Quantity binds through NumericTextProperty rather than DetailTextProperty,
                    // but the path is built the same way.
                    numericItem.SetBinding(ListEntryNumeric.NumericTextProperty,
                        new Microsoft.Maui.Controls.Binding(itemPropertyInfo.PropertyNameToBind, Microsoft.Maui.Controls.BindingMode.TwoWay));
                    numericItem.SetBinding(BaseListItem.IsDisabledProperty,
                        new Microsoft.Maui.Controls.Binding(itemPropertyInfo.CanUpdatePropertyBinding,
                        converter: new InverseBoolConverter()));
                    Details.Children.Add(numericItem);
                    SetToProperty(itemPropertyInfo.OriginalPropertyName, numericItem);
                    break;
                case ItemPropertyType.Date:
                    // Date and time pickers get a title but no placeholder, unlike the text and
                    // numeric rows.
                    var dateItem = new ListDatePickerView
                    {
                        TitleText = itemPropertyInfo.Description
                    };
                    dateItem.SetBinding(ListDatePickerView.DateTimeValueProperty,
                        new Microsoft.Maui.Controls.Binding(itemPropertyInfo.PropertyNameToBind, Microsoft.Maui.Controls.BindingMode.TwoWay));
                    dateItem.SetBinding(BaseListItem.IsDisabledProperty,
                        new Microsoft.Maui.Controls.Binding(itemPropertyInfo.CanUpdatePropertyBinding,
                        converter: new InverseBoolConverter()));

                    Details.Children.Add(dateItem);
                    SetToProperty(itemPropertyInfo.OriginalPropertyName, dateItem);
                    break;
                case ItemPropertyType.Time:
                    var timeItem = new ListTimePickerView
                    {
                        TitleText = itemPropertyInfo.Description
                    };
                    // The time value binds two-way, the same as the other row kinds.
                    timeItem.SetBinding(ListTimePickerView.TimeValueProperty,
                        new Microsoft.Maui.Controls.Binding(itemPropertyInfo.PropertyNameToBind, Microsoft.Maui.Controls.BindingMode.TwoWay));
                    timeItem.SetBinding(BaseListItem.IsDisabledProperty,
                        new Microsoft.Maui.Controls.Binding(itemPropertyInfo.CanUpdatePropertyBinding,
                        converter: new InverseBoolConverter()));

                    Details.Children.Add(timeItem);
                    SetToProperty(itemPropertyInfo.OriginalPropertyName, timeItem);
                    break;
            }
        }
    }

    /// <summary>
    /// Looks up a field on the runtime type by name through GetFieldInfo and assigns the control to
    /// it. The name must match a declared field, such as "Quantity". If no field is found, the
    /// method returns quietly and the control stays reachable only through Details.
    /// </summary>
    private void SetToProperty(string propertyName, object value)
    {
        var field = GetFieldInfo(GetType(), propertyName);
        if (field == null) return;
        field.SetValue(this, value);
    }
}
