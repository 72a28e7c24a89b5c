namespace JalneTia;

/// <summary>
/// Represents a custom change set for handling changes to the InvoiceTemplateTaxTotalEntity.
/// </summary>
public class InvoiceTemplateTaxTotalEntityChangeSet : IEntityChangeSet
{
	/// <summary>
	/// Gets or sets the current instance of the entity.
	/// </summary>
	public InvoiceTemplateTaxTotalEntity CurrentEntity { get; set; }

	/// <summary>
	/// Gets or sets the original instance of the entity.
	/// </summary>
	public InvoiceTemplateTaxTotalEntity OriginalEntity { get; set; }

	/// <inheritdoc />
	Entity IEntityChangeSet.CurrentEntity { get { return this.CurrentEntity; } set { this.CurrentEntity = (InvoiceTemplateTaxTotalEntity)value; } }

	/// <inheritdoc />
	Entity IEntityChangeSet.OriginalEntity { get { return this.OriginalEntity; } set { this.OriginalEntity = (InvoiceTemplateTaxTotalEntity)value; } }
}
