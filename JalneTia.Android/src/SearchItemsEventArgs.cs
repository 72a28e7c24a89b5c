/*
 * Event data pairing the search text with a callback that receives the result items; the pick
 * list's callback shows them on the main thread.
 */
using System;
using System.Collections;

namespace JalneTia
{
    public class SearchItemsEventArgs : EventArgs
    {
        public string SearchText { get; private set; }
        public Action<IEnumerable> Callback { get; private set; }

        public SearchItemsEventArgs(string searchText, Action<IEnumerable> callback)
        {
            this.SearchText = searchText;
            this.Callback = callback;
        }
    }
}
