/*
 * Holds a table's sections and keeps each section's TableView pointing at the table that owns the
 * collection. A section gets the table when it is added or replaced and gets null when it is
 * removed or cleared, and every section is updated when the collection's own TableView changes.
 * After each change the table, if set, is asked to refresh.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace JalneTia
{
    public class TableViewSectionCollection : Collection<TableViewSection>, IUnbind
    {
        private TableView _tableView;

        public TableView TableView
        {
            get { return _tableView; }
            set
            {
                _tableView = value;

                foreach (var item in this)
                {
                    item.TableView = value;
                }
            }
        }

        public TableViewSectionCollection()
        {
        }
        
        public TableViewSectionCollection(TableView tableView)
        {
            TableView = tableView;
        }

        protected override void InsertItem(int index, TableViewSection item)
        {
            base.InsertItem(index, item);
            item.TableView = TableView;
            this.TableView?.NotifyItemsChanged();
        }

        protected override void RemoveItem(int index)
        {
            // The section is read before removal, because the index no longer refers to it
            // afterwards.
            var removeItem = this[index];
            base.RemoveItem(index);
            removeItem.TableView = null;
            this.TableView?.NotifyItemsChanged();
        }

        protected override void SetItem(int index, TableViewSection item)
        {
            base.SetItem(index, item);
            item.TableView = TableView;
            this.TableView?.NotifyItemsChanged();
        }

        protected override void ClearItems()
        {
            // Sections are detached before the base clear, while they can still be enumerated.
            foreach (var item in this)
            {
                item.TableView = null;
            }
            base.ClearItems();
            this.TableView?.NotifyItemsChanged();
        }
        
        public void Add(IEnumerable<TableViewSection> sections)
        {
            foreach (var section in sections)
            {
                Add(section);
            }
        }

        public void Unbind()
        {
            OnUnbind();
        }

        protected virtual void OnUnbind()
        {
            foreach (var item in this)
            {
                item.Unbind();
            }
        }
    }
}
