/*
 * Holds the controller names placed in a network request's ControllerName, as BillOcrService does
 * with SupplierInvoice. Values are sent as written and some differ from their constant names: Bom
 * is "BOM", SignUp is "Signup", and the three template constants are plural while their values are
 * singular.
 */
namespace JalneTia;

public static class ApiControllers
{
    public const string Bom = "BOM";
    public const string Connection = "Connection";
    public const string Customer = "Customer";
    public const string Dashboard = "Dashboard";
    public const string EntityEventLog = "EntityEventLog";
    public const string Estimate = "Estimate";
    public const string Form = "Form";
    public const string Invoice = "Invoice";
    public const string JobTemplates = "JobTemplate";
    public const string InvoiceTemplates = "InvoiceTemplate";
    public const string EstimateTemplates = "EstimateTemplate";
    public const string Job = "Job";
    public const string JobServiceReport = "JobServiceReport";
    /// <summary>
    /// RegisterDeviceService uses the literal "Login" instead of this constant; both give the same
    /// value.
    /// </summary>
    public const string Login = "Login";
    public const string Mapping = "Mapping";
    public const string Product = "Product";
    public const string PurchaseOrder = "PurchaseOrder";
    public const string Schedule = "Schedule";
    public const string SignUp = "Signup";
    public const string StaffMember = "StaffMember";
    public const string SubmitChanges = "SubmitChanges";
    public const string Supplier = "Supplier";
    public const string SupplierInvoice = "SupplierInvoice";
    public const string System = "System";
    public const string TextAssistant = "TextAssistant";
    public const string Timesheets = "Timesheets";
    public const string Enquiry = "Enquiry";
    public const string Attachment = "Attachment";
    public const string Accounting = "Accounting";
    public const string Calendar = "Calendar";
}
