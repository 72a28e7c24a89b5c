/*
 * A MAUI form field that shows a title plus a summary of the current selection, and opens a
 * SelectableListViewModel picker when SelectCommand runs. The picker gets its workspace from the
 * binding context's ViewModel and takes its caption, multi-select, add-new and display-name
 * settings from this control. Its result comes back through OnItemsSelected, which sets
 * SelectedItem or refills the bound SelectedItems collection. A change to either property raises
 * ItemsSelected and rebuilds the value text through FillDetailView. Changes to base-class
 * properties are mapped onto the named title, value, required-marker and accessory elements.
 */
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;

namespace JalneTia;

using CommunityToolkit.Maui.Markup;
using static CommunityToolkit.Maui.Markup.GridRowsColumns;

public partial class ListSelectListView : BaseListItem
{

    private ICommand _selectCommand;
    public ICommand SelectCommand
    {
        get
        {
            // The command is created on first read and cached, so every binding that reads it gets
            // the same instance.
            return _selectCommand ??= new RelayCommand(OnSelect);
        }
    }
    
    #region events

    /// <summary>
    /// Raised by both selection property-change handlers with the new selection. When SelectedItems
    /// is set to null, it receives null.
    /// </summary>
    public event Action<IEnumerable<Entity>> ItemsSelected;

    #endregion

    #region Properties

    // ItemSource
    public static readonly BindableProperty ItemSourceProperty = BindableProperty.Create(
        nameof(ItemSource),
        typeof(IEnumerable<Entity>),
        typeof(ListSelectListView),
        null,
        Microsoft.Maui.Controls.BindingMode.OneWay,
        null,
        ItemSourcePropertyChanged
    );
    public IEnumerable<Entity> ItemSource
    {
        get => (IEnumerable<Entity>)GetValue(ItemSourceProperty);
        set => SetValue(ItemSourceProperty, value);
    }

    // SelectedItem
    public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(
        nameof(SelectedItem),
        typeof(Entity),
        typeof(ListSelectListView),
        default(Entity),
        Microsoft.Maui.Controls.BindingMode.OneWay,
        null,
        SelectedItemPropertyChanged
    );
    public Entity SelectedItem
    {
        get => (Entity)GetValue(SelectedItemProperty);
        set => SetValue(SelectedItemProperty, value);
    }

    // SelectedItems
    public static readonly BindableProperty SelectedItemsProperty = BindableProperty.Create(
        nameof(SelectedItems),
        typeof(IEnumerable<Entity>),
        typeof(ListSelectListView),
        null,
        Microsoft.Maui.Controls.BindingMode.OneWay,
        null,
        SelectedItemsPropertyChanged
    );
    public IEnumerable<Entity> SelectedItems
    {
        get => (IEnumerable<Entity>)GetValue(SelectedItemsProperty);
        set => SetValue(SelectedItemsProperty, value);
    }
    
    // AllowMultiSelect
    public static readonly BindableProperty AllowMultiSelectProperty = BindableProperty.Create(
        nameof(AllowMultiSelect),
        typeof(bool),
        typeof(ListSelectListView),
        false,
        Microsoft.Maui.Controls.BindingMode.OneWay
    );
    public bool AllowMultiSelect
    {
        get => (bool)GetValue(AllowMultiSelectProperty);
        set => SetValue(AllowMultiSelectProperty, value);
    }

    // AllowAddNew
    public static readonly BindableProperty AllowAddNewProperty = BindableProperty.Create(
        nameof(AllowAddNew),
        typeof(bool),
        typeof(ListSelectListView),
        false,
        Microsoft.Maui.Controls.BindingMode.OneWay
    );
    public bool AllowAddNew
    {
        get => (bool)GetValue(AllowAddNewProperty);
        set => SetValue(AllowAddNewProperty, value);
    }

