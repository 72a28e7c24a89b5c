using Mellatra.Core.Application.Jobs.Enumerations;
using Newtonsoft.Json.Linq;
using Xunit;

namespace JalneTia.Tests;

/// <summary>
/// The work jobs (6-9: jobs, quotes, invoices, purchases) through the program's own view models against the API
/// server stand-in, and the rules they rest on (totals and tax, amount due, list filters, validation).
/// </summary>
[Collection(ProgramCollection.Name)]
public class WorkTests(ProgramFixture fixture)
{
    private Host.Device Device => fixture.Device;

    private T Run<T>(Func<Task<T>> action)
    {
        T result;
        result = Device.Run(action).GetAwaiter().GetResult();
        Device.WaitForIdle();
        return result;
    }

    private void Run(Func<Task> action) => Run(async () => { await action(); return true; });

    private IWorkspace SignedIn()
    {
        fixture.SignIn();
        return Device.Run(() => AppContext.Current.MainViewModel.Workspace);
    }

    /// <summary>The entities of a type the API server stand-in has stored.</summary>
    private List<JObject> Stored(string type) =>
        ((JObject)JObject.Parse(File.ReadAllText(Path.Combine(fixture.DataDir, "api-server.json")))["Companies"]).Properties()
        .SelectMany(c => ((JObject)c.Value["Entities"]?[type])?.Properties().Select(p => (JObject)p.Value) ?? []).ToList();

    /// <summary>A customer saved as the program makes one (CustomerHelper.InitNewCustomer).</summary>
    private CustomerEntity NewCustomer(string name) => Run(async () =>
    {
        var customer = new CustomerEntity { Id = Guid.NewGuid() };
        MellatraDomainContext.Default.Customers.Add(customer);
        CustomerHelper.InitNewCustomer(customer);
        customer.CustomerName = name;
        Assert.True(await MellatraDomainContext.Default.SubmitChanges(new Entity[] { customer }));
        return customer;
    });

    /// <summary>A product as the products screen saves one: its supplier, cost and markup pricing, the default tax rate.</summary>
    private ProductEntity NewProduct(string description, decimal unitCost) => Run(async () =>
    {
        var supplier = new SupplierEntity { Id = Guid.NewGuid() };
        MellatraDomainContext.Default.Suppliers.Add(supplier);
        SupplierHelper.InitNewSupplier(supplier);
        supplier.SupplierName = description + " supplier";
        var product = new ProductEntity { Id = Guid.NewGuid() };
        MellatraDomainContext.Default.Products.Add(product);
        product.Supplier = supplier;
        product.ProductCode = description.ToUpperInvariant().Replace(' ', '-');
        product.Description = description;
        product.UnitCost = unitCost;
        product.PricingMethod = ProductPricingMethod.MarkupPercent;
        product.TaxRate = product.PurchaseTaxRate = AppContext.Current.SystemOptions.DefaultTaxRate;
        Assert.True(await MellatraDomainContext.Default.SubmitChanges(new Entity[] { supplier, product }));
        return product;
    });

    /// <summary>The view model of the screen on top (one the program pushed or presented).</summary>
    private T OnScreen<T>() where T : class
    {
        Device.WaitForIdle();
        return Device.Run(() => (Device.CurrentPage as IView)?.ViewModel as T);
    }

    /// <summary>Adds a line as a user does: the add button's action sheet, the kind tapped, the line screen filled in and closed.</summary>
    private void AddLine<T>(Action addNew, string kind, Action<T> fillAndClose) where T : class
    {
        Device.Run(addNew);
        Device.Screen();
        Device.Tap(kind);
        var line = OnScreen<T>();
        Assert.NotNull(line);
        Device.Run(() => fillAndClose(line));
        Device.WaitForIdle();
    }

