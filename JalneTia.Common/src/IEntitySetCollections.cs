/*
 * Exposes ten typed entity sets. Every property is get-only, so callers change a set's contents
 * rather than replace the set.
 */
#nullable enable

namespace JalneTia
{
	public interface IEntitySetCollections
	{
		/// <summary>
		/// Each set uses the nested DomainContext.EntitySet&lt;T&gt; type, which ties this
		/// interface to the DomainContext class.
		/// </summary>
		DomainContext.EntitySet<PriceGroupEntity> PriceGroups { get; }
		DomainContext.EntitySet<EmailTemplateEntity> EmailTemplates { get; }
		DomainContext.EntitySet<JobEntity> Jobs { get; }
		DomainContext.EntitySet<JobNoteEntity> JobNotes { get; }
		DomainContext.EntitySet<JobNoteAttachmentEntity> JobNoteAttachments { get; }
		DomainContext.EntitySet<StaffMemberEntity> StaffMembers { get; }
		DomainContext.EntitySet<TaxRateEntity> TaxRates { get; }
		DomainContext.EntitySet<SystemOptionEntity> SystemOptions { get; }
		DomainContext.EntitySet<TaskItemEntity> TaskItems { get; }
		DomainContext.EntitySet<TaskStaffMemberEntity> TaskStaffMembers { get; }
	}
}
