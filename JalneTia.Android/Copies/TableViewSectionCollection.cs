/*
 * Holds a table's sections and keeps each section's TableView link in step with membership.
 * Inserted or replaced sections get this collection's TableView, and removed or cleared ones get
 * null. After each change, TableView.NotifyItemsChanged runs when a table is set. Setting
 * TableView passes the new value to every section already held, and Unbind forwards to each
 * section.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace JalneTia
{
	public class TableViewSectionCollection : Collection<TableViewSection>, IUnbind
	{
		private TableView _tableView;

		#region Properties

		public TableView TableView
		{
			get 
			{
				return _tableView;
			}
			set
			{
				_tableView = value;

				foreach (var item in this)
					item.TableView = value;
			}
		}
		
		#endregion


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

			TableView?.NotifyItemsChanged();
		}

		protected override void RemoveItem(int index)
		{
			// The section is captured before removal, because afterwards the index no longer
			// refers to it.
			var item = this[index];
			base.RemoveItem(index);
			item.TableView = null;
			TableView?.NotifyItemsChanged();
		}

		protected override void SetItem(int index, TableViewSection item)
		{
			base.SetItem(index, item);
			item.TableView = TableView;
			TableView?.NotifyItemsChanged();
		}

		protected override void ClearItems()
		{
			// Sections are detached while they can still be enumerated, before the base clear
			// empties the list.
			foreach (var item in this)
				item.TableView = null;
			base.ClearItems();
			TableView?.NotifyItemsChanged();
		}

		public void Add(IEnumerable<TableViewSection> sections)
		{
			// Each section goes through Add and so through InsertItem, so the table is notified
			// once per section.
			foreach (var section in sections)
				Add(section);
		}

		public void Unbind()
		{
			OnUnbind();
		}

		protected virtual void OnUnbind()
		{
			foreach (var item in this)
				item.Unbind();
		}
	}

}
