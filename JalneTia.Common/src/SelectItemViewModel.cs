/*
 * A generic picker that lists items of type T as ItemSelection entries and hands the chosen items
 * to a callback. It can present itself in the workspace, as a popover or modally. BeginSelectItems
 * stores the item source and the callback, builds the list and shows the view.
 * SelectItemsCompleted, SelectSingleItemCompleted and CancelSelectItems all end in
 * FinishedSelectedItem, which checks the select-none rule, dismisses the view and calls back.
 * OnDismissViewRequested turns an outside dismissal into a completion, so closing the view also
 * reports a result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Mellatra.Core.Infrastructure;

namespace JalneTia
{
    public class SelectItemViewModel<T> : ViewModel
    {
        string _caption;
        string _itemDisplayMember;
        bool _allowBack;
        bool _allowCancel;
        /// <summary>
        /// Backing field for ReturnNullOnCancel; when true, a cancel passes null to the callback
        /// instead of an empty array.
        /// </summary>
        public bool _returnNullOnCancel = false;

        protected Action<IEnumerable<T>> ItemSelectedCallback { get; private set; }

        public FastObservableCollection<ItemSelection<T>> ItemSelections
        {
            get;
        } = new FastObservableCollection<ItemSelection<T>>();

        public string Caption
        {
            get => _caption;
            protected set { _caption = value; }
        }

        public string ItemDisplayMember
        {
            get => _itemDisplayMember;
        }

        public bool AllowBack
        {
            get => _allowBack;
            set
            {
                if (_allowBack == value)
                    return;
                _allowBack = value;
                // Back and Cancel are mutually exclusive: turning one on turns the other off, and
                // the early return on an unchanged value stops the two setters from calling each
                // other endlessly.
                if (value && AllowCancel)
                    AllowCancel = false;
            }
        }

        public bool AllowCancel
        {
            get => _allowCancel;
            set
            {
                if (_allowCancel == value)
                    return;
                _allowCancel = value;
                if (value && AllowBack)
                    AllowBack = false;
            }
        }

        public bool ReturnNullOnCancel
        {
            get => _returnNullOnCancel;
            set
            {
                if (_returnNullOnCancel == value)
                    return;
                _returnNullOnCancel = value;
            }
        }

        public bool AllowMultiSelect { get; set; }
        public bool AllowSelectNone { get; set; }
        public bool AllowAddNew { get; set; }

        public bool ShowNoItemsCaption { get; set; }
        public bool ShowNoItemsAccessory { get; set; }
        public bool ShowSelectionHighlightColour { get; set; }

        public string NoItemsCaption { get; set; }

        public bool PresentViewWithAnimation { get; set; }
        public bool DismissViewWithAnimation { get; set; }

        public bool DismissViewOnSelectItem { get; set; }

        public bool HighlightItemTitle { get; set; }

        public bool HasNextStep { get; set; }

        public event EventHandler AddNew;

        public event EventHandler ViewAppeared;

        protected Func<IEnumerable<T>> AllEntitiesFunc { get; set; }

        public SelectItemViewModel(IWorkspace workspace) : base(workspace)
        {
            // Defaults are single selection, an empty selection allowed, animated presentation and
            // dismissal, and dismissal after a choice; the workspace style is used unless the
            // parameterless constructor overrides it.
            AllowMultiSelect = false;
            AllowSelectNone = true;
            AllowBack = false;
            AllowCancel = false;
            AllowAddNew = false;
            ShowNoItemsCaption = false;
            ShowSelectionHighlightColour = false;
            NoItemsCaption = AppStrings.NoResults;
            PresentViewWithAnimation = true;
            DismissViewWithAnimation = true;
            DismissViewOnSelectItem = true;
            HighlightItemTitle = false;
            PresentationStyle = ViewPresentationStyle.Workspace;
        }

        public SelectItemViewModel() : this(null)
        {
            // Without a workspace the picker is shown as a popover; this runs after the chained
            // constructor has already set the workspace style.
            PresentationStyle = ViewPresentationStyle.Popover;
        }

        /// <summary>
        /// For subclasses that handle the choice in FinishedSelectedItem: nothing preselected and
        /// no callback.
        /// </summary>
        public void BeginSelectItems(Func<IEnumerable<T>> allEntitiesFunc, string pageTitle)
        {
            BeginSelectItems(allEntitiesFunc, null, pageTitle, null, null);
        }

        public virtual void BeginSelectItems(Func<IEnumerable<T>> allEntitiesFunc, IEnumerable<T> selectedEntities, string caption, string itemDisplayMember, Action<IEnumerable<T>> callback)
        {
            AllEntitiesFunc = allEntitiesFunc;
            // The list is built from allEntitiesFunc before the caption and callback are stored; a
            // presentation style outside the three handled cases presents nothing.
            RefreshList(selectedEntities);
            _caption = caption;
            _itemDisplayMember = itemDisplayMember;
            ItemSelectedCallback = callback;

            TransitionAnimation animation = PresentViewWithAnimation ? TransitionAnimation.Slide : TransitionAnimation.None;

            switch (PresentationStyle)
            {
                case ViewPresentationStyle.Workspace:
                    PushViewOnToWorkspace(animation);
                    break;
                case ViewPresentationStyle.Popover:
                    PresentPopover(isAnimated: PresentViewWithAnimation);
                    break;
                case ViewPresentationStyle.Modal:
                    PresentModalView(animation);
                    break;
            }
        }

        protected virtual void RefreshList(IEnumerable<T> selectedEntities)
        {
            // An entity starts selected only when selectedEntities is non-null and contains it; a
            // null selection list leaves every item unselected.
            ItemSelections.Fill(AllEntitiesFunc()?.Select(e => new ItemSelection<T>(e, selectedEntities != null && selectedEntities.Contains(e))));
        }

        public void Refresh()
        {
            // Re-reads the item source and re-ticks the items that equal those currently ticked,
            // so a refreshed entity stays selected only if it compares equal to the old one.
            RefreshList(GetSelectedItems());
        }

        public void SelectItemsCompleted(bool cancelled)
        {
            var selectedItems = GetSelectedItems();
            FinishedSelectedItem(selectedItems, cancelled);
        }

        public void SelectSingleItemCompleted(T selectedItem, bool cancelled)
        {
            // The list always holds exactly one element, even when selectedItem is the default
            // value, so the select-none check in FinishedSelectedItem never rejects it.
            var items = new List<T>() { selectedItem };
            FinishedSelectedItem(items, cancelled);
        }

        protected virtual async void FinishedSelectedItem(List<T> selectedItems, bool cancelled)
        {
            // Confirming an empty selection when AllowSelectNone is false only shows an alert and
            // keeps the view open; a cancel is never rejected.
            if (!cancelled && !AllowSelectNone && !selectedItems.Any())
            {
                Alert(AppStrings.NoneSelectedErrorMessage);
            }
            else
            {
                // With DismissViewOnSelectItem off, a confirmed choice reaches the callback but
                // the view stays on screen; a cancel always dismisses.
                if (cancelled || DismissViewOnSelectItem)
                    await DismissCurrentViewAsync();

                if (cancelled)
                {
                    // A cancel gives the callback either null or an empty array, depending on
                    // ReturnNullOnCancel; only null lets a caller tell a cancel apart from an
                    // empty confirmed choice.
                    if (_returnNullOnCancel)
                    {
                        ItemSelectedCallback?.Invoke(null);
                    }
                    else
                    {
                        ItemSelectedCallback?.Invoke(new T[0]);
                    }
                }
                else
                {
                    ItemSelectedCallback?.Invoke(selectedItems);
                }
            }
        }

        /// <summary>
        /// Synchronous counterpart of DismissCurrentViewAsync, choosing the same transition from
        /// DismissViewWithAnimation and PresentationStyle.
        /// </summary>
        protected void DismissCurrentView()
        {
            TransitionAnimation animation = DismissViewWithAnimation ? TransitionAnimation.Slide : TransitionAnimation.None;

            switch (PresentationStyle)
            {
                case ViewPresentationStyle.Workspace:
                    PopViewFromWorkspace(animation);
                    break;
                case ViewPresentationStyle.Popover:
                    DismissPopover();
                    break;
                case ViewPresentationStyle.Modal:
                    DismissModalView(animation);
                    break;
            }
        }

        protected async Task DismissCurrentViewAsync()
        {
            TransitionAnimation animation = DismissViewWithAnimation ? TransitionAnimation.Slide : TransitionAnimation.None;

            switch (PresentationStyle)
            {
                case ViewPresentationStyle.Workspace:
                    await PopViewFromWorkspaceAsync(animation);
                    break;
                case ViewPresentationStyle.Popover:
                    DismissPopover();
                    break;
                case ViewPresentationStyle.Modal:
                    await DismissModalViewAsync(animation);
                    break;
            }
        }

        public void CancelSelectItems()
        {
            SelectItemsCompleted(true);
        }

        public void RaiseAddNew()
        {
            AddNew?.Invoke(this, EventArgs.Empty);
        }

        protected override bool OnDismissViewRequested(object requestor)
        {
            var hasOptions = AllowBack || AllowCancel;

            // A popover or modal picker that has no Back or Cancel option and needs a selection
            // refuses to close while nothing is selected.
            if (PresentationStyle != ViewPresentationStyle.Workspace && !hasOptions && !AllowSelectNone && !GetSelectedItems().Any())
                return false;

            // A dismissal requested by this view model itself is allowed to go ahead.
            if (requestor == this)
                return true;

            // Any other dismissal becomes a completion: it counts as a cancel when Back or Cancel
            // is offered, and otherwise confirms the current ticks. False is returned because
            // FinishedSelectedItem decides whether the view is dismissed.
            SelectItemsCompleted(hasOptions);

            return false;
        }

        protected List<T> GetSelectedItems()
        {
            return ItemSelections.Where(e => e.IsSelected).Select(e => e.Item).ToList();
        }

        protected override void OnShowView()
        {
            ViewAppeared?.Invoke(this, EventArgs.Empty);
        }

        protected override bool ShouldSendScreenData()
        {
            return false;
        }
    }

    /// <summary>
    /// Pairs one item with observable selected and done flags; the constructor writes the selected
    /// flag directly, so creating an entry raises no change for IsSelected.
    /// </summary>
    public class ItemSelection<T> : ObservableObject
    {
        bool _isSelected;
        bool _isDone;
        T _item;

        public bool IsSelected
        {
            get { return _isSelected; }
            set { SetProperty(ref _isSelected, value); }
        }

        public bool IsDone
        {
            get { return _isDone; }
            set { SetProperty(ref _isDone, value); }
        }

        public T Item
        {
            get { return _item; }
            private set { SetProperty(ref _item, value); }
        }

        public ItemSelection(T item, bool isSelected)
        {
            Item = item;
            _isSelected = isSelected;
        }
    }
}
