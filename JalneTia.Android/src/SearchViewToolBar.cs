/*
 * A toolbar whose title view is a search field, passing its search either to an async delegate or
 * to the Search event. The mode is chosen once in Initialize from _useAsync. Only the constructor
 * that receives a delegate can set it, so the other constructors always use the event. Text
 * changes in the field are re-raised as property changes for Text.
 */
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using System;
using System.Timers;
using AndroidX.Core.Content;
using Timer = System.Timers.Timer;
using System.Threading.Tasks;

namespace JalneTia
{
	public class SearchViewToolBar : ToolBar
	{
		private SearchView _searchView;

		/// <summary>
		/// Read when each search runs, so it may be replaced later, but setting it does not switch
		/// an event-mode toolbar to the async path.
		/// </summary>
		public Func<string, Task> SearchAsync;

		private bool _useAsync;

		public string Text
		{
			get { return _searchView.Text; }
			set
			{
				if (_searchView.Text == value)
				{
					return;
				}
				// No property change is raised here; the field's TextChanged handler raises it.
				_searchView.Text = value;
			}
		}

		public string Hint
		{
			get { return _searchView.Hint; }
			set
			{
				if (_searchView.Hint == value)
				{
					return;
				}
				_searchView.Hint = value;
				RaisePropertyChanged(nameof(Hint));
			}
		}

		public TimeSpan SearchDelay
		{
			get { return _searchView.SearchDelay; }
			set
			{
				if (_searchView.SearchDelay == value)
				{
					return;
				}
				_searchView.SearchDelay = value;
				RaisePropertyChanged(nameof(SearchDelay));
			}
		}

		public bool SearchFieldEnabled
		{
			get { return _searchView.IsSearchEnabled; }
			set { _searchView.IsSearchEnabled = value; }
		}
		public event EventHandler<SearchEventArgs> Search;

		public SearchViewToolBar(Context context, Func<string, Task> searchAsync = null) : base(context)
		{
			SearchAsync = searchAsync;
			_useAsync = SearchAsync != null;
			Initialize();
		}

		public SearchViewToolBar(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Initialize();
		}

		protected SearchViewToolBar(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
			Initialize();
		}

		private void Initialize()
        {
	        AllowTitleViewToFillRemainingSpace = true;
	        _searchView = new SearchView(Context, false)
	        {
		        AutomatedId = "SearchView"
	        };
	        

			if (_useAsync)
			{
				_searchView.UseAsync = true;
				_searchView.SearchAsync = InvokeSearchAsync;
			}
			else
			{
				_searchView.Search += InvokeSearch;
			}
			_searchView.TextChanged += (sender, args) =>
			{
				RaisePropertyChanged(nameof(Text));
			};
			TitleView = _searchView;
		}

		private void InvokeSearch(object sender, SearchEventArgs e)
		{
			// Searching in event mode with no subscriber throws instead of doing nothing.
			if (Search == null)
			{
				throw new Exception("Search has not been set");
			}
			Search(sender, e);
		}

		private async Task InvokeSearchAsync(string searchString)
		{
			if (SearchAsync == null)
			{
				throw new Exception("SearchAsync has not been set");
			}
			await SearchAsync(searchString);
		}
	}
}
