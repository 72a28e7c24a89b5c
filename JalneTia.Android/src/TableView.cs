using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace JalneTia
{
    /// <summary>
    /// Scrolling form of sections: each visible section shows its header (when IsHeaderVisible) and then its
    /// rows, one under another. The rows sit in a vertical layout inside FrameLayoutView, where coach marks
    /// can be laid over them. A tap on a row raises ItemClick with the row's view, which list sections
    /// turn into their item's click.
    /// </summary>
    public class TableView : ScrollView, INotifyPropertyChanged, IBindings, IUnbind
    {
        private TableViewSectionCollection _sections;
        private LinearLayout _rowsLayout;
        private readonly HashSet<View> _rowsWithClickHandler = new HashSet<View>();
        private int _suspendItemsChangedCount;
        private bool _itemsChangedWhileSuspended;

        public event EventHandler<ListItemViewClickEventArgs> ItemClick;
        public event PropertyChangedEventHandler PropertyChanged;

        public LegacyBindingCollection LegacyBindings { get; private set; }

        /// <summary>
        /// The frame that holds the rows, the parent for views laid over the form.
        /// </summary>
        public FrameLayout FrameLayoutView { get; private set; }

        /// <summary>
        /// Setting a collection ties its sections to this table and shows them; the sections of the
        /// collection it replaces are detached.
        /// </summary>
        public TableViewSectionCollection Sections
        {
            get { return _sections; }
            set
            {
                if (_sections != null)
                {
                    _sections.TableView = null;
                }

                _sections = value ?? new TableViewSectionCollection();
                _sections.TableView = this;
                NotifyItemsChanged();
                RaisePropertyChanged();
            }
        }

        public TableView(Context context) : base(context)
        {
            Initialize();
        }

        public TableView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        protected TableView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public TableView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        private void Initialize()
        {
            LegacyBindings = new LegacyBindingCollection(this);
            FillViewport = true;
            SetBackgroundColor(ColorHelper.TableViewBackgroundColor);

            FrameLayoutView = new FrameLayout(Context)
            {
                LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent)
            };
            _rowsLayout = new LinearLayout(Context)
            {
                Orientation = Orientation.Vertical,
                LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent)
            };
            FrameLayoutView.AddView(_rowsLayout);
            AddView(FrameLayoutView);

            Sections = new TableViewSectionCollection();
        }

        /// <summary>
        /// Holds back the rebuilding of the rows until the matching ResumeItemsChanged; calls nest.
        /// </summary>
        public void SuspendItemsChanged()
        {
            _suspendItemsChangedCount++;
        }

        /// <summary>
        /// Rebuilds the rows once, if anything changed while they were held back.
        /// </summary>
        public void ResumeItemsChanged()
        {
            if (_suspendItemsChangedCount > 0)
            {
                _suspendItemsChangedCount--;
            }

            if (_suspendItemsChangedCount == 0 && _itemsChangedWhileSuspended)
            {
                _itemsChangedWhileSuspended = false;
                NotifyItemsChanged();
            }
        }

        /// <summary>
        /// Lays out the headers and rows of the visible sections again, in section order.
        /// </summary>
        public void NotifyItemsChanged()
        {
            if (_suspendItemsChangedCount > 0 || _sections == null)
            {
                _itemsChangedWhileSuspended = true;
                return;
            }

            _rowsLayout.RemoveAllViews();

            foreach (var section in _sections)
            {
                if (!section.IsVisible)
                {
                    continue;
                }

                if (section.IsHeaderVisible && section.HeaderView != null)
                {
                    AddRow(section.HeaderView, false);
                }

                foreach (var item in section.Items)
                {
                    AddRow(item, true);
                }
            }
        }

        private void AddRow(View view, bool isItem)
        {
            view.RemoveFromParent();
            _rowsLayout.AddView(view);

            if (isItem && _rowsWithClickHandler.Add(view))
            {
                view.Click += Row_Click;
            }
        }

        private void Row_Click(object sender, EventArgs e)
        {
            ItemClick?.Invoke(this, new ListItemViewClickEventArgs((View)sender));
        }

        /// <summary>
        /// Scrolls so that the given row, or a view inside one, is at the top.
        /// </summary>
        public void SmoothScrollToItem(View item)
        {
            var top = 0;
            for (var view = item; view != null && view != _rowsLayout; view = view.Parent as View)
            {
                top += view.Top;
            }

            SmoothScrollTo(0, top);
        }

        public void ScrollToTop()
        {
            ScrollTo(0, 0);
        }

        public void Unbind()
        {
            OnUnbind();
        }

        protected virtual void OnUnbind()
        {
            foreach (var view in _rowsWithClickHandler)
            {
                view.Click -= Row_Click;
            }

            _rowsWithClickHandler.Clear();
            _sections?.Unbind();
            LegacyBindings.Dispose();
        }

        protected void RaisePropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
