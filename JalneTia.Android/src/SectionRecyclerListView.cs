/*
 * Wraps RecyclerView as a vertical sectioned list backed by a SectionRecyclerAdapter that it
 * creates with an empty section list and its own LinearLayoutManager. Its ShowHeader, ShowFooter,
 * HeaderView and FooterView settings are paired with the adapter's matching properties through
 * OneWay legacy bindings registered in Initialize, which is why their setters also raise
 * PropertyChanged for the derived ShouldShow names. Sections are appended with AddSection, and any
 * later change in a section's items refreshes the whole adapter.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using Android.Content.Res;
using System.ComponentModel;
using System.Collections.Specialized;
using System.Runtime.CompilerServices;
using RecyclerView = AndroidX.RecyclerView.Widget.RecyclerView;
using Android.Views.InputMethods;

namespace JalneTia
{
    public class SectionRecyclerListView : RecyclerView, INotifyPropertyChanged, IBindings, IUnbind
    {
        private SectionRecyclerAdapter _adapter;
        private bool _showFooter;
        private bool _showHeader;
        private ContentHolder _headerView;
        private ContentHolder _footerView;
        private ContentHolder _defaultHeaderView;

        public LegacyBindingCollection LegacyBindings { get; private set; }

        public SectionRecyclerAdapter Adapter
        {
            get => _adapter;
            // The private setter also attaches the adapter to the RecyclerView through SetAdapter.
            private set
            {
                _adapter = value;
                SetAdapter(_adapter);
            }
        }

        protected SectionRecyclerListView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public SectionRecyclerListView(Context context) : base(context)
        {
            Initialize();
        }

        public SectionRecyclerListView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public SectionRecyclerListView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        private void Initialize()
        {
            LegacyBindings = new LegacyBindingCollection(this);
            this.SetBackgroundColor(ColorHelper.TableViewBackgroundColor);
            var layoutManager = new LinearLayoutManager(Context);
            SetLayoutManager(layoutManager);
            var divider = new DividerItemDecoration(Context, layoutManager.Orientation);
            AddItemDecoration(divider);
            
            _defaultHeaderView = new ContentHolder(Context)
            {
                LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent),
            };
            // Fallback header returned by HeaderView when none is set, inflated from the
            // list_header layout.
            _defaultHeaderView.SetContentView(((LayoutInflater)Context.GetSystemService(Context.LayoutInflaterService)).Inflate(Resource.Layout.list_header, null));
            _defaultHeaderView.SetBackgroundColor(ColorHelper.TableViewBackgroundColor);

            // A null section list gives the adapter an empty one; LayoutManager is set here
            // because the adapter's Sections setter scrolls through it.
            Adapter = new SectionRecyclerAdapter(null)
            {
                LayoutManager = layoutManager
            };
            // Pairs the adapter's ShowHeader with ShouldShowHeader and its Header with HeaderView;
            // the next two lines do the same for the footer members.
            Adapter.LegacyBindings.Add(nameof(Adapter.ShowHeader), this, nameof(ShouldShowHeader), LegacyBindingMode.OneWay);
            Adapter.LegacyBindings.Add(nameof(Adapter.ShowFooter), this, nameof(ShouldShowFooter), LegacyBindingMode.OneWay);
            Adapter.LegacyBindings.Add(nameof(Adapter.Header), this, nameof(HeaderView), LegacyBindingMode.OneWay);
            Adapter.LegacyBindings.Add(nameof(Adapter.Footer), this, nameof(FooterView), LegacyBindingMode.OneWay);
        }

        public void Unbind()
        {
            // Releases this view's bindings and the adapter bindings set up in Initialize.
            LegacyBindings.Dispose();
            Adapter.LegacyBindings.Dispose();
        }

        public bool ShowFooter
        {
            get
            {
                return _showFooter;
            }
            set
            {
                if (_showFooter == value)
                    return;
                _showFooter = value;
                RaisePropertyChanged(nameof(ShowFooter));
                // ShouldShowFooter depends on this value, so its change is raised too for bindings
                // registered on that name.
                RaisePropertyChanged(nameof(ShouldShowFooter));
            }
        }

        public bool ShowHeader
        {
            get
            {
                return _showHeader;
            }
            set
            {
                if (_showHeader == value)
                    return;
                _showHeader = value;
                RaisePropertyChanged(nameof(ShowHeader));
                RaisePropertyChanged(nameof(ShouldShowHeader));
            }
        }

        public ContentHolder HeaderView
        {
            get
            {
                // Falls back to the default header, so HeaderView is non-null after Initialize and
                // ShouldShowHeader follows ShowHeader alone.
                return _headerView ?? _defaultHeaderView;
            }
            set
            {
                if (_headerView == value)
                    return;
                _headerView = value;
                RaisePropertyChanged(nameof(HeaderView));
                RaisePropertyChanged(nameof(ShouldShowHeader));
            }
        }

        public ContentHolder FooterView
        {
            get
            {
                return _footerView;
            }
            set
            {
                if (_footerView == value)
                    return;
                _footerView = value;
                RaisePropertyChanged(nameof(FooterView));
                RaisePropertyChanged(nameof(ShouldShowFooter));
            }
        }

        /// <summary>
        /// FooterView has no fallback, so this is true only once a footer view is set.
        /// </summary>
        public bool ShouldShowFooter => ShowFooter && FooterView != null;

        public bool ShouldShowHeader => ShowHeader && HeaderView != null;

        public event PropertyChangedEventHandler PropertyChanged;
        private void RaisePropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                DisposeHandlers();
            base.Dispose(disposing);
        }

        private void DisposeHandlers()
        {
        }

        public void ScrollToTop()
        {
            // Relies on the LayoutManager given to the adapter in Initialize.
            Adapter.LayoutManager.ScrollToPositionWithOffset(0, 0);
        }

        public void AddSection<TEntity>(Section<TEntity> section) where TEntity : Entity
        {
            // Appends to the adapter's list in place, so the Sections setter's refresh and scroll
            // to top do not run here.
            Adapter?.Sections.Add(section);
            section.CollectionChangedHandler = new NotifyCollectionChangedEventHandler(SectionItemsChanged);
        }

        void SectionItemsChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            var action = args.Action;
            // Every kind of change refreshes the whole list, since any item change can shift the
            // flattened row positions of later sections.
            Adapter?.NotifyDataSetChanged();
        }
    }
}