    // AddNewFunc
    public static readonly BindableProperty AddNewFuncProperty = BindableProperty.Create(
        nameof(AddNewFunc),
        typeof(Func<Task<bool>>),
        typeof(ListSelectListView),
        default(Func<Task<bool>>)
    );
    /// <summary>
    /// Awaited when the picker's add button is pressed. A true result reloads the open picker from
    /// ItemSource.
    /// </summary>
    public Func<Task<bool>> AddNewFunc
    {
        get => (Func<Task<bool>>)GetValue(AddNewFuncProperty);
        set => SetValue(AddNewFuncProperty, value);
    }
    
    // DisplayNameReferenceProperty
    public static readonly BindableProperty DisplayNameReferenceProperty = BindableProperty.Create(
        nameof(DisplayNameReference),
        typeof(string),
        typeof(ListSelectListView),
        "Text"
    );
    /// <summary>
    /// The name of the property that GetDescription reads by reflection on each entity, defaulting
    /// to "Text". A null or empty value makes it fall back to the entity's ToString.
    /// </summary>
    public string DisplayNameReference
    {
        get => (string)GetValue(DisplayNameReferenceProperty);
        set => SetValue(DisplayNameReferenceProperty, value);
    }
    
    #endregion

    public ListSelectListView()
    {
        InitializeComponent ();

        // This is set after InitializeComponent, so it overrides any background declared in XAML.
        this.BackgroundColor = StyleHelper.White;
    }

    #region private methods
    
    protected void OnSelect()
    {
        // A disabled field ignores the command and opens no picker.
        if (IsDisabled)
        {
            return;
        }
        
        // The workspace is null when the binding context is not a ViewModel, and it is passed on
        // as it is.
        var workspace = (BindingContext as ViewModel)?.Workspace;
        
        SelectableListViewModel vm = new SelectableListViewModel(workspace);
        vm.Caption = TitleText;
        vm.AllowMultiSelect = AllowMultiSelect;
        vm.HasAddOption = AllowAddNew;
        vm.ShowInfoText = false;
        vm.DisplayNameReference = DisplayNameReference;
        // The lambda reads ItemSource when the add button is pressed, not when the picker opens,
        // so entities added by AddNewFunc show up after the refresh.
        vm.AddButtonPressed = async () =>
        {
            if (AddNewFunc == null)
            {
                return;
            }

            bool refreshList = await AddNewFunc.Invoke();
            if (refreshList)
            {
                vm.Refresh(ItemSource);
            }
        };

        // ToList hands the picker a separate list of the current selection, or null when
        // SelectedItems is unbound.
        vm.SelectItem(ItemSource, SelectedItems?.ToList(), OnItemsSelected);
    }

    private void OnItemsSelected(IEnumerable<Entity> items)
    {
        if (AllowMultiSelect == true)
        {
            (SelectedItems as FastObservableCollection<Entity>)?.Fill(items);
            if (SelectedItems == null || SelectedItems.Any() == false)
            {
                // This is needed because FillDetailView leaves the text unchanged for an empty
                // collection, so an emptied selection would otherwise keep showing the old text.
                ValueText.Text = string.Empty;
                return;
            }
        }
        else
        {
            // A null or empty result sets SelectedItem to null. The change handler ignores null,
            // and an unchanged value raises no change, so the call below refreshes the text in
            // both cases.
            SelectedItem = items?.FirstOrDefault();
        }
        FillDetailView();
    }

    private void FillDetailView()
    {
        // This path shows the single SelectedItem's text in single-select mode when a single item
        // is set, or when no list is bound.
        if ((AllowMultiSelect == false && SelectedItem != null) || SelectedItems == null)
        {
            // When no list is bound and SelectedItem is null, GetDescription returns null and the
            // text is cleared.
            ValueText.Text = GetDescription(SelectedItem);
            return;
        }

        // An empty collection leaves the current text as it is.
        if (SelectedItems?.Any() == false)
        {
            return;
        }
        
        var firstSelection = SelectedItems.FirstOrDefault();
        // With three items the text is "3 selected". With one item it is that item's description.
        ValueText.Text = SelectedItems.Count() > 1 ? $"{SelectedItems.Count()} selected" : GetDescription(firstSelection);
    }

