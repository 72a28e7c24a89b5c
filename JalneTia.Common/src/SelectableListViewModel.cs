/*
 * Shows entities as selectable rows, in single- or multi-select mode, and reports the chosen
 * entities through a callback. SelectItem and Refresh turn entities into SelectableItem rows,
 * reading display text and image by reflection from the properties named by DisplayNameReference
 * and ImageNameReference. SelectItem also stores the callback and presents the view on the
 * workspace, or modally when there is none. In single-select a tap reports at once and closes the
 * view; in multi-select the choice is reported through the Done button or on dismissal. Changes to
 * the rows toggle an empty-state panel whose learn-more command opens help.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.ApplicationModel;

namespace JalneTia
{
    public class SelectableListViewModel : ViewModel
    {
        /// <summary>
        /// Public delegate raised by OnAddButtonPressed; the view model itself does nothing else
        /// when the add button is pressed.
        /// </summary>
        public Action AddButtonPressed;

        private string _caption;
        private string _infoText;
        private bool _showInfoText;
        private bool _showEmptyState;
        private IAsyncRelayCommand? _learnMoreClickedCommand;
        private string _doneButtonCaption;
        private Action<IEnumerable<Entity>> _onItemSelectedCallback;

        public bool HasAddOption { get; set; }

        public bool AllowMultiSelect { get; set; }
        public bool AllowUnselect { get; set; }
        public string DisplayNameReference { get; set; }
        public string ImageNameReference { get; set; }
        public string Caption
        {
            get
            {
                // On first read with no caption set, falls back to a default, using the plural
                // string when multi-select is on. The fallback is cached, so changing
                // AllowMultiSelect afterwards does not change it.
                if (string.IsNullOrEmpty(_caption))
                {
                    _caption = AllowMultiSelect ? AppStrings.SelectItems : AppStrings.SelectItem;
                }

                return _caption;
            }
            set
            {
                SetProperty(ref _caption, value);
            }
        }

        public string InfoText
        {
            get { return _infoText; }
            set
            {
                // ShowInfoText is updated only when the text actually changes, and it is true for
                // any non-empty text.
                if (SetProperty(ref _infoText, value))
                {
                    ShowInfoText = !string.IsNullOrEmpty(value);
                }
            }
        }

        public bool ShowInfoText
        {
            get { return _showInfoText; }
            set { SetProperty(ref _showInfoText, value); }
        }

        public bool ShowEmptyState
        {
            get { return _showEmptyState; }
            set { SetProperty(ref _showEmptyState, value); }
        }

        public ListViewEmptyStateInfo EmptyStateInfo { get; set; }

        public IAsyncRelayCommand LearnMoreClickedCommand =>
            _learnMoreClickedCommand ??= new AsyncRelayCommand(LearnMoreLinkClicked);

        private async Task LearnMoreLinkClicked()
        {
            // With the feature enabled, help opens in a modal view titled by
            // EmptyStateLearnMoreHelpTitle; otherwise the system launcher opens
            // EmptyStateLearnMoreLink. Each branch does nothing when its value is blank, and the
            // analytics event below is sent afterwards even then.
            await FeatureToggleHelper.IfFeatureEnabled(
                feature: Feature.ZendeskEnabledMobile,
                enabledFunc: async () =>
                {
                    if (string.IsNullOrWhiteSpace(EmptyStateInfo.EmptyStateLearnMoreHelpTitle))
                    {
                        return;
                    }

                    await Task.Delay(1000);

                    var zendesk = new ZendeskViewModel(Workspace, EmptyStateInfo.EmptyStateLearnMoreHelpTitle);
                    await zendesk.PresentModalViewAsync(TransitionAnimation.Slide);
                },
                disabledFunc: async () =>
                {
                    if (string.IsNullOrWhiteSpace(EmptyStateInfo.EmptyStateLearnMoreLink))
                    {
                        return;
                    }

                    await Launcher.OpenAsync(EmptyStateInfo.EmptyStateLearnMoreLink);
                });

            ServiceManager.AnalyticsService.SendEvent(
                category: "EmptyState",
                action: "OpenHelp",
                label: ScreenName);
        }

        public bool ShowDoneButton { get => !string.IsNullOrEmpty(DoneButtonCaption); }

        public bool DoneButtonEnabled
        {
            // True only when a Done caption exists and at least one row is selected. Being
            // computed, its changes are announced by DoneButtonCaption's setter and by
            // UpdateSelectedItem.
            get => ShowDoneButton && _itemSelections.Any(s => s.IsSelected);
        }

        public string DoneButtonCaption
        {
            get => _doneButtonCaption;
            set
            {
                if (SetProperty(ref _doneButtonCaption, value))
                {
                    RaisePropertyChanged(nameof(DoneButtonEnabled));
                    RaisePropertyChanged(nameof(ShowDoneButton));
                }
            }
        }

        private FastObservableCollection<SelectableItem> _itemSelections = new();

        public ViewPresentationStyle CurrentViewPresentationStyle { get; set; }

        public FastObservableCollection<SelectableItem> ItemSelections => this._itemSelections;

        public SelectableListViewModel(IWorkspace workspace) : base(workspace)
        {
            // Any change notification from the rows re-evaluates the empty state.
            _itemSelections.CollectionChanged += ItemSelectionsOnCollectionChanged;
        }

        protected virtual void ItemSelectionsOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // The empty state shows only when EmptyStateInfo is set and the list has no rows; a
            // sender of any other type also hides it.
            if (EmptyStateInfo != null)
            {
                if (sender is FastObservableCollection<SelectableItem> items && !items.Any())
                {
                    ShowEmptyState = true;
                    return;
                }
            }
            
            ShowEmptyState = false;
        }

        public void SelectItem(
            IEnumerable<Entity> entitiesToSelect,
            IEnumerable<Entity> entitiesSelected,
            Action<IEnumerable<Entity>> onItemSelectedCallback)
        {
            _onItemSelectedCallback = onItemSelectedCallback;
            var selectableItems = ConvertEntitiesToSelectableItems(entitiesToSelect, entitiesSelected);
            ItemSelections.Fill(selectableItems);

            // Records the presentation style so DismissView later uses the matching close call.
            if (Workspace != null)
            {
                CurrentViewPresentationStyle = ViewPresentationStyle.Workspace;
                PushViewOnToWorkspace(TransitionAnimation.Slide);
            }
            else
            {
                CurrentViewPresentationStyle = ViewPresentationStyle.Modal;
                PresentModalView(TransitionAnimation.Slide);
            }
        }

        public void Refresh(IEnumerable<Entity> entitiesToSelect)
        {
            // Keeps the current selection across a reload: entities still present stay selected,
            // matched with Equals, and selected ones missing from the new list drop out.
            // GetSelectedItems is lazy, so it is read while the old rows are still in place, and
            // Fill runs only after the new list is fully built.
            var selectedEntities = GetSelectedItems();
            var newItemSelections = ConvertEntitiesToSelectableItems(entitiesToSelect, selectedEntities);
            ItemSelections.Fill(newItemSelections);
        }

        public void Refresh(IEnumerable<Entity> entitiesToSelect, IEnumerable<Entity> selectedEntities)
        {
            var newItemSelections = ConvertEntitiesToSelectableItems(entitiesToSelect, selectedEntities);
            ItemSelections.Fill(newItemSelections);
        }

        public void Refresh(IEnumerable<Entity> entitiesToSelect, Entity selectedEntity)
        {
            Refresh(entitiesToSelect, new[] { selectedEntity });
        }

        private List<SelectableItem> ConvertEntitiesToSelectableItems(IEnumerable<Entity> entitiesToSelect, IEnumerable<Entity> entitiesSelected)
        {
            var selectableItems = new List<SelectableItem>();
            foreach (var entityToSelect in entitiesToSelect)
            {
                // Compares each candidate with every selected entity through Equals; a null
                // selection means nothing is selected. For example, candidates A, B, C with
                // selection [B] give false, true, false.
                bool isSelected = entitiesSelected?.Any(entitySelected => entitySelected.Equals(entityToSelect)) ?? false;
                var selectableItem = ConvertToSelectableItem(entityToSelect, isSelected);
                selectableItems.Add(selectableItem);
            }

            return selectableItems;
        }
        
        protected virtual SelectableItem ConvertToSelectableItem(Entity entity, bool isSelected)
        {
            var displayName = string.Empty;
            byte[] imageSource = null;
            if (!string.IsNullOrEmpty(DisplayNameReference))
            {
                // Reflection reads a public property by name. An unknown name or a null value
                // gives a null display name, while an unset reference leaves an empty string.
                displayName = entity.GetType()?.GetProperty(DisplayNameReference)?.GetValue(entity)?.ToString();
            }

            if (!string.IsNullOrEmpty(ImageNameReference))
            {
                // Only a byte array is used as the image; any other value becomes null.
                imageSource = entity.GetType().GetProperty(ImageNameReference)?.GetValue(entity) as byte[];
            }
            
            return new SelectableItem(entity, isSelected, displayName, imageSource);
        }

        public void Cancel()
        {
            // Only when a Done button exists does cancelling report null; the callback is then
            // dropped so DismissView cannot report again.
            if (ShowDoneButton)
            {
                _onItemSelectedCallback?.Invoke(null);
                _onItemSelectedCallback = null;
            }

            DismissView();
        }

        public void DismissView()
        {
            var selectedItems = GetSelectedItems().ToList();
            
            // Reports the current selection on close in only two cases. The first is multi-select
            // without a Done button, where closing confirms the choice. The second is when
            // unselecting is allowed and nothing is selected, so the caller learns the selection
            // was cleared. For example, single-select with AllowUnselect and one row selected
            // reports nothing here.
            if ((AllowMultiSelect && !ShowDoneButton) || (AllowUnselect && !selectedItems.Any()))
            {
                _onItemSelectedCallback?.Invoke(selectedItems);
            } 
            
            if (CurrentViewPresentationStyle == ViewPresentationStyle.Modal)
            {
                DismissModalView(TransitionAnimation.Slide);
            }
            else
            {
                PopViewFromWorkspace(TransitionAnimation.Slide);
            }
        }

        public void OnAddButtonPressed()
        {
            AddButtonPressed?.Invoke();
        }

        public void OnDoneButtonPressed()
        {
            // Passes the lazy query, so the callback sees the rows as they are when it enumerates
            // them.
            _onItemSelectedCallback?.Invoke(GetSelectedItems());
            DismissView();
        }

        public void OnItemTapped(SelectableItem selectedItem)
        {
            // When AllowUnselect is on, a tapped row that is already selected is simply cleared
            // and the view stays open, even in single-select.
            if (selectedItem.IsSelected && AllowUnselect)
            {
                selectedItem.IsSelected = false;
            }
            else
            {
                UpdateSelectedItem(selectedItem);
                // Single-select reports the tapped entity at once and closes; multi-select stays
                // open for more taps.
                if (!AllowMultiSelect)
                {
                    var selectedItems = new List<Entity>() { selectedItem.Entity };
                    _onItemSelectedCallback?.Invoke(selectedItems);
                    DismissView();
                }
            }
        }

        private void ClearSelection()
        {
            ItemSelections.ForEach(itemSelection =>
            {
                itemSelection.IsSelected = false;
            });
        }

        private void UpdateSelectedItem(SelectableItem selectedItem)
        {
            // Multi-select flips only the tapped row, while single-select selects the tapped row
            // and clears every other, matched with Equals. For example, with rows A, B, C, A
            // selected and C tapped: multi-select leaves A and C selected, single-select leaves
            // only C.
            if (AllowMultiSelect)
            {
                ItemSelections.ForEach(itemSelection =>
                {
                    if (itemSelection.Equals(selectedItem))
                    {
                        itemSelection.IsSelected = !itemSelection.IsSelected;
                    }
                });
            }
            else
            {
                ItemSelections.ForEach(itemSelection => { itemSelection.IsSelected = itemSelection.Equals(selectedItem); });
            }

            RaisePropertyChanged(nameof(DoneButtonEnabled));
        }

        /// <summary>
        /// Returns a deferred query over the current rows, so each enumeration reflects the
        /// selection at that moment.
        /// </summary>
        protected IEnumerable<Entity> GetSelectedItems()
        {
            return _itemSelections
                    .Where(e => e.IsSelected)
                    .Select(e => e.Entity);
        }

        protected override bool ShouldSendScreenData() => false;
    }
}
