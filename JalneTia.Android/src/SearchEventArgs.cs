/*
 * Event data pairing the search text with a callback the handler invokes once its search work is
 * done.
 */
using System;

namespace JalneTia
{
    public class SearchEventArgs : EventArgs
    {
        public string SearchText { get; private set; }
        public Action Callback { get; private set; }

        public SearchEventArgs(string searchText, Action callback)
        {
            this.SearchText = searchText;
            this.Callback = callback;
        }
    }
}
