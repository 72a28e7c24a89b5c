/*
 * RecyclerView subclass that owns a RecyclerAdapter and gives it a LinearLayoutManager, a divider
 * decoration and a default header. The default header is inflated from list_header_layout and
 * holds a primary button, a secondary button and a divider between them. Bind links adapter
 * properties to this view's properties, and button text and visibility to the button settings.
 * Unbind clears those bindings and detaches the click handlers, so callers pair the two. The
 * computed ShouldShowHeader, ShouldShowFooter and ShouldShowButtonDivider flags are re-announced
 * whenever one of their inputs changes, which lets the adapter and buttons follow them.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Math = System.Math;

namespace JalneTia
{
    public class RecyclerListView<TEntity, TItemView> : RecyclerView, INotifyPropertyChanged, IBindings, IUnbind
    where TEntity : Entity
    where TItemView : ListItemView
    {
        private RecyclerAdapter<TEntity, TItemView> _adapter;

        private bool _showNoItemsHintIfNoItems;
        /// <summary>
        /// Hint and button labels start from AppStrings values until a caller replaces them.
        /// </summary>
        private string _noItemsHint = AppStrings.NoItems;
        private bool _showAddButton;
        private string _addButtonText = AppStrings.New;
        private bool _showSecondaryButton;
        private bool _showFooter;
        private string _secondaryButtonText = AppStrings.New;
        private ContentHolder _headerView;
        private ContentHolder _footerView;
        private Action<TItemView, TEntity> _bindListItem;

        public BindingCollection Bindings { get; private set; }
        public LegacyBindingCollection LegacyBindings { get; private set; }

        /// <summary>
        /// The private setter also installs the adapter on the RecyclerView, so assigning Adapter
        /// is the only step needed to attach it.
        /// </summary>
        public RecyclerAdapter<TEntity, TItemView> Adapter
        {
            get => _adapter;
            private set
            {
                _adapter = value;
                SetAdapter(_adapter);
            }
        }

        /// <summary>
        /// Passes straight through to the adapter, whose setter swaps null for an empty list,
        /// refreshes and scrolls to the top.
        /// </summary>
        public System.Collections.Generic.IEnumerable<TEntity> Items { get => Adapter.Items; set => Adapter.Items = value; }

        public event Action AddButtonClick;
        public event Action SecondaryButtonClick;

        public bool ShowNoItemsHintIfNoItems
        {
            get { return _showNoItemsHintIfNoItems; }
            set
            {
                if (_showNoItemsHintIfNoItems == value)
                {
                    return;
                }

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
                {
                    return;
                }

                _noItemsHint = value;
                RaisePropertyChanged();
            }
        }

        public bool ShowAddButton
        {
            get { return _showAddButton; }
            set
            {
                if (_showAddButton == value)
                {
                    return;
                }

                _showAddButton = value;
                RaisePropertyChanged();
                // The header and divider flags are derived from this value, so their change
                // notices are raised too, letting bound views and the adapter's ShowHeader re-read
                // them.
                RaisePropertyChanged(nameof(ShouldShowHeader));
                RaisePropertyChanged(nameof(ShouldShowButtonDivider));
            }
        }

        public string AddButtonText
        {
            get { return _addButtonText; }
            set
            {
                if (_addButtonText == value)
                {
                    return;
                }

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
                {
                    return;
                }

                _showSecondaryButton = value;
                RaisePropertyChanged();
                RaisePropertyChanged(nameof(ShouldShowHeader));
                RaisePropertyChanged(nameof(ShouldShowButtonDivider));
            }
        }

        public bool ShowFooter
        {
            get { return _showFooter; }
            set
            {
                if (_showFooter == value)
                {
                    return;
                }

                _showFooter = value;
                RaisePropertyChanged();
                RaisePropertyChanged(nameof(ShouldShowFooter));
            }
        }

        public string SecondaryButtonText
        {
            get { return _secondaryButtonText; }
            set
            {
                if (_secondaryButtonText == value)
                {
                    return;
                }

                _secondaryButtonText = value;
                RaisePropertyChanged();
            }
        }

        private ContentHolder _defaultHeaderView;
        private Button _primaryButton;
        private Button _secondaryButton;
        private ContentHolder _buttonDivider;

        public ContentHolder HeaderView
        {
            // Falls back to the inflated default header when no custom header is set. The setter
            // compares against the custom field only, so assigning null restores the default.
            get => _headerView ?? _defaultHeaderView;
            set
            {
                if (_headerView == value)
                {
                    return;
                }

                _headerView = value;
                RaisePropertyChanged();
            }
        }

        public ContentHolder FooterView
        {
            get => _footerView;
            set
            {
                if (_footerView == value)
                {
                    return;
                }

                _footerView = value;
                RaisePropertyChanged();
                RaisePropertyChanged(nameof(ShouldShowFooter));
            }
        }

       
        public Action<TItemView, TEntity> BindListItem
        {
            get => _bindListItem;
            // The callback is also pushed to an existing adapter, because Initialize copied
            // BindListItem while it was still null.
            set { _bindListItem = value; if (Adapter != null) { Adapter.BindListItem = _bindListItem; } RaisePropertyChanged(); }
        }

        /// <summary>
        /// A footer row is requested only when the flag is on and a footer view exists. For
        /// example, ShowFooter true with FooterView null still gives false.
        /// </summary>
        public bool ShouldShowFooter => ShowFooter && FooterView != null;
        public bool ShouldShowHeader => ShowAddButton || ShowSecondaryButton;
        /// <summary>
        /// The divider appears only when both buttons show, so two buttons get a divider and a
        /// single button does not.
        /// </summary>
        public bool ShouldShowButtonDivider => ShowAddButton && ShowSecondaryButton;

        public event PropertyChangedEventHandler PropertyChanged;
        public Action<TItemView> ItemClickAction;

        /// <summary>
        /// Every constructor runs Initialize, so the bindings, layout manager, default header and
        /// adapter exist before any property is used.
        /// </summary>
        protected RecyclerListView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { Initialize(); }
        public RecyclerListView(Context context) : base(context) { Initialize(); }
        public RecyclerListView(Context context, IAttributeSet attrs) : base(context, attrs) { Initialize(); }
        public RecyclerListView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { Initialize(); }

        protected void Initialize()
        {
            Bindings = new BindingCollection(this);
            LegacyBindings = new LegacyBindingCollection(this);

            this.SetBackgroundColor(ColorHelper.TableViewBackgroundColor);

            // The layout manager is created first and handed to the adapter below, because the
            // adapter scrolls through it whenever Items is assigned.
            var layoutManager = new LinearLayoutManager(Context);
            SetLayoutManager(layoutManager);

            var divider = new DividerItemDecoration(Context, layoutManager.Orientation);
            AddItemDecoration(divider);

            _defaultHeaderView = new ContentHolder(Context)
            {
                LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent),
            };

            _defaultHeaderView.SetContentView(((LayoutInflater)Context.GetSystemService("layout_inflater")).Inflate(Resource.Layout.list_header_layout, null));
            _defaultHeaderView.SetBackgroundColor(ColorHelper.TableViewBackgroundColor);


            // Created with null items, which the adapter turns into an empty list.
            Adapter = new RecyclerAdapter<TEntity, TItemView>(null)
            {
                LayoutManager = layoutManager,
                BindListItem = BindListItem
            };

            // These lookups can return null if the layout lacks the ids, and the Bind helpers skip
            // any view that is null.
            _primaryButton = _defaultHeaderView.FindViewById<Button>(Resource.Id.button_add);
            _secondaryButton = _defaultHeaderView.FindViewById<Button>(Resource.Id.button_secondary);
            _buttonDivider = _defaultHeaderView.FindViewById<ContentHolder>(Resource.Id.button_divider);
        }

        /// <summary>
        /// The optional sender and args let this method serve directly as a Click handler and also
        /// be called with no arguments.
        /// </summary>
        private void RaiseAddButtonClick(object sender = null, EventArgs eventArgs = null)
        {
            AddButtonClick?.Invoke();
        }

        private void RaiseSecondaryButtonClick(object sender = null, EventArgs eventArgs = null)
        {
            SecondaryButtonClick?.Invoke();
        }

        void InvokeItemClick(TItemView itemView)
        {
            // The row view's LogAction runs before the click is forwarded to ItemClickAction.
            itemView.LogAction();
            ItemClickAction?.Invoke(itemView);
        }

        /// <summary>
        /// Each call adds the bindings and click handlers again, so calling Bind twice without
        /// Unbind would fire the handlers twice.
        /// </summary>
        public void Bind()
        {
            BindAdapter();
            BindPrimaryButton();
            BindSecondaryButton();
            BindButtonDivider();
        }

        void BindAdapter()
        {
            if (Adapter == null || Adapter?.Bindings == null)
            {
                return;
            }

            Adapter.ItemClick += InvokeItemClick;
            // Links the adapter's header, footer, hint and content properties to this view's
            // counterparts. After this, changes to ShowAddButton, FooterView and the like reach
            // the adapter through PropertyChanged.
            Adapter.Bindings.Add(nameof(RecyclerAdapter<TEntity, TItemView>.ShowHeader), this, nameof(RecyclerListView<TEntity, TItemView>.ShouldShowHeader), BindingMode.TwoWay);
            Adapter.Bindings.Add(nameof(RecyclerAdapter<TEntity, TItemView>.ShowFooter), this, nameof(RecyclerListView<TEntity, TItemView>.ShouldShowFooter), BindingMode.TwoWay);
            Adapter.Bindings.Add(nameof(RecyclerAdapter<TEntity, TItemView>.ShowNoItemsHintIfNoItems), this, nameof(RecyclerListView<TEntity, TItemView>.ShowNoItemsHintIfNoItems), BindingMode.TwoWay);
            Adapter.Bindings.Add(nameof(RecyclerAdapter<TEntity, TItemView>.NoItemsHint), this, nameof(RecyclerListView<TEntity, TItemView>.NoItemsHint), BindingMode.TwoWay);
            Adapter.Bindings.Add(nameof(RecyclerAdapter<TEntity, TItemView>.Header), this, nameof(RecyclerListView<TEntity, TItemView>.HeaderView), BindingMode.TwoWay);
            Adapter.Bindings.Add(nameof(RecyclerAdapter<TEntity, TItemView>.Footer), this, nameof(RecyclerListView<TEntity, TItemView>.FooterView), BindingMode.TwoWay);
        }

        void BindPrimaryButton()
        {
            if (_primaryButton == null || _primaryButton?.Bindings == null)
            {
                return;
            }

            _primaryButton.Bindings.Add(nameof(Button.Text), this, nameof(RecyclerListView<TEntity, TItemView>.AddButtonText));
            // Visibility follows ShowAddButton through the boolean-to-ViewStates converter.
            _primaryButton.Bindings.Add(nameof(Button.Visibility), this, nameof(RecyclerListView<TEntity, TItemView>.ShowAddButton), BindingMode.Default, new ViewStatesFromBooleanConverter());
            _primaryButton.SystemButtonType = SystemButtonType.AddItem;
            _primaryButton.Click += RaiseAddButtonClick;
        }

        void BindSecondaryButton()
        {
            if (_secondaryButton == null || _secondaryButton?.Bindings == null)
            {
                return;
            }

            _secondaryButton.Bindings.Add(nameof(Button.Text), this, nameof(RecyclerListView<TEntity, TItemView>.SecondaryButtonText));
            _secondaryButton.Bindings.Add(nameof(Button.Visibility), this, nameof(RecyclerListView<TEntity, TItemView>.ShowSecondaryButton), BindingMode.Default, new ViewStatesFromBooleanConverter());
            // Both buttons use the AddItem system type, and only their text and click events
            // differ.
            _secondaryButton.SystemButtonType = SystemButtonType.AddItem;
            _secondaryButton.Click += RaiseSecondaryButtonClick;
        }

        void BindButtonDivider()
        {
            if (_buttonDivider == null || _buttonDivider?.Bindings == null)
            {
                return;
            }
            
            _buttonDivider.Bindings.Add(nameof(_buttonDivider.Visibility), this, nameof(RecyclerListView<TEntity, TItemView>.ShouldShowButtonDivider), BindingMode.Default, new ViewStatesFromBooleanConverter());
        }

        public void Unbind()
        {
            Bindings?.Clear();
            // Clears the bindings on the adapter and buttons as well as this view's own, because
            // Bind registered them there.
            Adapter?.Bindings?.Clear();
            _buttonDivider?.Bindings?.Clear();
            _primaryButton?.Bindings?.Clear();
            _secondaryButton?.Bindings?.Clear();

            UnbindListeners();
        }

        void RaisePropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Unbind runs first so no binding or handler is left attached before the
                // collections are disposed.
                Unbind();
                Bindings.Dispose();
                LegacyBindings.Dispose();
                Adapter.Bindings.Dispose();
            }

            base.Dispose(disposing);
        }

        void UnbindListeners()
        {
            if (Adapter != null)
            {
                Adapter.ItemClick -= InvokeItemClick;
            }

            _primaryButton.Click -= RaiseAddButtonClick;
            _secondaryButton.Click -= RaiseSecondaryButtonClick;
        }

        public void ScrollToTop()
        {
            // Goes through the adapter's LayoutManager, which is the same instance Initialize
            // installed on this view.
            Adapter.LayoutManager.ScrollToPositionWithOffset(0, 0);
        }
    }
}
