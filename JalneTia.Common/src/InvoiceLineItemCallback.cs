namespace JalneTia;

/// <summary>
/// Generic Invoice Line Item delegate to be used when Invoice line item is created using provided <see cref="InvoiceListPage"/>.
/// </summary>
/// <param name="isDone">If set to false, it means dialog has been closed by the user without selecting any option.</param>
/// <param name="isAddAnother">If currently done adding new invoice line item and options is to add another result is true; else false.</param>
public delegate void InvoiceLineItemCallback(bool isDone, bool isAddAnother);
