/*
 * Reply types: a new form template's serial number and form body, and the outcome flag and entity
 * from importing a customer or supplier from accounting software.
 */
namespace JalneTia
{
    public class GenerateNewFormTemplateResult
    {
        public string SerialNumber { get; set; }
        public Models.Forms.FormBody FormBody { get; set; }
    }

    public class ImportCustomerFromAccountingSoftwareResult
    {
        public bool Result { get; set; }
        public CustomerEntity Customer { get; set; }
    }

    public class ImportSupplierFromAccountingSoftwareResult
    {
        public bool Result { get; set; }
        public SupplierEntity Supplier { get; set; }
    }
}
