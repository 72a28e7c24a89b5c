/*
 * Describes one list section for SectionRecyclerAdapter: its items, how it looks when empty, a
 * factory and a binder for item views, a click action, and a header. The header is either a view
 * set from outside or a default ContentHolder that UpdateHeaderView rebuilds. The default is a
 * two-button layout when either button flag is on, else a text header when HeaderString is
 * non-empty, else empty. Button text and visibility and the header text follow the section's own
 * properties through bindings. Section<TEntity> starts with an observable collection and keeps one
 * collection-changed handler attached to the current source.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Android.Content;
using Android.Views;

namespace JalneTia
{
    /// <summary>
    /// Holds one section's items and header settings. The header view is rebuilt from these
    /// settings when the section is built and whenever HeaderString or a button flag changes.
    /// </summary>
    public class Section : INotifyPropertyChanged, IBindings, IUnbind
    {
        #region Fields

        /// <summary>
        /// Hint and button texts start from shared app strings until they are set.
        /// </summary>
        private string _noItemsHint = AppStrings.NoItems;
        private string _addButtonText = AppStrings.New;
        private string _secondaryButtonText = AppStrings.New;

        /// <summary>
        /// Kept so header views can be built on every rebuild.
        /// </summary>
        private Android.Content.Context _context;
        private string _headerString;
        private bool _showNoItemsHintIfNoItems;
        private bool _hideSectionHeadersIfEmpty;
        private bool _showAddButton;
        private bool _showSecondaryButton;
        /// <summary>
        /// Header set from outside; while it is null, HeaderView returns the rebuilt default.
        /// </summary>
        private ContentHolder _headerView;
        private Action<ListAccessoryView, Entity> _bindListItem;

        // Default View Elements.
        private ContentHolder _defaultHeaderView;
        private ListTextView _headerTextView;
        private Button _primaryButton;
        private Button _secondaryButton;
        private ContentHolder _buttonDivider;

        #endregion

        #region Events

        /// <summary>
        /// Raised from the header buttons' Click handlers, which are moved to the new pair of
        /// buttons on every rebuild.
        /// </summary>
        public event Action AddButtonClick;
        public event Action SecondaryButtonClick;
        public Action<ListAccessoryView> ItemClickAction;

        #endregion

        #region Properties

        public string HeaderString
        {
            get { return _headerString; }
            set
            {
                if (_headerString == value)
                    return;
                _headerString = value;
                RaisePropertyChanged();
                RaisePropertyChanged("ShouldShowHeader");
                // HeaderString changes and button toggles rebuild the header.
                UpdateHeaderView();
                // Raised after the rebuild so listeners read the new default view object.
                RaisePropertyChanged("HeaderView");
            }
        }

        public bool ShowNoItemsHintIfNoItems
        {
            get { return _showNoItemsHintIfNoItems; }
            set
            {
                if (_showNoItemsHintIfNoItems == value)
                    return;
                _showNoItemsHintIfNoItems = value;
                RaisePropertyChanged();
            }
        }

        public string NoItemsHint
        {
            get { return _noItemsHint; }
            set
            {
                if (_noItemsHint == value)
                    return;

                _noItemsHint = value;
                RaisePropertyChanged();
            }
        }

        public bool HideSectionHeadersIfEmpty
        {
            get { return _hideSectionHeadersIfEmpty; }
            set
            {
                if (_hideSectionHeadersIfEmpty == value)
                    return;
                _hideSectionHeadersIfEmpty = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Plain storage here; Section&lt;TEntity&gt; overrides it to move its change handler
        /// between sources.
        /// </summary>
        public virtual IEnumerable ItemSource { get; set; }

        public bool ShowAddButton
        {
            get { return _showAddButton; }
            set
            {
                if (_showAddButton == value)
                    return;
                _showAddButton = value;
                UpdateHeaderView();
                RaisePropertyChanged("HeaderView");
                RaisePropertyChanged();
                RaisePropertyChanged("ShouldShowHeader");
                RaisePropertyChanged("ShouldShowButtonDivider");
            }
        }

        public string AddButtonText
        {
            get { return _addButtonText; }
            set
            {
                if (_addButtonText == value)
                    return;
                _addButtonText = value;
                RaisePropertyChanged();
            }
        }

        public bool ShowSecondaryButton
        {
            get { return _showSecondaryButton; }
            set
            {
                if (_showSecondaryButton == value)
                    return;

                _showSecondaryButton = value;
                UpdateHeaderView();
                RaisePropertyChanged("HeaderView");
                RaisePropertyChanged();
                RaisePropertyChanged("ShouldShowHeader");
                RaisePropertyChanged("ShouldShowButtonDivider");
            }
        }

        public string SecondaryButtonText
        {
            get { return _secondaryButtonText; }
            set
            {
                if (_secondaryButtonText == value)
                    return;
                _secondaryButtonText = value;
                RaisePropertyChanged();
            }
        }

        public ContentHolder HeaderView
        {
            // After construction this never returns null, because a default view always exists.
            // The adapter therefore always gives such a section a header row, empty when it has no
            // text or buttons, unless HideSectionHeadersIfEmpty hides the row for an empty
            // section.
            get { return _headerView ?? _defaultHeaderView; }
            set
            {
                if (_headerView == value)
                    return;

                _headerView = value;
                RaisePropertyChanged();
            }
        }

        public Action<ListAccessoryView, Entity> BindListItem
        {
            get { return _bindListItem; }
            set
            {
                // Raises PropertyChanged even when the same delegate is assigned again.
                _bindListItem = value;
                RaisePropertyChanged();
            }
        }

        public bool ShouldShowHeader
        {
            // True when either button is on or the header text is non-empty; HeaderView itself is
            // not checked.
            get { return ShowAddButton || ShowSecondaryButton || !string.IsNullOrEmpty(HeaderString); }
        }

        public bool ShouldShowButtonDivider
        {
            // The divider between the two buttons is shown only when both are.
            get { return ShowAddButton && ShowSecondaryButton; }
        }

        #endregion

        #region Constructors

        public Section(Context context)
        {
            _context = context;
            Bindings = new BindingCollection(this);
            LegacyBindings = new LegacyBindingCollection(this);
            // Builds the first default header here, so HeaderView is usable as soon as the section
            // exists.
            Initialize();
        }

        #endregion

        #region Setup

        private void Initialize()
        {
            UpdateHeaderView();
        }
        
        private void RaiseAddButtonClick(object sender, EventArgs eventArgs)
        {
            if (AddButtonClick != null)
                AddButtonClick();
        }

        private void RaiseSecondaryButtonClick(object sender, EventArgs eventArgs)
        {
            if (SecondaryButtonClick != null)
                SecondaryButtonClick();
        }

        #endregion

        /// <summary>
        /// Detaches the old buttons first so their bindings and click handlers stop acting on this
        /// section, then builds a new ContentHolder. The buttons win over HeaderString, so with
        /// either button on the default header shows no text.
        /// </summary>
        private void UpdateHeaderView()
        {
            UnbindButtons();

            _defaultHeaderView = new ContentHolder(_context)
            {
                LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent,
                    ViewGroup.LayoutParams.WrapContent)
            };

            if (ShowAddButton || ShowSecondaryButton)
            {
                SetupListButtons();
            }
            else if (!string.IsNullOrEmpty(HeaderString))
            {
                SetupTextHeader();
            }
        }

        private void UnbindButtons()
        {
            // Removing a Click handler that was never attached has no effect, so this is harmless
            // before the first button setup.
            if (_primaryButton != null)
            {
                _primaryButton.Unbind();
                _primaryButton.Click -= RaiseAddButtonClick;
            }
            
            if (_secondaryButton != null)
            {
                _secondaryButton.Unbind();
                _secondaryButton.Click -= RaiseSecondaryButtonClick;
            }
        }

        /// <summary>
        /// Inflates the shared multi-button layout and sets up both buttons every time; their
        /// Visibility bindings show only those whose flag is on. Both use the AddItem system button
        /// type.
        /// </summary>
        private void SetupListButtons()
        {
            // Setup Multi-Button Header.
            var multiButtonContent = (_context.GetSystemService("layout_inflater") as LayoutInflater)
                .Inflate(Resource.Layout.SectionContentHolderMultiButtonLayout, null);

            _defaultHeaderView.SetContentView(multiButtonContent);

            // Setup Button Actions.
            _primaryButton = _defaultHeaderView.FindViewById<Button>(Resource.Id.btnAdd);
            _primaryButton.Bindings.Add("Text", this, "AddButtonText");
            _primaryButton.Bindings.Add("Visibility", this, "ShowAddButton", BindingMode.OneWay, new ViewStatesFromBooleanConverter());
            _primaryButton.SystemButtonType = SystemButtonType.AddItem;
            _primaryButton.Click += RaiseAddButtonClick;

            _secondaryButton = _defaultHeaderView.FindViewById<Button>(Resource.Id.btnSecondaryButton);
            _secondaryButton.Bindings.Add("Text", this, "SecondaryButtonText");
            _secondaryButton.Bindings.Add("Visibility", this, "ShowSecondaryButton", BindingMode.OneWay, new ViewStatesFromBooleanConverter());
            _secondaryButton.SystemButtonType = SystemButtonType.AddItem;
            _secondaryButton.Click += RaiseSecondaryButtonClick;

            _buttonDivider = _defaultHeaderView.FindViewById<ContentHolder>(Resource.Id.addButtonDivider);
            _buttonDivider.Bindings.Add("Visibility", this, "ShouldShowButtonDivider", BindingMode.OneWay, new ViewStatesFromBooleanConverter());
        }

        private void SetupTextHeader()
        {
            _headerTextView = new TableViewSectionHeaderView(_context)
            {
                LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent,
                    ViewGroup.LayoutParams.WrapContent)
            };
            // The text header's Text is bound to HeaderString.
            _headerTextView.Bindings.Add("Text", this, "HeaderString");

            _defaultHeaderView.SetContentView(_headerTextView);
        }

        #region Property Changed

        public event PropertyChangedEventHandler PropertyChanged;

        private void RaisePropertyChanged([CallerMemberName] string propertyName = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        public void Unbind()
        {
            // Disposes the section's own binding collections.
            Bindings.Dispose();
            LegacyBindings.Dispose();
        }

        public BindingCollection Bindings { get; private set; }
        public LegacyBindingCollection LegacyBindings { get; private set; }

        /// <summary>
        /// Factory the adapter calls for each new item row of this section; a null result makes the
        /// adapter throw.
        /// </summary>
        public Func<Context, ListAccessoryView> CreateItem { get; set; }
    }

    /// <summary>
    /// Typed section whose ItemSource starts as an empty FastObservableCollection&lt;TEntity&gt;.
    /// </summary>
    public class Section<TEntity> : Section where TEntity : Entity
    {
        #region Fields

        private NotifyCollectionChangedEventHandler _collectionChangedHandler;

        #endregion

        #region Properties

        private IEnumerable _itemSource = new FastObservableCollection<TEntity>();
        public override IEnumerable ItemSource
        {
            get { return _itemSource; }
            set
            {
                if (_itemSource == value)
                    return;

                // Moves the handler from the old source to the new one when each raises collection
                // changes; removing or adding a null handler has no effect.
                var oldCollection = _itemSource as INotifyCollectionChanged;
                if (oldCollection != null) oldCollection.CollectionChanged -= CollectionChangedHandler;

                // The base property is kept in step, so reads through either one agree.
                base.ItemSource = _itemSource = value;

                var newCollection = _itemSource as INotifyCollectionChanged;
                if (newCollection != null) newCollection.CollectionChanged += CollectionChangedHandler;
            }
        }

        #endregion

        #region Constructors

        public Section(Context context)
            : base(context)
        {
        }

        #endregion

        public NotifyCollectionChangedEventHandler CollectionChangedHandler
        {
            get { return _collectionChangedHandler; }
            set
            {
                // Detaches the previous handler before attaching the new one, so repeated
                // assignment never leaves two handlers attached. This happens only when the
                // current source is a FastObservableCollection<TEntity>. Any other observable
                // source gets the handler the next time ItemSource is set.
                var observableSource = ItemSource as FastObservableCollection<TEntity>;
                if (observableSource != null && _collectionChangedHandler != null)
                {
                    observableSource.CollectionChanged -= _collectionChangedHandler;
                }

                _collectionChangedHandler = value;

                if (observableSource != null && _collectionChangedHandler != null)
                {
                    observableSource.CollectionChanged += _collectionChangedHandler;
                }
            }
        }
    }
}
