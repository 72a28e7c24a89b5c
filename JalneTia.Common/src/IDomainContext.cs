/*
 * Contract for submitting and reverting entities on top of the entity set collections. A batch
 * submit returns either a bool, with an optional loading message, or a SubmitChangesResponse. It
 * also reverts one or many entities and gives active or sorted lookups.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using JalneTia.Common.Data.Repositories.Legacy.Response;

#nullable enable

namespace JalneTia
{
	public interface IDomainContext : IEntitySetCollections, IFilteredEntitySetCollections
	{
		Task<bool> SubmitChanges( IEnumerable<Entity> entitiesToCommit, string? loadingMessage = null );
		Task<SubmitChangesResponse> SubmitChangesAsync( IEnumerable<Entity> entitiesToCommit );
		void RevertEntity( Entity entityToRevert );
		void RevertEntities( IEnumerable<Entity> entitiesToRevert );
		/// <summary>
		/// The foreign key is passed as a property name string, so renaming that property is not
		/// caught at compile time.
		/// </summary>
		IEnumerable<Entity> GetRelatedDirtyEntities( Entity entity, string foreignKeyPropertyName );
		IEnumerable<JobStatusEntity> ActiveJobStatuses { get; }
		IEnumerable<StaffMemberEntity> ActiveStaffMembers { get; }
		IEnumerable<TaskCategoryEntity> SortedTaskCategories { get; }
	}
}
