/*
 * Shows the records of a repeating form group as summary rows and opens a record's detail view.
 * Load walks every record's default groups and copies the values of elements whose binding keys
 * match the list's labels into the row's title, subtitle, detail and extra-detail slots by label
 * position. In the inline-sections layout, the title is instead the list label plus a 1-based
 * number, and the labels shift down one slot. The constructor writes the backing field directly,
 * so nothing is loaded until Load is called or RecordGroupElement is set to a different value.
 */
using JalneTia.Models.Forms;
using JalneTia.Models.Forms.Enumeration;

namespace JalneTia;

public class FormRecordListViewModel : ViewModel
{
    #region Dependency Properties


    /// <summary>
    /// The constructor sets this field directly so that Load is not triggered during construction.
    /// </summary>
    private FormGroupElement _recordGroupElement;

    #endregion

    #region Properties

    public int SchemaVersion { get; }

    /// <summary>
    /// This is 0 when the group, list or limit is missing. Then CanAdd is false even for an empty
    /// list, because 0 &lt; 0 is false.
    /// </summary>
    private int MaximumNumberOfRecords => RecordGroupElement?.RecordList?.MaximumNumberOfRecords ?? 0;

    /// <summary>
    /// Any negative limit, for example -1, removes the cap.
    /// </summary>
    private bool IsUnlimitedRecords => MaximumNumberOfRecords < 0;

    /// <summary>
    /// For example, with a limit of 3, two rows allow adding and three rows do not.
    /// </summary>
    public bool CanAdd => IsUnlimitedRecords || ListItems.Count() < MaximumNumberOfRecords;

    private FastObservableCollection<Common.Models.Forms.Miscellaneous.FormRecordListItem> _listItems = [];

    public FastObservableCollection<Common.Models.Forms.Miscellaneous.FormRecordListItem> ListItems
    {
        get => _listItems;
        set => SetProperty(ref _listItems, value);
    }

    public bool HasItems => ListItems.Any();

    public FormGroupElement RecordGroupElement
    {
        get => _recordGroupElement;
        set
        {
            // SetProperty returns false when the value is unchanged, which avoids a needless
            // rebuild.
            if (!SetProperty(ref _recordGroupElement, value))
            {
                return;
            }

            Load();
        }
    }

    public string TitleLabel { get; set; }

    public FormStateManager FormStateManager { get; private set; }

    #endregion

    #region Constructor

    public FormRecordListViewModel(IWorkspace workspace, FormGroupElement recordGroupElement, string titleLabel, FormStateManager formStateManager, int schemaVersion) : base(workspace)
    {
        SchemaVersion = schemaVersion;
        _recordGroupElement = recordGroupElement;
        FormStateManager = formStateManager;
        TitleLabel = titleLabel;
    }

    #endregion

    #region Commands Delegates

    public void DismissView()
    {
        PopViewFromWorkspace(TransitionAnimation.Slide);
    }

    /// <summary>
    /// Nothing is awaited here. This only dismisses the view.
    /// </summary>
    public async void Cancel()
    {
        DismissView();
    }

    #endregion

    #region Event Handlers

    public void Load()
    {
        // The order of the labels decides which row slot each value fills.
        List<FormRecordLabel> formRecordLabels = RecordGroupElement.RecordList.Labels;
        List<FormRecord> records = RecordGroupElement.RecordList.Records;
        bool isInlineSection = RecordGroupElement.FormLayoutModeEnum == FormLayoutMode.InlineSections;

        List<Common.Models.Forms.Miscellaneous.FormRecordListItem> items = [];

        foreach (var record in records)
        {
            Common.Models.Forms.Miscellaneous.FormRecordListItem formPickerItem = new(record);

            if (isInlineSection)
            {
                // For example, a list label "Visit" and the third record give the title "Visit 3".
                var recordIndex = records.IndexOf(record) + 1;
                formPickerItem.Title = $"{RecordGroupElement.RecordList.Label} {recordIndex}";
            }

            foreach (FormSectionElement formSection in record.Sections)
            {
                // Groups of any other type are not scanned for row values.
                var defaultGroups = formSection.Groups.Where(groupElement => groupElement.FormGroupTypeEnum == FormGroupType.Default);

                foreach (FormGroupElement formGroup in defaultGroups)
                {
                    // Label positions past the last slot are ignored: past 3 normally, past 2
                    // inline. A later group or section with a matching element overwrites a slot
                    // filled earlier.
                    for (int i = 0; i < formRecordLabels.Count(); i++)
                    {
                        var labelBindingKey = formRecordLabels.ItemAtIndex(i).BindingKey;
                        var elementValue = formGroup.Elements.FirstOrDefault(e => e.BindingKey == labelBindingKey);

                        // A missing element leaves the slot as it was. A present element with a
                        // null value sets the slot to null.
                        if (elementValue is not null)
                        {
                            var value = elementValue?.Value?.ToString();

                            if (isInlineSection)
                            {
                                switch (i)
                                {
                                    case 0:
                                        formPickerItem.Subtitle = value;
                                        break;
                                    case 1:
                                        formPickerItem.Detail = value;
                                        break;
                                    case 2:
                                        formPickerItem.ExtraDetail = value;
                                        break;
                                }
                            }
                            else
                            {
                                switch (i)
                                {
                                    case 0:
                                        // An empty or null first value becomes "Untitled", so a
                                        // row is never left without a title.
                                        formPickerItem.Title = string.IsNullOrEmpty(value) ? AppStrings.Untitled : value;
                                        break;
                                    case 1:
                                        formPickerItem.Subtitle = value;
                                        break;
                                    case 2:
                                        formPickerItem.Detail = value;
                                        break;
                                    case 3:
                                        formPickerItem.ExtraDetail = value;
                                        break;
                                }
                            }
                        }
                    }
                }
            }
            items.Add(formPickerItem);
        }

        // The same collection instance is refilled, so no ListItems change is raised. The derived
        // CanAdd and HasItems are therefore notified manually.
        ListItems.Fill(items);

        RaisePropertyChanged(nameof(CanAdd));
        RaisePropertyChanged(nameof(HasItems));
    }

    /// <summary>
    /// The record defaults to null. The detail view receives the record list, the shared state
    /// manager, the schema version and the layout mode.
    /// </summary>
    public void NavigateToFormRecordDetailView(string titleLabel, FormRecord formRecord = null)
    {
        FormRecordListElement formRecordListElement = RecordGroupElement.RecordList;
        FormRecordDetailViewModel viewModel = new(Workspace, formRecordListElement, formRecord, titleLabel, FormStateManager, SchemaVersion, RecordGroupElement.FormLayoutModeEnum);
        viewModel.PushViewOnToWorkspace();
    }

    #endregion
}
