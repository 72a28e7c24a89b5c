/*
 * Sets up a RecyclerView with a vertical linear layout, dividers and a SectionRecyclerAdapter, and
 * passes its header and footer settings on to that adapter. Every constructor runs Initialize,
 * which builds the layout manager, a default multi-button header and the adapter. Initialize then
 * binds the adapter's ShowHeader, ShowFooter, Header and Footer one way to this view's
 * ShouldShowHeader, ShouldShowFooter, HeaderView and FooterView. The setters also raise
 * PropertyChanged for the ShouldShow names those bindings read. AddSection adds sections and wires
 * their item changes to a full adapter refresh.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using JalneTia.Anotations;
using JalneTia.Resources.Layout;

namespace JalneTia
{
    public class SectionRecyclerListView : RecyclerView, INotifyPropertyChanged, IBindings, IUnbind
    {
        #region Properties

        public BindingCollection Bindings { get; private set; }

        private SectionRecyclerAdapter _adapter;
        /// <summary>
        /// Setting the property also installs the adapter on the RecyclerView.
        /// </summary>
        public SectionRecyclerAdapter Adapter
        {
            get { return _adapter; }
            private set
            {
                _adapter = value;
                SetAdapter(_adapter);
            }
        }

        private bool _showFooter;
        public bool ShowFooter
        {
            get { return _showFooter; }
            set
            {
                if (_showFooter == value)
                    return;

                _showFooter = value;
                RaisePropertyChanged();
                RaisePropertyChanged("ShouldShowFooter");
            }
        }

        private bool _showHeader;
        public bool ShowHeader
        {
            get { return _showHeader; }
            set
            {
                if (_showHeader == value)
                    return;

                _showHeader = value;
                RaisePropertyChanged();
                RaisePropertyChanged("ShouldShowHeader");
            }
        }

        private ContentHolder _headerView;
        public ContentHolder HeaderView
        {
            // Falls back to the default header built in Initialize, so after construction
            // HeaderView is never null and ShouldShowHeader follows ShowHeader alone.
            get { return _headerView ?? _defaultHeaderView; }
            set
            {
                if (_headerView == value)
                    return;

                _headerView = value;
                RaisePropertyChanged();
                RaisePropertyChanged("ShouldShowHeader");
            }
        }

        private ContentHolder _footerView;
        private ContentHolder _defaultHeaderView;

        public ContentHolder FooterView
        {
            get { return _footerView; }
            set
            {
                if (_footerView == value)
                    return;

                _footerView = value;
                RaisePropertyChanged();
                RaisePropertyChanged("ShouldShowFooter");
            }
        }
        /// <summary>
        /// A footer row appears only when it is enabled and a footer view has been set; there is no
        /// default footer.
        /// </summary>
        public bool ShouldShowFooter
        {
            get { return ShowFooter && FooterView != null; }
        }
        public bool ShouldShowHeader
        {
            get { return ShowHeader && HeaderView != null; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Used when the runtime wraps an existing Java object. It runs Initialize too, so the
        /// adapter and bindings exist however the view is created.
        /// </summary>
        protected SectionRecyclerListView(nint javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public SectionRecyclerListView(Context context)
            : base(context)
        {
            Initialize();
        }

        public SectionRecyclerListView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            Initialize();
        }

        public SectionRecyclerListView(Context context, IAttributeSet attrs, int defStyle)
            : base(context, attrs, defStyle)
        {
            Initialize();
        }

        #endregion

        private void Initialize()
        {
            Bindings = new BindingCollection(this);
            SetBackgroundColor(ColorHelper.TableViewBackgroundColor);

            var manager = new LinearLayoutManager(Context);
            SetLayoutManager(manager);

            // The divider direction follows the layout manager's orientation.
            var divider = new DividerItemDecoration(Context, (int)manager.Orientation);
            AddItemDecoration(divider);

            _defaultHeaderView = new ContentHolder(Context)
            {
                LayoutParameters = new ViewGroup.LayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent)
            };
            var multiButtonContent = (Context.GetSystemService("layout_inflater") as LayoutInflater)
                .Inflate(Resource.Layout.SectionContentHolderMultiButtonLayout, null);
            _defaultHeaderView.SetContentView(multiButtonContent);
            _defaultHeaderView.SetBackgroundColor(ColorHelper.TableViewBackgroundColor);

            // The adapter starts with an empty section list. LayoutManager is set at once because
            // replacing Sections scrolls through it.
            Adapter = new SectionRecyclerAdapter(null) { LayoutManager = manager };
            // OneWay pushes this view's derived values into the adapter's properties.
            Adapter.Bindings.Add("ShowHeader", this, "ShouldShowHeader", BindingMode.OneWay);
            Adapter.Bindings.Add("ShowFooter", this, "ShouldShowFooter", BindingMode.OneWay);
            Adapter.Bindings.Add("Header", this, "HeaderView", BindingMode.OneWay);
            Adapter.Bindings.Add("Footer", this, "FooterView", BindingMode.OneWay);
        }

        /// <summary>
        /// Disposes this view's bindings and the adapter's, which hold the one-way bindings from
        /// Initialize.
        /// </summary>
        public void Unbind()
        {
            Bindings.Dispose();
            Adapter.Bindings.Dispose();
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

        #region Clean Up

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                DisposeHandlers();
            }

            base.Dispose(disposing);
        }

        private void DisposeHandlers()
        {
            
        }

        #endregion

        public void ScrollToTop()
        {
            // Row 0 is the header row when one is shown.
            Adapter.LayoutManager.ScrollToPositionWithOffset(0, 0);
        }

        #region Public API

        public void AddSection<TEntity>(Section<TEntity> section) where TEntity : Entity
        {
            // Adds to the adapter's list in place, which bypasses the Sections setter, so nothing
            // is refreshed or scrolled at this point. Later changes to the section's items call
            // SectionItemsChanged.
            Adapter?.Sections.Add(section);
            section.CollectionChangedHandler = SectionItemsChanged;
        }

        #endregion

        private void SectionItemsChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs args)
        {
            // Any change to a section's items refreshes every row rather than a range.
            Adapter?.NotifyDataSetChanged();
        }
    }
}