    private string GetDescription(Entity entity)
    {
        if (string.IsNullOrEmpty(DisplayNameReference))
        {
            return entity?.ToString();
        }
        
        var entityType = entity?.GetType();
        if (entityType == null) return null;
        // GetProperty finds only public properties by exact name. A missing property gives null
        // text instead of an exception.
        var property = entityType.GetProperty(DisplayNameReference);
        if (property == null) return null;
        object value = property.GetValue(entity, null);
        return value?.ToString();
    }
    
    #endregion

    #region Bindable property change handlers
    
    private static void SelectedItemPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
    {
        var listSelect = (ListSelectListView)bindable;

        // A null value stops here, so clearing SelectedItem neither raises ItemsSelected nor
        // updates the text.
        if (newvalue is not Entity selection)
            return;
        
        listSelect.ItemsSelected?.Invoke(new[] { selection });

        listSelect.FillDetailView();

        // Matching by Key keeps an existing collection that already holds this entity. Otherwise
        // the new one-item collection fires SelectedItemsPropertyChanged, which raises
        // ItemsSelected a second time with the same entity.
        if (listSelect.SelectedItems != null && listSelect.SelectedItems.Any(s => s.Key == selection.Key))
            return;

        listSelect.SelectedItems = new FastObservableCollection<Entity>()
        {
            selection
        };
    }
    private static void SelectedItemsPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
    {
        var listSelect = (ListSelectListView)bindable;
        // The cast passes null through when the property is cleared.
        listSelect.ItemsSelected?.Invoke((IEnumerable<Entity>)newvalue);
        listSelect.FillDetailView();
    }
    
    /// <summary>
    /// Nothing happens here because the picker reads ItemSource each time it opens or refreshes.
    /// </summary>
    private static void ItemSourcePropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
    {
    }
    
    protected override void OnTitleTextPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
    {
        var control = (ListSelectListView)bindable;
        control.TitleSpan.Text = (string) newvalue;
    }
    
    protected override void OnTitleTextColorChanged(BindableObject bindable, object value, object newValue)
    {
        ListSelectListView control = (ListSelectListView) bindable;
        control.TitleSpan.TextColor = (Color)newValue;
    }

    protected override void OnDetailTextChanged(BindableObject bindable, object oldValue, object newValue)
    {
        ListSelectListView control = (ListSelectListView) bindable;
        control.ValueText.Text = (string)newValue;
    }
    
    protected override void OnDetailTextColorChanged(BindableObject bindable, object value, object newValue)
    {
        ListSelectListView control = (ListSelectListView) bindable;
        control.ValueText.TextColor = (Color) newValue;
    }

    protected override void OnIsRequiredPropertyChanged(BindableObject bindable, object value, object newValue)
    {
        ListSelectListView control = (ListSelectListView) bindable;
        // A required field shows an asterisk next to its title.
        control.RequiredField.Text = ((bool) newValue) ? "*" : string.Empty;
    }

    protected override void OnDisabledStateChanged(BindableObject bindable, object oldvalue, object newvalue)
    {
        bool isDisabled = (bool)newvalue;
        ListSelectListView control = (ListSelectListView) bindable;
        var textColor = isDisabled ? StyleHelper.DisabledTextColor : StyleHelper.TextColor;
        control.TitleSpan.TextColor = textColor;
        control.ValueText.TextColor = textColor;
        // The accessory is hidden while the field is disabled, along with graying both texts.
        control.AccessoryView.IsVisible = !isDisabled;
    }
    
    #endregion
    
    /// <summary>
    /// Only columns 0 and 2 are resized, and column 1 keeps its width. LayoutGrid must have at
    /// least three column definitions.
    /// </summary>
    public void UpdateLayoutGridDefinition(GridLength labelColumnSize, GridLength textColumnSize)
    {
        LayoutGrid.ColumnDefinitions[0].Width = labelColumnSize;
        LayoutGrid.ColumnDefinitions[2].Width = textColumnSize;
    }
}
