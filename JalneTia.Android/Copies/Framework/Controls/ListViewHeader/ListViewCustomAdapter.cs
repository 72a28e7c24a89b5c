/*
 * Feeds a sequence of entities to an Android list view, letting a subscriber to OnGetItemView
 * supply each row's view and otherwise showing the item's text. Replacing Items refreshes the list
 * through NotifyDataSetChanged and then raises PropertyChanged for Items. Rows can be given a
 * common minimum height.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Android.Content;
using Android.Views;
using Android.Widget;
using JalneTia.Framework.Controls;

namespace JalneTia.Framework.Controls.ListViewHeader
{
	public class ListViewCustomAdapter<TEntity>: BaseAdapter<TEntity>, INotifyPropertyChanged where TEntity : Entity
	{
		private readonly Context _context;
		private readonly int _minItemHeight;
		private readonly bool _useMinItemHeight;
		private IEnumerable<TEntity> _items;
		public readonly BindingCollection Bindings;
		/// <summary>
		/// Invoked once per GetView before any view is chosen; a handler sets View on the args to
		/// supply the row, and it sees only the item, not the recyclable view.
		/// </summary>
		public EventHandler<ViewEventArgs> OnGetItemView;

		public IEnumerable<TEntity> Items 
		{
			get { return _items; }
			set
			{
				// The list is refreshed first and listeners told afterwards; CallerMemberName
				// makes the raised property name "Items".
				Update(value);
				OnPropertyChanged();
			} 
		}

		public override int Count => _items.Count();

		public override TEntity this[int position] => _items.ItemAtIndex<TEntity>(position);
		
		public ListViewCustomAdapter(Context context, IEnumerable<TEntity> items)
		{
			_context = context;
			// A null sequence becomes an empty list so Count and indexing have something to read.
			_items = items ?? new List<TEntity>();
			Bindings = new BindingCollection(this);
		}

		/// <summary>
		/// Chains to the other constructor first, so context, items and Bindings are set before the
		/// height options.
		/// </summary>
		public ListViewCustomAdapter(Context context, IEnumerable<TEntity> items, bool useSameItemHeight, int itemHeight) : this(context, items)
		{
			_useMinItemHeight = useSameItemHeight;
			_minItemHeight = itemHeight;
		}

		public void Update(IEnumerable<TEntity> items)
		{
			_items = items;
			NotifyDataSetChanged();
		}

		public override Java.Lang.Object GetItem(int position) => (Java.Lang.Object)_items.ItemAtIndex(position);

		/// <summary>
		/// Row ids are just positions, so an item's id changes when items before it are added or
		/// removed.
		/// </summary>
		public override long GetItemId(int position) => position;

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			var viewEventArgs = new ViewEventArgs {Item = _items.ItemAtIndex<TEntity>(position)};
			OnGetItemView?.Invoke(this, viewEventArgs);

			var typeView = GetTypeView(convertView, viewEventArgs);

			return EditMinItemHeight(typeView);
		}

		private View EditMinItemHeight(View view)
		{
			if (_useMinItemHeight)
				view.SetMinimumHeight(_minItemHeight);

			return view;
		}

		/// <summary>
		/// The handler's view is used if given, or else a ListTextView (the recycled one when
		/// possible) showing the item's ToString().
		/// </summary>
		private View GetTypeView(View convertView, ViewEventArgs viewEventArgs)
		{
			var view = viewEventArgs.View;
			if (view == null)
			{
				var textView = convertView as ListTextView ?? new ListTextView(_context);
				textView.Text = viewEventArgs.Item.ToString();
				view = textView;
			}
			return view;
		}

		public event PropertyChangedEventHandler PropertyChanged;

		protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
