using System;
using System.Collections;
using System.Linq;
using Android.Content;
using Android.Views;

namespace JalneTia
{
    /// <summary>
    /// A searchable pick list that also offers adding: a button with the typed search text, and,
    /// when the source holds no items at all (empty search, no results), a "none exist" panel with
    /// a title, a subtext and an add button in place of the list.
    /// </summary>
    public class ListSearchablePickListV2 : ListSearchablePickList
    {
        private ContentHolder _contentHolder;
        private View _listContent;
        private TextWithButtonView _noneExistView;
        private bool _buttonWithSearchTextInitialized;
        private object _selectedItemAtPush;

        public event EventHandler NoneExistAddButtonTap;

        public bool IsNoneExistVisible { get; set; }
        public string NoneExistTitle { get; set; }
        public string NoneExistSubtext { get; set; }
        public string NoneExistAddButtonText { get; set; }

        /// <summary>
        /// Shows an add button carrying the typed text (ButtonWithSearchTextCaption with {0}) above
        /// the results; it needs the table list (Feature.ZenithTableListView).
        /// </summary>
        public bool IsButtonWithSearchTextVisible
        {
            get { return IsButtonWithSearchTextEnabled; }
            set
            {
                IsButtonWithSearchTextEnabled = value;
                if (value && !_buttonWithSearchTextInitialized && FeatureToggleHelper.IsFeatureEnabled(Feature.ZenithTableListView))
                {
                    _buttonWithSearchTextInitialized = true;
                    InitializeButtonWithSearchText();
                }
            }
        }

        public ListSearchablePickListV2(Context context, string labelText) : base(context, labelText)
        {
        }

        public ListSearchablePickListV2(Context context) : base(context)
        {
        }

        /// <summary>
        /// Pops the picker; with withCancel the selection is put back to what it was when the picker
        /// opened.
        /// </summary>
        public new void PopFromWorkspace(bool withCancel = false)
        {
            base.PopFromWorkspace(true);
            if (withCancel)
                SelectedItem = _selectedItemAtPush;
        }

        protected override void OnPushOnToWorkspace(IWorkspace workspace)
        {
            _selectedItemAtPush = SelectedItem;
            base.OnPushOnToWorkspace(workspace);
        }

        protected override void ConfigureDialog(ToolBar toolBar, ContentHolder contentHolder)
        {
            base.ConfigureDialog(toolBar, contentHolder);
            _contentHolder = contentHolder;
            _listContent = contentHolder.ContentView;
        }

        protected override void UpdateList(IEnumerable items)
        {
            base.UpdateList(items);
            if (_contentHolder == null)
                return;

            bool noneExist = IsNoneExistVisible && string.IsNullOrEmpty(SearchText) && items != null && !items.Cast<object>().Any();
            if (noneExist)
            {
                _contentHolder.SetContentView(GetNoneExistView());
            }
            else if (_contentHolder.ContentView != _listContent)
            {
                _contentHolder.SetContentView(_listContent);
            }
        }

        private View GetNoneExistView()
        {
            if (_noneExistView == null)
            {
                _noneExistView = new TextWithButtonView(Context);
                _noneExistView.Tap += (s, e) => NoneExistAddButtonTap?.Invoke(this, EventArgs.Empty);
            }
            _noneExistView.Text = NoneExistTitle;
            _noneExistView.Subtext = NoneExistSubtext;
            _noneExistView.ButtonText = NoneExistAddButtonText;
            return _noneExistView;
        }
    }
}
