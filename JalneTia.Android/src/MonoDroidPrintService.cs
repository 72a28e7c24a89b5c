/*
 * Implements the print service for Android around a context given at construction.
 */
using System;
using Android.Content;

namespace JalneTia
{
    public class MonoDroidPrintService : IPrintService
    {
        private Context _context;

        public MonoDroidPrintService(Context context)
        {
            _context = context;
        }

        public void ShowPrintDialog(string jobName, string fileName, Action<bool> callback)
        {
        }
    }
}