    [Fact]
    public void Job06_Jobs_NewJobWithATaskIsSavedAndListed()
    {
        var workspace = SignedIn();
        var customer = NewCustomer("Job06 customer");
        var detail = Device.Run(() => JobDetailFactory.CreateInstance(workspace, customer, null));
        var job = Run(() => detail.AddNew());
        Device.Run(() =>
        {
            job.Description = "Replace boiler";
            detail.AddNewJobTask();
            job.JobTasks.Single().DisplayName = "Drain system";
        });
        Assert.True(Run(() => detail.Save(false, "")));

        var stored = Assert.Single(Stored("JobEntity"), j => j.Value<string>("Id") == job.Id.ToString());
        Assert.Equal(job.JobNumber, stored.Value<string>("JobNumber"));
        Assert.Contains(Stored("JobTaskEntity"), t => t.Value<string>("JobId") == job.Id.ToString() && t.Value<string>("DisplayName") == "Drain system");

        var list = Device.Run(() => new JobListViewModel(workspace));
        Run(() => list.GetJobsByFilterAsync(JobListFilter.AllActive));
        Assert.Contains(list.Jobs, j => j.Id == job.Id && j.Description == "Replace boiler");
    }

    [Fact]
    public void Job07_Quotes_LabourAndProductLinesAreTotalledAndTaxedAndTheQuoteIsCopiedToAnInvoice()
    {
        var workspace = SignedIn();
        var customer = NewCustomer("Job07 customer");
        var product = NewProduct("Job07 radiator", 10m);
        var detail = Device.Run(() => (EstimateDetailViewModel)EstimateDetailFactory.CreateInstance(workspace, (Entity)customer, null));
        var estimate = Run(() => detail.AddNew());
        AddLine<EstimateLineDetailBaseViewModel>(detail.AddNewEstimateLine, "Labour", line => { line.EstimateLine.Quantity = 2; line.Done(); });
        AddLine<EstimateLineDetailBaseViewModel>(detail.AddNewEstimateLine, "Product", line => { line.EstimateLine.Product = product; line.EstimateLine.Quantity = 3; line.Done(); });

        // 2 x 55.00 (the billing rate's price) + 3 x 12.50 (cost 10.00 and the price group's 25% markup), 20% tax.
        Assert.Equal([110.00m, 37.50m], estimate.EstimateLines.OrderBy(l => l.SortOrder).Select(l => l.Amount));
        Assert.Equal(147.50m, estimate.SubTotal);
        Assert.Equal(29.50m, Assert.Single(estimate.EstimateTaxTotals).Total);
        Assert.Equal(177.00m, estimate.Total);
        Assert.Equal(57.50m, estimate.GrossProfit);
        Assert.True(Run(() => detail.Save(false, "")));
        Assert.Equal(177.00m, Assert.Single(Stored("EstimateEntity"), e => e.Value<string>("Id") == estimate.Id.ToString()).Value<decimal>("Total"));
        Assert.Equal(2, Stored("EstimateLineEntity").Count(l => l.Value<string>("EstimateId") == estimate.Id.ToString()));

        var invoiceDetail = Device.Run(() => new InvoiceDetailViewModel(workspace, new FastObservableCollection<InvoiceEntity>()));
        Device.Run(() => invoiceDetail.AddNewForEstimate(new EstimateCopyToInvoiceParams(estimate).GetNewInvoiceForEstimatesParams()));
        Device.WaitForIdle();
        var invoice = invoiceDetail.Invoice;
        Assert.Equal((estimate.Id, customer.Id), (invoice.EstimateId.Value, invoice.CustomerId));
        Assert.Equal(177.00m, invoice.Total);
        Assert.Equal(0m, estimate.ToBeInvoiced);
    }

