/*
 * Groups row views under one optional header and keeps the owning table informed. Any change to
 * the rows, visibility or header goes through NotifyItemsChanged, which updates the header view
 * and then asks the table, if one is attached, to refresh. Rows live in a TableViewItemCollection
 * that reports back to this section, and enumerating the section yields those rows. TableView
 * stays null until TableViewSectionCollection assigns it when the section is added.
 */
using System.Collections;
using Android.Content;
using Android.Graphics;
using Android.Views;

namespace JalneTia
{
    public class TableViewSection : BindableObject, IEnumerable, IUnbind
    {
        private TableView _tableView;
        private TableViewItemCollection _items;
        private bool _isHeaderVisible;

        private View _headerView;
        private string _headerText;
        private GravityFlags _headerTextGravity = GravityFlags.Left;
        private bool _isVisible = true;
        private Color _backgroundColor = Color.Transparent;

        public Context Context { get; protected set; }

        /// <summary>
        /// It is virtual so that TableViewListSection can move its click subscription when the
        /// section joins or leaves a table.
        /// </summary>
        public virtual TableView TableView
        {
            get { return _tableView; }
            set
            {
                _tableView = value;
            }
        }

        public TableViewItemCollection Items
        {
            get { return _items; }
        }

        public bool IsVisible
        {
            get { return _isVisible; }
            set
            {
                if (_isVisible == value)
                {
                    return;
                }
                _isVisible = value;
                NotifyItemsChanged();
                RaisePropertyChanged("IsVisible");
            }
        }

        public bool IsHeaderVisible
        {
            get { return _isHeaderVisible; }
            set
            {
                if (_isHeaderVisible == value)
                {
                    return;
                }

                _isHeaderVisible = value;
                NotifyItemsChanged();
                RaisePropertyChanged("IsHeaderVisible");
            }
        }

        public View HeaderView
        {
            get { return _headerView; }
            set
            {
                _headerView = value;
                NotifyItemsChanged();
                RaisePropertyChanged("HeaderView");
            }
        }

        public string HeaderText
        {
            get { return _headerText; }
            set
            {
                _headerText = value;
                NotifyItemsChanged();
                RaisePropertyChanged("HeaderText");
            }
        }

        public GravityFlags HeaderTextGravity
        {
            get { return _headerTextGravity; }
            set 
            {
                if (value == _headerTextGravity)
                {
                    return;
                }

                _headerTextGravity = value;
                NotifyItemsChanged();
                RaisePropertyChanged("HeaderTextGravity");
            }
        }

        /// <summary>
        /// Unlike the header properties, a change here notifies neither the table nor property
        /// listeners.
        /// </summary>
        public virtual Color BackgroundColor
        {
            get { return _backgroundColor; }
            set
            {
                _backgroundColor = value;
            }
        }

        public TableViewSection(Context context)
            : this(context, null)
        {
        }
        
        public TableViewSection(Context context, string headerText)
        {
            // Context and the item collection are set before the header, because setting
            // HeaderText runs NotifyItemsChanged, which builds the header view from Context.
            Context = context;
            _items = new TableViewItemCollection(this);

            // A null header text leaves the header hidden; TableView is still null at this point,
            // so these setters only build the header view.
            if (headerText != null)
            {
                HeaderText = headerText;
                IsHeaderVisible = true;
            }
        }

        public void Add(View item)
        {
            _items.Add(item);
        }

        public void Remove(View item)
        {
            _items.Remove(item);
        }

        /// <summary>
        /// The finally block makes sure the table resumes notifications even if clearing throws.
        /// </summary>
        public virtual void Clear()
        {
            this.TableView?.SuspendItemsChanged();
            try
            {
                _items.Clear();
            }
            finally
            {
                this.TableView?.ResumeItemsChanged();
            }
        }

        /// <summary>
        /// First makes sure a header view exists and carries the current text and gravity, so the
        /// table lays out the header as it now is.
        /// </summary>
        public void NotifyItemsChanged()
        {
            RefreshHeaderViewTitle();
            this.TableView?.NotifyItemsChanged();
        }

        public IEnumerator GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        /// <summary>
        /// Unbinds each row that implements IUnbind before the base unbinding runs.
        /// </summary>
        protected override void OnUnbind()
        {
            foreach (var item in Items)
            {
                (item as IUnbind)?.Unbind();
            }
            base.OnUnbind();
        }

        /// <summary>
        /// Creates a header only when none exists. A caller-supplied HeaderView that is not a
        /// TableViewSectionHeaderView is left untouched, so HeaderText and the gravity do not
        /// affect it. Setting HeaderView to null makes the next notification build a default header
        /// again.
        /// </summary>
        private void RefreshHeaderViewTitle()
        {
            if (_headerView == null)
            {
                _headerView = new TableViewSectionHeaderView(Context, _headerText)
                {
                    Gravity = _headerTextGravity
                };
            }
            else if (_headerView is TableViewSectionHeaderView headerView)
            {
                headerView.Title = _headerText;
                headerView.Gravity = _headerTextGravity;
                _headerView = headerView;
            }
        }
    }
}
