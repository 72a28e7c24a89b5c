/*
 * Shows a print dialog for a named job and file and passes a bool to the callback.
 */
using System;

namespace JalneTia
{
	public interface IPrintService
	{
		void ShowPrintDialog(string jobName, string fileName, Action<bool> callback);
	}
}
