/*
 * Estimate detail contract: add a new estimate, add one from a template, or edit an existing one
 * with an option to reload its detail. It also guards dismissal and raises Saved, Cancelled and
 * Deleted.
 */
using System;
using System.Threading.Tasks;

namespace JalneTia
{
	public interface IEstimateDetail
	{
		EstimateEntity Estimate { get; }
		
		Task<EstimateEntity> AddNew();
		Task AddNewFromTemplate();
		Task Edit(EstimateEntity estimate, bool getEstimateDetail = true);

		bool CanDismissView();
		bool DismissViewRequested(object requestor);

		event EventHandler Saved;
		event EventHandler Cancelled;
		event EventHandler Deleted;
	}
}