    [Fact]
    public void Job08_Invoices_LinesAreTaxedAndAPartPaymentOfTheApprovedInvoiceLeavesTheAmountDue()
    {
        var workspace = SignedIn();
        var customer = NewCustomer("Job08 customer");
        var detail = Device.Run(() => (InvoiceDetailViewModel)InvoiceDetailFactory.CreateInstance(workspace, customer, null));
        Run(() => detail.AddNew());
        AddLine<InvoiceLineDetailBaseViewModel>(detail.AddNewInvoiceLine, "Labour", line => { line.InvoiceLine.Quantity = 1.5m; line.Done(); });
        AddLine<InvoiceLineDetailBaseViewModel>(detail.AddNewInvoiceLine, "Misc", line => { line.InvoiceLine.Description = "Call-out"; line.InvoiceLine.UnitPrice = 80m; line.Done(); });

        // 1.5 x 55.00 + 80.00, 20% tax.
        var invoice = detail.Invoice;
        Assert.Equal(162.50m, invoice.SubTotal);
        Assert.Equal(32.50m, Assert.Single(invoice.InvoiceTaxTotals).Total);
        Assert.Equal(195.00m, invoice.Total);

        Device.Run(detail.Approve);
        Device.WaitForIdle();
        Assert.Equal(InvoiceStatus.Approved, detail.Invoice.Status);
        Device.Run(detail.AddNewInvoicePayment);
        var payment = OnScreen<InvoicePaymentDetailViewModel>();
        Assert.Equal(195.00m, payment.InvoicePayment.Amount);
        Device.Run(() => { payment.InvoicePayment.Amount = 120m; payment.Done(); });
        Device.WaitForIdle();
        Assert.Equal((120m, 75m, false), (detail.Invoice.Paid, detail.Invoice.Due, detail.Invoice.IsFullyPaid));

        Assert.True(Run(() => detail.Save(false, "")));
        var stored = Assert.Single(Stored("InvoiceEntity"), i => i.Value<string>("Id") == invoice.Id.ToString());
        Assert.Equal((InvoiceStatus.Approved, 75m), (stored.Value<int>("Status"), stored.Value<decimal>("Due")));
        Assert.Equal(120m, Assert.Single(Stored("InvoicePaymentEntity"), p => p.Value<string>("InvoiceId") == invoice.Id.ToString()).Value<decimal>("Amount"));
    }

    [Fact]
    public void Job09_Purchases_SupplierInvoiceForAJobIsTotalledAndItsLineCopiedToTheJobMaterials()
    {
        var workspace = SignedIn();
        var customer = NewCustomer("Job09 customer");
        var product = NewProduct("Job09 copper pipe", 10m);
        var detail = Device.Run(() => JobDetailFactory.CreateInstance(workspace, customer, null));
        var job = Run(() => detail.AddNew());
        Device.Run(() => job.Description = "Re-pipe the kitchen");
        Assert.True(Run(() => detail.Save(false, "")));

        Device.Run(detail.AddNewSupplierInvoice);
        var bill = OnScreen<SupplierInvoiceDetailViewModel>();
        Device.Run(() => { bill.SupplierInvoice.Supplier = product.Supplier; bill.SupplierInvoice.InvoiceNumber = "B-0901"; });
        AddLine<SupplierInvoiceLineDetailViewModel>(bill.AddNewSupplierInvoiceLine, "Product", line => { line.SupplierInvoiceLine.Product = product; line.SupplierInvoiceLine.Quantity = 4; line.Done(); });
        Assert.Equal((40m, 8m, 48m), (bill.SupplierInvoice.SubTotal, bill.SupplierInvoice.Tax, bill.SupplierInvoice.Total));
        Device.Run(bill.Save);
        Device.WaitForIdle();
        var stored = Assert.Single(Stored("SupplierInvoiceEntity"), s => s.Value<string>("Id") == bill.SupplierInvoice.Id.ToString());
        Assert.Equal((job.Id.ToString(), 48m), (stored.Value<string>("JobId"), stored.Value<decimal>("Total")));

        Device.Run(detail.SelectSupplierInvoiceAndCopyToMaterials);
        Device.Screen();
        Device.Tap("B-0901");
        Device.Tap("JOB09-COPPER-PIPE");
        var lines = OnScreen<SelectSupplierInvoiceLinesToJobViewModel>();
        Device.Run(() => lines.SelectItemsCompleted(false));
        Device.Screen();
        Device.Tap("Done");
        var material = Assert.Single(Device.Run(() => job.JobProducts.ToList()));
        Assert.Equal((product.Id, 4m, 10m), (material.ProductId, material.Quantity, material.ProductUnitCost));
        Assert.True(Run(() => detail.Save(false, "")));
        var storedMaterial = Assert.Single(Stored("JobProductEntity"), p => p.Value<string>("JobId") == job.Id.ToString());
        Assert.Equal(Assert.Single(bill.SupplierInvoice.SupplierInvoiceLines).Id.ToString(), storedMaterial.Value<string>("SupplierInvoiceLineId"));
    }
}
