/*
 * Edits one estimate line and raises AfterCloseView. The optional callback reports whether editing
 * is done and whether to add another line.
 */
using System;

namespace JalneTia
{
	public interface IEstimateLineDetail
	{
		EstimateLineEntity EstimateLine { get; }

		void Edit(EstimateLineEntity estimateLine, bool isPopPending, EstimateLineDetailCallback callback = null);

		event EventHandler AfterCloseView;
	}

	public delegate void EstimateLineDetailCallback(bool isDone, bool isAddAnother);
}
