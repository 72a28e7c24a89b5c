/*
 * Pairs the current and original InvoiceLineEntity of one change; the untyped IEntityChangeSet
 * setters cast, so passing any other Entity type throws InvalidCastException.
 */
using Newtonsoft.Json;

namespace JalneTia
{
public class InvoiceLineEntityChangeSet : IEntityChangeSet
{
	public InvoiceLineEntity CurrentEntity { get; set; }
	public InvoiceLineEntity OriginalEntity { get; set; }

	Entity IEntityChangeSet.CurrentEntity
	{
		get { return this.CurrentEntity; }
		set { this.CurrentEntity = (InvoiceLineEntity)value; }
	}

	Entity IEntityChangeSet.OriginalEntity
	{
		get { return this.OriginalEntity; }
		set { this.OriginalEntity = (InvoiceLineEntity)value; }
	}
}

}
