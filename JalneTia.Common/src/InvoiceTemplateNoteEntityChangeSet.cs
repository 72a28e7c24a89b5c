namespace JalneTia;

/// <summary>
/// Represents a custom change set for handling changes to the InvoiceTemplateNoteEntity.
/// </summary>
public class InvoiceTemplateNoteEntityChangeSet : BaseNoteEntityChangeSet<InvoiceTemplateNoteEntity>
{
}
