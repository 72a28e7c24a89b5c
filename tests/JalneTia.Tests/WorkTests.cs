using JalneTia.Common.Application.TextAssistant.Enums;
using JalneTia.Common.Application.TextAssistant.Interfaces;
using Mellatra.Core.Application.Jobs.Enumerations;
using Newtonsoft.Json.Linq;
using Xunit;

namespace JalneTia.Tests;

/// <summary>
/// The work jobs (6-9: jobs, quotes, invoices, purchases) through the program's own view models against the API
/// server stand-in, and the rules they rest on (totals and tax, amount due, list filters, validation).
/// </summary>
[Collection(ProgramCollection.Name)]
public class WorkTests(ProgramFixture fixture) : IDisposable
{
    private Host.Device Device => fixture.Device;

    /// <summary>Signing out closes the screens a test left open (unsaved ones too) before the next test signs in.</summary>
    public void Dispose()
    {
        // Dialogs are dismissed first. SignOut then logs out only while the session is still
        // authenticated, and it waits for the app to go idle.
        AnswerAlerts();
        fixture.SignOut();
    }

    /// <summary>Answers the alerts on screen (a total that changed, a value refused) with OK, as a user does.</summary>
    private void AnswerAlerts()
    {
        // The loop stops after five rounds, so a dialog that keeps coming back cannot hold a test
        // forever. The screen is read before each tap, the same pairing these tests use wherever a
        // tap follows a change made in code.
        for (var i = 0; i < 5 && Device.Run(() => Android.App.Dialog.Showing.Count) > 0; i++)
        {
            Device.Screen();
            Device.Tap(AppStrings.OK);
        }
    }

    private IWorkspace SignedIn()
    {
        fixture.SignIn();
        // The workspace is read on the main thread once signed in; the detail and list view models
        // below are built on it.
        return Device.Run(() => AppContext.Current.MainViewModel.Workspace);
    }

    /// <summary>A customer saved as the program makes one (CustomerHelper.InitNewCustomer).</summary>
    private CustomerEntity NewCustomer(string name) => fixture.Run(async () =>
    {
        // The customer is put into the context before InitNewCustomer sets its defaults, and the
        // name is set last. The assert on SubmitChanges makes a failed setup fail the test here
        // rather than later.
        var customer = new CustomerEntity { Id = Guid.NewGuid() };
        MellatraDomainContext.Default.Customers.Add(customer);
        CustomerHelper.InitNewCustomer(customer);
        customer.CustomerName = name;
        Assert.True(await MellatraDomainContext.Default.SubmitChanges(new Entity[] { customer }));
        return customer;
    });

    /// <summary>A product as the products screen saves one: its supplier, cost and markup pricing, the default tax rate.</summary>
    private ProductEntity NewProduct(string description, decimal unitCost) => fixture.Run(async () =>
    {
        var supplier = new SupplierEntity { Id = Guid.NewGuid() };
        MellatraDomainContext.Default.Suppliers.Add(supplier);
        SupplierHelper.InitNewSupplier(supplier);
        supplier.SupplierName = description + " supplier";
        var product = new ProductEntity { Id = Guid.NewGuid() };
        MellatraDomainContext.Default.Products.Add(product);
        product.Supplier = supplier;
        // The code is the description in upper case with spaces as hyphens. For example, "Job09
        // copper pipe" becomes "JOB09-COPPER-PIPE", which a later test taps by that text.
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
        // Waiting for idle first lets a page that the last action pushed reach the top. The result
        // is null when the top page is not an IView or its view model is not a T, and tests use
        // that to tell whether a line screen stayed open.
        Device.WaitForIdle();
        return Device.Run(() => (Device.CurrentPage as IView)?.ViewModel as T);
    }

    /// <summary>Adds a line as a user does: the add button's action sheet, the kind tapped, the line screen filled in and closed.</summary>
    private void AddLine<T>(Action addNew, string kind, Action<T> fillAndClose) where T : class
    {
        // addNew runs on the main thread and opens the action sheet; the screen is read so that
        // the kind can be tapped by its text.
        Device.Run(addNew);
        Device.Screen();
        Device.Tap(kind);
        var line = OnScreen<T>();
        Assert.NotNull(line);
        // fillAndClose runs on the main thread with the line screen's view model, and it is
        // expected to close that screen itself.
        Device.Run(() => fillAndClose(line));
        Device.WaitForIdle();
        // A line added on its screen has moved the total already: back on the document no "total changed" alert.
        var screen = Device.Screen();
        Assert.DoesNotContain(AppStrings.QuoteTotalChanged, screen);
        Assert.DoesNotContain(AppStrings.InvoiceTotalChanged, screen);
        // Any other dialog still showing, such as a refused value, is answered so that the next
        // step starts with a clear screen.
        AnswerAlerts();
    }

    /// <summary>
    /// A quote made as a user makes one: 2 hours of labour at the billing rate's 55.00 and 3 of a product costing 10.00
    /// (12.50 with the price group's 25% markup), 20% tax on each.
    /// </summary>
    private (EstimateDetailViewModel Detail, EstimateEntity Estimate) NewQuote(IWorkspace workspace, string customerName)
    {
        var customer = NewCustomer(customerName);
        // The product's description starts with the customer name, which makes its code differ
        // from the products other tests create.
        var product = NewProduct(customerName + " radiator", 10m);
        var detail = Device.Run(() => (EstimateDetailViewModel)EstimateDetailFactory.CreateInstance(workspace, customer, null));
        var estimate = fixture.Run(() => detail.AddNew());
        // Only the quantity is set on the labour line, so its price comes from the billing rate: 2
        // × 55.00 = 110.00. The product line gives 3 × 12.50 = 37.50.
        AddLine<EstimateLineDetailBaseViewModel>(detail.AddNewEstimateLine, "Labour", line => { line.EstimateLine.Quantity = 2; line.Done(); });
        AddLine<EstimateLineDetailBaseViewModel>(detail.AddNewEstimateLine, "Product", line => { line.EstimateLine.Product = product; line.EstimateLine.Quantity = 3; line.Done(); });
        return (detail, estimate);
    }

    /// <summary>A new invoice made from quotes, as the invoice screen makes it.</summary>
    private InvoiceEntity InvoiceFor(IWorkspace workspace, NewInvoiceForEstimatesParams copy)
    {
        // A fresh view model with its own empty list makes the invoice. The invoice is read after
        // the app goes idle so that the copy from the quotes has finished.
        var detail = Device.Run(() => new InvoiceDetailViewModel(workspace, new FastObservableCollection<InvoiceEntity>()));
        Device.Run(() => detail.AddNewForEstimate(copy));
        Device.WaitForIdle();
        return detail.Invoice;
    }

    [Fact]
    public void Job06_Jobs_NewJobWithATaskIsSavedAndListed()
    {
        var workspace = SignedIn();
        var customer = NewCustomer("Job06 customer");
        var detail = Device.Run(() => JobDetailFactory.CreateInstance(workspace, customer, null));
        var job = fixture.Run(() => detail.AddNew());
        // AddNewJobTask also opens the task screen, which OnScreen picks up next.
        Device.Run(() =>
        {
            job.Description = "Replace boiler";
            detail.AddNewJobTask();
            job.JobTasks.Single().DisplayName = "Drain system";
        });
        // A staff member picked on the task is put on the job, which is then Assigned.
        var task = OnScreen<JobTaskDetailViewModel>();
        // The signed-in user's own name is tapped in the staff picker, then Back closes the picker
        // and Done closes the task.
        Device.Run(task.SelectStaff);
        Device.Screen();
        Device.Tap(Device.Run(() => AppContext.Current.StaffMember.FullName));
        Device.Tap("Back");
        Device.Run(task.Done);
        // Saving takes the job out of Added, which task editing rests on for a user who may only access jobs.
        var tasksAnnouncedIn = new List<EntityState>();
        // The handler records the job's state each time CanUpdateTasks is announced. The assert
        // below needs at least one announcement made once the job was Unchanged, so the property
        // has to be raised again after the save.
        System.ComponentModel.PropertyChangedEventHandler announced = (_, e) => { if (e.PropertyName == nameof(JobEntity.CanUpdateTasks)) tasksAnnouncedIn.Add(job.EntityState); };
        Device.Run(() => job.PropertyChanged += announced);
        Assert.True(fixture.Run(() => detail.Save(false, "")));
        // The handler is removed so that later changes to the job add nothing to the list.
        Device.Run(() => job.PropertyChanged -= announced);
        Assert.Contains(EntityState.Unchanged, tasksAnnouncedIn);

        // Assert.Single with a predicate fails unless exactly one stored job has this id, and it
        // returns that job.
        var stored = Assert.Single(fixture.Stored("JobEntity"), j => j.Value<string>("Id") == job.Id.ToString());
        Assert.Equal(job.JobNumber, stored.Value<string>("JobNumber"));
        Assert.Contains(fixture.Stored("JobTaskEntity"), t => t.Value<string>("JobId") == job.Id.ToString() && t.Value<string>("DisplayName") == "Drain system");

        var list = Device.Run(() => new JobListViewModel(workspace));
        // The list is loaded through the same request its AllActive tab uses, and the job must be
        // in it with the Assigned status that picking staff gave it.
        fixture.Run(() => list.GetJobsByFilterAsync(JobListFilter.AllActive));
        Assert.Contains(list.Jobs, j => j.Id == job.Id && j.Description == "Replace boiler" && j.JobStatusId == (int)JobStatusEnum.Assigned);

        // A template given a job category is listed under that category.
        var category = Device.Run(() => MellatraDomainContext.Default.ActiveJobType2s.First());
        var template = Device.Run(() =>
        {
            var template = JobTemplateHelper.CreateNewJobTemplate("Job06 template");
            template.JobType2 = category;
            return template;
        });
        // The template joins the category's collection as soon as JobType2 is set, with no save.
        Assert.Contains(template, Device.Run(() => category.JobTemplates.ToList()));
        // The unsaved template is reverted so that it does not stay in the shared context.
        Device.Run(() => MellatraDomainContext.Default.RevertEntity(template));
    }

    [Fact]
    public void Job06_ServiceReports_AnApprovedReportIsStoredAwaitingTheCustomersAcceptance()
    {
        var workspace = SignedIn();
        var customer = NewCustomer("Report customer");
        var detail = Device.Run(() => JobDetailFactory.CreateInstance(workspace, customer, null));
        fixture.Run(() => detail.AddNew());
        // The job is saved before the report is added.
        Assert.True(fixture.Run(() => detail.Save(false, "")));
        Device.Run(detail.AddNewJobServiceReport);
        var report = OnScreen<JobServiceReportOverviewViewModel>();
        // Terms typed on the report stay when the overview shows them as its footer.
        Device.Run(() => report.JobServiceReport.Terms = "Paid on completion");
        Device.Screen();
        // Approving asks for confirmation, and the Yes tap confirms it.
        Device.Tap("Approve");
        Device.Tap(AppStrings.Yes);
        Device.WaitForIdle();

        var approved = Device.Run(() => report.JobServiceReport);
        Assert.Equal(JobServiceReportStatus.AwaitingAcceptance, approved.Status);
        var stored = Assert.Single(fixture.Stored("JobServiceReportEntity"), r => r.Value<string>("Id") == approved.Id.ToString());
        // The stored status is compared as its integer value, because the data file holds the enum
        // as a number.
        Assert.Equal(((int)JobServiceReportStatus.AwaitingAcceptance, "Paid on completion"), (stored.Value<int>("Status"), stored.Value<string>("Terms")));
        // Cancel closes the report overview that the test left open.
        Device.Tap("Cancel");
    }

    [Fact]
    public void Job06_Jobs_TheListOpensFromTheMoreMenuAndBackReturnsToTheMenu()
    {
        SignedIn();
        Device.Tap("More");
        // Tap returns the screen dump. The page marker in it shows which view is on top, first the
        // job list and then, after Back, the More menu.
        Assert.Contains("| JobListView ==", Device.Tap("Jobs"));
        Assert.Contains("| MoreView ==", Device.Back());
    }

    [Fact]
    public void Job06_Jobs_TheDescriptionEditorOpensOverANewJobAndClosesBackToIt()
    {
        SignedIn();
        Device.Tap("More");
        Device.Tap("Jobs");
        // InnerButton on the job list adds a new job and opens its detail screen.
        Device.Tap("InnerButton");
        var detail = OnScreen<JobDetailViewModel>();
        Device.Tap("Description");
        Assert.NotNull(OnScreen<RichTextEntryViewModel>());
        // The editor's assistant sends its analytics event for each shortcut, the friendly and direct tones too.
        foreach (var tone in new[] { ImproveWritingShortcut.ToneFriendly, ImproveWritingShortcut.ToneDirect })
            Device.Run(() => AppContext.GetService<ITextAssistantService>().SendImproveWritingAnalyticsEvent(tone, EntityType.Job, TaskContext.Description));

        Device.Tap("Cancel");
        // Cancel on the editor must return to the same job view model instance. The second Cancel
        // closes the new job.
        Assert.Same(detail, OnScreen<JobDetailViewModel>());
        Device.Tap("Cancel");
    }

    [Fact]
    public void Job06_Jobs_MaterialAndMiscCostAreAddedOnTheirScreensAndTheTimerButtonsFollowTheTimer()
    {
        var workspace = SignedIn();
        var customer = NewCustomer("Job06 costs customer");
        var product = NewProduct("Job06 valve", 10m);
        var detail = Device.Run(() => JobDetailFactory.CreateInstance(workspace, customer, null));
        var job = fixture.Run(() => detail.AddNew());
        Assert.True(fixture.Run(() => detail.Save(false, "")));

        Device.Run(detail.AddNewJobProduct);
        var material = OnScreen<JobProductDetailViewModel>();
        // The material screen must show its amount label text.
        Assert.Contains(material.AmountLabelText, Device.Screen());
        Device.Run(() => { material.JobProduct.Product = product; material.Done(); });
        Device.Run(detail.AddNewJobMiscCost);
        var misc = OnScreen<JobMiscCostDetailViewModel>();
        Device.Run(() => { misc.JobMiscCost.Description = "Skip hire"; misc.JobMiscCost.UnitPrice = 80m; misc.Done(); });
        Assert.True(fixture.Run(() => detail.Save(false, "")));
        Assert.Contains(fixture.Stored("JobProductEntity"), p => p.Value<string>("JobId") == job.Id.ToString() && p.Value<string>("ProductId") == product.Id.ToString());
        Assert.Contains(fixture.Stored("JobMiscCostEntity"), m => m.Value<string>("JobId") == job.Id.ToString() && m.Value<string>("Description") == "Skip hire");
        // A cost edited on the saved job, which itself is unchanged, is saved before the timer starts.
        Device.Run(() => job.JobMiscCosts.Single().Description = "Skip hire, two days");

        Device.Screen();
        Device.Tap(AppStrings.StartTimer);
        Assert.Contains(AppStrings.StopTimer, Device.Tap("Start"));
        Assert.Contains(fixture.Stored("JobMiscCostEntity"), m => m.Value<string>("JobId") == job.Id.ToString() && m.Value<string>("Description") == "Skip hire, two days");
        // Stopping books the time and shows the job's time list, whose header holds its add button.
        Assert.Contains(AppStrings.AddTimesheetEntry, Device.Tap(AppStrings.StopTimer));
        // After stopping, no Stop Timer button is left on the screen.
        Assert.DoesNotContain(AppStrings.StopTimer, Device.Screen());
    }

    [Fact]
    public void Job07_Quotes_LabourAndProductLinesAreTotalledAndTaxedAndTheQuoteIsCopiedToAnInvoice()
    {
        var workspace = SignedIn();
        var (detail, estimate) = NewQuote(workspace, "Job07 customer");

        // The lines come to 2 × 55.00 = 110.00 and 3 × 12.50 = 37.50, which makes a subtotal of
        // 147.50 with 20% tax of 29.50 and a total of 177.00.
        Assert.Equal([110.00m, 37.50m], estimate.EstimateLines.OrderBy(l => l.SortOrder).Select(l => l.Amount));
        Assert.Equal(147.50m, estimate.SubTotal);
        Assert.Equal(29.50m, Assert.Single(estimate.EstimateTaxTotals).Total);
        Assert.Equal(177.00m, estimate.Total);
        // A gross profit of 147.50 − 57.50 leaves 90.00 of cost, 30.00 of it the three products at
        // 10.00.
        Assert.Equal(57.50m, estimate.GrossProfit);
        Assert.True(fixture.Run(() => detail.Save(false, "")));
        Assert.Equal(177.00m, Assert.Single(fixture.Stored("EstimateEntity"), e => e.Value<string>("Id") == estimate.Id.ToString()).Value<decimal>("Total"));
        Assert.Equal(2, fixture.Stored("EstimateLineEntity").Count(l => l.Value<string>("EstimateId") == estimate.Id.ToString()));

        var invoice = InvoiceFor(workspace, Device.Run(() => new EstimateCopyToInvoiceParams(estimate).GetNewInvoiceForEstimatesParams()));
        // The invoice is linked to the quote and takes its customer and its full 177.00, which
        // leaves nothing on the quote to invoice.
        Assert.Equal((estimate.Id, estimate.CustomerId.Value), (invoice.EstimateId.Value, invoice.CustomerId));
        Assert.Equal(177.00m, invoice.Total);
        Assert.Equal(0m, estimate.ToBeInvoiced);

        // With its groups grouped, the quote's group is one line for what its lines come to.
        var grouped = InvoiceFor(workspace, Device.Run(() =>
        {
            // The group is added to the context and every line of the quote is put into it before
            // the copy parameters are built.
            var group = new EstimateLineGroupEntity { Id = Guid.NewGuid(), EstimateId = estimate.Id, DisplayName = "Bathroom" };
            MellatraDomainContext.Default.EstimateLineGroups.Add(group);
            foreach (var line in estimate.EstimateLines)
                line.EstimateLineGroup = group;
            return new EstimateCopyToInvoiceParams(estimate) { GroupEstimateGroupsIntoASingleLine = true }.GetNewInvoiceForEstimatesParams();
        }));
        var groupLine = Assert.Single(grouped.InvoiceLines);
        // The one line carries the group's name and its lines' 147.50 before tax, while the
        // invoice total still adds the 29.50 of tax to make 177.00.
        Assert.Equal(("Bathroom", 147.50m, 177.00m), (groupLine.Description, groupLine.Amount, grouped.Total));
    }

    [Fact]
    public void Job07_Quotes_AListReloadWhileANewQuoteIsOpenKeepsItOnceInTheList()
    {
        var workspace = SignedIn();
        var list = Device.Run(() => new EstimateListViewModel(workspace));
        Device.Run(list.AddNewEstimate);
        var quote = OnScreen<EstimateDetailViewModel>();
        // The list is reloaded while the new, unsaved quote is still open.
        fixture.Run(list.RefreshEstimates);
        // Assert.Single with a predicate fails if the reload dropped the open quote or listed it
        // twice.
        Assert.Single(list.Estimates, e => e == quote.Estimate);
    }

    [Fact]
    public void Job07_Quotes_APriceGroupPickedFromTheActiveOnesRepricesTheLines()
    {
        var workspace = SignedIn();
        var (detail, estimate) = NewQuote(workspace, "Price group customer");
        var trade = fixture.Run(async () =>
        {
            var group = new PriceGroupEntity { Id = Guid.NewGuid() };
            MellatraDomainContext.Default.PriceGroups.Add(group);
            (group.Description, group.ProductMarkup) = (ProgramFixture.Unique("Trade"), 0.15m);
            Assert.True(await MellatraDomainContext.Default.SubmitChanges(new Entity[] { group }));
            return group;
        });
        try
        {
            Device.Run(detail.SelectPricingLevel);
            Device.Screen();
            Device.Tap(trade.Description);
            // Repricing the lines can raise an alert, so any dialog is answered before the check.
            AnswerAlerts();
            // The quote takes the group's id, and its product line is repriced from 12.50 to 10.00
            // × 1.15 = 11.50.
            Assert.Equal((trade.Id, 11.50m), (estimate.PriceGroupId, estimate.EstimateLines.Single(l => l.Product != null).UnitPrice));
        }
        finally
        {
            // Archived again, so the other tests find the seed's one active price group.
            fixture.Run(() => { trade.IsArchived = true; return MellatraDomainContext.Default.SubmitChanges(new Entity[] { trade }); });
        }
    }

    [Fact]
    public void Job07_Quotes_FromItsOptionsAQuoteIsCopiedWholeOrInPartToAnInvoiceAndToAPurchaseOrder()
    {
        var workspace = SignedIn();
        var (quote, estimate) = NewQuote(workspace, "Quote copies customer");
        Assert.True(fixture.Run(() => quote.Save(false, "")));

        // 40% of it: the amount screen's Next opens the invoice, and its Save goes back to the quote.
        Device.Run(quote.ShowOptions);
        Device.Screen();
        Device.Tap(AppStrings.CopyToInvoice);
        Device.Tap(AppStrings.PercentageOfQuoteTitle);
        var part = OnScreen<EnterPartialAmountForInvoiceViewModel>();
        // The percentage is a fraction: 0.4 is 40% of the quote. Done on the amount screen opens
        // the invoice screen.
        Device.Run(() => { part.PercentageOfTotal = 0.4m; part.Done(); });
        var partInvoice = OnScreen<InvoiceDetailViewModel>();
        // Saving this invoice must return to the same quote view model instance.
        Assert.True(fixture.Run(() => partInvoice.Save(true, "")));
        Assert.Same(quote, OnScreen<EstimateDetailViewModel>());

        Device.Run(quote.ShowOptions);
        Device.Screen();
        Device.Tap(AppStrings.CopyToInvoice);
        // Copying the entire quote opens a screen whose Done opens the invoice.
        Device.Tap(AppStrings.CopyEntireQuote);
        Device.Tap("Done");
        var invoice = OnScreen<InvoiceDetailViewModel>();
        Assert.Equal((estimate.Id, 177.00m), (invoice.Invoice.EstimateId.Value, invoice.Invoice.Total));
        Assert.True(fixture.Run(() => invoice.Save(false, "")));
        // Each of the quote's two lines must be stored as a line of the invoice.
        Assert.Equal(2, fixture.Stored("InvoiceLineEntity").Count(l => l.Value<string>("InvoiceId") == invoice.Invoice.Id.ToString()));
        Device.Run(() => invoice.CloseView());
        // Back on the quote its invoice section counts both saved invoices.
        Assert.Matches($"#textViewText \"2\"\\s+\\[\\d+\\] text #labelTextView \"{AppStrings.Invoices}\"", Device.Screen());

        Device.Run(quote.ShowOptions);
        Device.Screen();
        Device.Tap(AppStrings.CopyToPurchaseOrder);
        var copy = OnScreen<EstimateCopyToPurchaseOrderParamsViewModel>();
        Device.Run(() =>
        {
            // The supplier is the product's own supplier, and only the product line is selected
            // for the order.
            copy.Object.Supplier = estimate.EstimateLines.Single(l => l.Product != null).Product.Supplier;
            copy.Object.Lines.Single(l => l.EstimateLine.Product != null).IsSelected = true;
        });
        Device.Screen();
        Device.Tap("Done");
        var order = OnScreen<PurchaseOrderDetailViewModel>();
        var line = Assert.Single(order.PurchaseOrder.PurchaseOrderLines);
        // The order line takes the product's 10.00 cost, not its 12.50 sale price, so 3 × 10.00 =
        // 30.00.
        Assert.Equal((3m, 10m, 30m), (line.Quantity, line.UnitPrice, order.PurchaseOrder.SubTotal));
    }

    [Fact]
    public void Job07_Quotes_ATemplateIsFoundAndAppliedToANewQuoteAndDeletingTheQuoteAsksToDeleteIt()
    {
        var workspace = SignedIn();
        // A unique name means the search below can match only this template.
        var name = ProgramFixture.Unique("Boiler quote");
        var template = fixture.Run(async () =>
        {
            var template = new EstimateTemplateEntity { Id = Guid.NewGuid(), EstimateTemplateName = name, TaxCalculationMethodId = AppContext.Current.SystemOptions.DefaultTaxCalculationMethodId };
            MellatraDomainContext.Default.EstimateTemplates.Add(template);
            var line = new EstimateTemplateLineEntity { Id = Guid.NewGuid() };
            MellatraDomainContext.Default.EstimateTemplateLines.Add(line);
            (line.EstimateTemplate, line.CostType, line.Description, line.Quantity, line.UnitPrice, line.TaxRate) = (template, 3, "Flue check", 1m, 40m, AppContext.Current.SystemOptions.DefaultTaxRate);
            Assert.True(await MellatraDomainContext.Default.SubmitChanges(new Entity[] { template, line }));
            return template;
        });
        var customer = NewCustomer("Template customer");
        var detail = Device.Run(() => (EstimateDetailViewModel)EstimateDetailFactory.CreateInstance(workspace, customer, null));
        // AddNewFromTemplate creates the quote and opens the template selector, which OnScreen
        // picks up.
        fixture.Run(() => detail.AddNewFromTemplate());
        var estimate = Device.Run(() => detail.Estimate);

        var selector = OnScreen<ItemTemplateSelectorViewModel<EstimateTemplateEntity, EstimateEntity>>();
        // The search must find exactly this one template.
        var found = Assert.Single(fixture.Run(() => selector.SearchTemplates(name)).Cast<EstimateTemplateEntity>());
        Device.Run(() => { selector.SelectedTemplate = found; selector.ApplyTemplate(); });
        Device.WaitForIdle();
        // Applying the template must give the quote its single line and a total of 40.00 + 8.00 =
        // 48.00.
        Assert.Equal(("Flue check", 48m), (Assert.Single(estimate.EstimateLines).Description, estimate.Total));
        // The quote screen shows the applied line at once.
        Assert.Contains("Flue check", Device.Screen());

        Assert.True(fixture.Run(() => detail.Save(false, "")));
        Device.Run(detail.Delete);
        var asked = Device.Screen();
        // Deleting a saved quote shows the delete confirmation, not the delete enquiry question.
        Assert.Contains(AppStrings.ConfirmDeleteMessage, asked);
        Assert.DoesNotContain(AppStrings.DeleteEnquiry, asked);
        // Back cancels the question (a tap on "Cancel" found the screen's own Cancel first and left it showing).
        Device.Back();
    }

    [Fact]
    public void Job07_Quotes_AQuoteWhoseLinesTheJobHasNotLoadedIsCopiedToTheJobsTasksAndMaterials()
    {
        var workspace = SignedIn();
        var (quote, estimate) = NewQuote(workspace, "Quote to job customer");
        var detail = Device.Run(() => JobDetailFactory.CreateInstance(workspace, estimate.Customer, null));
        var job = fixture.Run(() => detail.AddNew());
        // Linking the quote to the job and then saving the quote stores the link before the job
        // copies from it.
        Device.Run(() => { job.Description = "From the quote"; estimate.Job = job; });
        Assert.True(fixture.Run(() => quote.Save(false, "")));
        // The job screen loads its quotes as a list, without their lines.
        Device.Run(() => MellatraDomainContext.Default.EstimateLines.Clear());

        void Copy<T>(Action select) where T : class
        {
            Device.Run(select);
            // The two copy screens have different view model types, so the result is read as
            // dynamic in order to set Object.Estimate on either.
            var copy = OnScreen<T>() as dynamic;
            Device.Run(() => copy.Object.Estimate = estimate);
            Device.Screen();
            Device.Tap("Done");
        }
        Copy<EstimateCopyToJobTasksParamsViewModel>(detail.SelectEstimateAndCopyToTasks);
        Copy<EstimateCopyToJobMaterialsParamsViewModel>(detail.SelectEstimateAndCopyToMaterials);
        // The task copy must give the job one task, even though the quote's lines were cleared
        // from the context before the copy.
        Assert.Single(Device.Run(() => job.JobTasks.ToList()));
        var material = Assert.Single(Device.Run(() => job.JobProducts.ToList()));
        // The material takes the quote's quantity of 3 and its sale price of 12.50.
        Assert.Equal((3m, 12.50m), (material.Quantity, material.UnitPrice));
    }

    [Fact]
    public void Job08_Invoices_LinesAreTaxedAndAPartPaymentOfTheApprovedInvoiceLeavesTheAmountDueAndPaidInFullItStillOpens()
    {
        var workspace = SignedIn();
        var customer = NewCustomer("Job08 customer");
        var detail = Device.Run(() => (InvoiceDetailViewModel)InvoiceDetailFactory.CreateInstance(workspace, customer, null));
        fixture.Run(() => detail.AddNew());
        AddLine<InvoiceLineDetailBaseViewModel>(detail.AddNewInvoiceLine, "Labour", line => { line.InvoiceLine.Quantity = 1.5m; line.Done(); });
        AddLine<InvoiceLineDetailBaseViewModel>(detail.AddNewInvoiceLine, "Misc", line => { line.InvoiceLine.Description = "Call-out"; line.InvoiceLine.UnitPrice = 80m; line.Done(); });

        // 1.5 x 55.00 + 80.00, 20% tax.
        var invoice = detail.Invoice;
        Assert.Equal(162.50m, invoice.SubTotal);
        // The lines come to 1.5 × 55.00 = 82.50 and 80.00, a subtotal of 162.50; 20% tax of 32.50
        // makes 195.00.
        Assert.Equal(32.50m, Assert.Single(invoice.InvoiceTaxTotals).Total);
        Assert.Equal(195.00m, invoice.Total);

        Device.Run(detail.Approve);
        Device.WaitForIdle();
        Assert.Equal(InvoiceStatus.Approved, detail.Invoice.Status);
        // The approved invoice's screen takes payments at once, and Done saves one with the invoice (it has no Save).
        Device.Screen();
        Device.Tap(AppStrings.AddNewInvoicePayment);
        var payment = OnScreen<InvoicePaymentDetailViewModel>();
        // A new payment starts at the full 195.00 due.
        Assert.Equal(195.00m, payment.InvoicePayment.Amount);
        Device.Run(() => { payment.InvoicePayment.Amount = 120m; payment.Done(); });
        Device.WaitForIdle();
        // Paying 120.00 of 195.00 leaves 75.00 due, so the invoice is not fully paid.
        Assert.Equal((120m, 75m, false), (detail.Invoice.Paid, detail.Invoice.Due, detail.Invoice.IsFullyPaid));
        Assert.Contains($"{AppStrings.AmountDue}: 75.00", Device.Screen());
        // Onsite payment is web payment; this company has not set it up, so it is shown how to.
        Assert.Contains(AppStrings.TakeOnsiteWebPaymentTitle, Device.Tap(AppStrings.TakeOnsitePaymentButton));
        // ToolbarLeftButton closes the web payment setup screen.
        Device.Tap("ToolbarLeftButton");

        var stored = Assert.Single(fixture.Stored("InvoiceEntity"), i => i.Value<string>("Id") == invoice.Id.ToString());
        // The stored status is compared as its integer value next to the stored amount due.
        Assert.Equal((InvoiceStatus.Approved, 75m), (stored.Value<int>("Status"), stored.Value<decimal>("Due")));
        Assert.Equal(120m, Assert.Single(fixture.Stored("InvoicePaymentEntity"), p => p.Value<string>("InvoiceId") == invoice.Id.ToString()).Value<decimal>("Amount"));

        // The list's tabs keep to their invoices: this part-paid one is under Unpaid, not Paid nor Draft (the tab left selected).
        bool Listed(InvoiceListFilter tab)
        {
            var list = Device.Run(() => new InvoiceListViewModel(workspace));
            fixture.Run(() => list.GetInvoicesAsync(tab));
            return list.Invoices.Any(i => i.Id == invoice.Id);
        }
        // A fresh list is loaded for each tab, and only this invoice's presence in it is checked.
        Assert.Equal((true, false, false), (Listed(InvoiceListFilter.Unpaid), Listed(InvoiceListFilter.Paid), Listed(InvoiceListFilter.Draft)));

        // Paid in full, it has no onsite payment button, and it opens again.
        Device.Tap(AppStrings.AddNewInvoicePayment);
        var rest = OnScreen<InvoicePaymentDetailViewModel>();
        // Paying 95.00 of the 75.00 due is refused for the 20.00 it pays over.
        Device.Run(() => { rest.InvoicePayment.Amount = 95m; rest.Done(); });
        // 95.00 against the 75.00 due is 20.00 over, and the error message is expected to show
        // that amount formatted as "20.00".
        Assert.Contains(string.Format(AppStrings.InvoiceOverPaymentError, "20.00"), Device.Run(() => rest.InvoicePayment.ValidationErrors.Select(e => e.ErrorMessage).ToList()));
        Device.Run(() => rest.InvoicePayment.Amount = 75m);
        Device.Run(rest.Done);
        Device.WaitForIdle();
        // Paying the exact 75.00 left makes the invoice fully paid.
        Assert.True(detail.Invoice.IsFullyPaid);
        // The open invoice's badge says so at once.
        Assert.Contains($"#right_badge \"{AppStrings.Paid}\"", Device.Screen());
        Device.Run(() => detail.CloseView());
        // Reopening through the factory's Edit must open a screen for the same invoice.
        fixture.Run(() => InvoiceDetailFactory.CreateInstance(workspace, customer, null).Edit(invoice));
        Assert.Equal(invoice.Id, OnScreen<InvoiceDetailViewModel>().Invoice.Id);
    }

    [Fact]
    public void Job08_Invoices_AnInvoiceMadeOnAJobIsForItsCustomerLinkedToItAndTakesWhatIsLeftToInvoiceAtTheJobsPrices()
    {
        var workspace = SignedIn();
        var customer = NewCustomer("Job invoice customer");
        var product = NewProduct("Job invoice valve", 10m);
        var detail = Device.Run(() => JobDetailFactory.CreateInstance(workspace, customer, null));
        var job = fixture.Run(() => detail.AddNew());
        Device.Run(() =>
        {
            job.Description = "Boiler repair";
            var cost = new JobMiscCostEntity { Id = Guid.NewGuid() };
            MellatraDomainContext.Default.JobMiscCosts.Add(cost);
            (cost.Job, cost.Description, cost.Quantity, cost.UnitPrice, cost.TaxRate) = (job, "Call-out", 1m, 80m, AppContext.Current.SystemOptions.DefaultTaxRate);
            // The valve is sold on this job at 20.00, not at the price list's 12.50.
            var material = new JobProductEntity { Id = Guid.NewGuid() };
            MellatraDomainContext.Default.JobProducts.Add(material);
            (material.Job, material.Product) = (job, product);
            (material.Quantity, material.UnitPrice) = (1m, 20m);
        });
        // Save is called with true here, where the other tests in this class pass false.
        Assert.True(fixture.Run(() => detail.Save(true, "")));

        // Opened again from the job list, the job keeps its material's price, and its invoice takes it.
        fixture.Run(() => new JobListViewModel(workspace).EditJob(job));
        detail = OnScreen<JobDetailViewModel>();
        Device.Run(detail.AddNewInvoice);
        var invoice = OnScreen<InvoiceDetailViewModel>();
        // The invoice is for the job's customer and takes its description. Its total is 20.00 +
        // 80.00 = 100.00 plus 20% tax, which is 120.00.
        Assert.Equal((customer.Id, "Boiler repair", 120m), (invoice.Invoice.CustomerId, invoice.Invoice.Description, invoice.Invoice.Total));
        // Sorted by their order, the material line comes first at the job's 20.00, then the
        // call-out at 80.00.
        Assert.Equal([20m, 80m], invoice.Invoice.InvoiceLines.OrderBy(l => l.SortOrder).Select(l => l.UnitPrice));
        Assert.True(fixture.Run(() => invoice.Save(false, "")));
        // A stored link row must tie the new invoice to the job.
        Assert.Contains(fixture.Stored("InvoiceJobEntity"), l => l.Value<string>("InvoiceId") == invoice.Invoice.Id.ToString() && l.Value<string>("JobId") == job.Id.ToString());
        // Once the invoice takes the material, the job has no material amount left to invoice.
        Assert.Equal(0m, job.MaterialsToInvoice);
        // The job's Invoices tab lists it.
        Device.Run(() => invoice.CloseView());
        Device.Screen();
        Assert.Contains(invoice.Invoice.InvoiceNumber, Device.Tap(AppStrings.Invoices));
    }

    [Fact]
    public void Job09_Purchases_ANewSupplierInvoiceCancelledOnItsScreenLeavesTheContext()
    {
        SignedIn();
        Device.Tap("More");
        Device.Tap("Purchases");
        Device.Tap("All supplier invoices");
        Assert.Contains("Supplier invoice details", Device.Tap("InnerButton"));
        // Exactly one supplier invoice is expected in the Added state, the new one that the tap
        // opened.
        var added = Device.Run(() => MellatraDomainContext.Default.SupplierInvoices.Single(i => i.EntityState == EntityState.Added));

        Assert.Contains("| PurchasesListView ==", Device.Tap("Cancel"));
        // Cancel must detach the new bill and take it out of the context's collection.
        Assert.Equal(EntityState.Detached, added.EntityState);
        Assert.DoesNotContain(Device.Run(() => MellatraDomainContext.Default.SupplierInvoices.ToList()), i => i.Id == added.Id);
    }

    [Fact]
    public void Job09_Purchases_SupplierInvoiceForAJobIsTotalledAndItsLineCopiedToTheJobMaterials()
    {
        var workspace = SignedIn();
        var customer = NewCustomer("Job09 customer");
        var product = NewProduct("Job09 copper pipe", 10m);
        var detail = Device.Run(() => JobDetailFactory.CreateInstance(workspace, customer, null));
        var job = fixture.Run(() => detail.AddNew());
        Device.Run(() => job.Description = "Re-pipe the kitchen");
        Assert.True(fixture.Run(() => detail.Save(false, "")));

        Device.Run(detail.AddNewSupplierInvoice);
        var bill = OnScreen<SupplierInvoiceDetailViewModel>();
        Device.Run(() => { bill.SupplierInvoice.Supplier = product.Supplier; bill.SupplierInvoice.InvoiceNumber = "B-0901"; });
        AddLine<SupplierInvoiceLineDetailViewModel>(bill.AddNewSupplierInvoiceLine, "Product", line => { line.SupplierInvoiceLine.Product = product; line.SupplierInvoiceLine.Quantity = 4; line.Done(); });
        // 4 × 10.00 = 40.00, plus 20% tax of 8.00, makes 48.00.
        Assert.Equal((40m, 8m, 48m), (bill.SupplierInvoice.SubTotal, bill.SupplierInvoice.Tax, bill.SupplierInvoice.Total));
        Device.Run(bill.Save);
        Device.WaitForIdle();
        var stored = Assert.Single(fixture.Stored("SupplierInvoiceEntity"), s => s.Value<string>("Id") == bill.SupplierInvoice.Id.ToString());
        // The bill is stored against the job.
        Assert.Equal((job.Id.ToString(), 48m), (stored.Value<string>("JobId"), stored.Value<decimal>("Total")));

        Device.Run(detail.SelectSupplierInvoiceAndCopyToMaterials);
        Device.Screen();
        Device.Tap("B-0901");
        // The bill is picked by its number and then its line by the product code that NewProduct
        // built.
        Device.Tap("JOB09-COPPER-PIPE");
        var lines = OnScreen<SelectSupplierInvoiceLinesToJobViewModel>();
        // The line selection is completed in code, then Done on the copy screen makes the
        // material.
        Device.Run(() => lines.SelectItemsCompleted(false));
        Device.Screen();
        Device.Tap("Done");
        var material = Assert.Single(Device.Run(() => job.JobProducts.ToList()));
        // The material takes the bill line's quantity of 4 and the 10.00 cost as its product unit
        // cost.
        Assert.Equal((product.Id, 4m, 10m), (material.ProductId, material.Quantity, material.ProductUnitCost));
        Assert.True(fixture.Run(() => detail.Save(false, "")));
        var storedMaterial = Assert.Single(fixture.Stored("JobProductEntity"), p => p.Value<string>("JobId") == job.Id.ToString());
        // The stored material keeps the id of the bill line it came from.
        Assert.Equal(Assert.Single(bill.SupplierInvoice.SupplierInvoiceLines).Id.ToString(), storedMaterial.Value<string>("SupplierInvoiceLineId"));

        // Another bill with the supplier's number is taken for a duplicate.
        Device.Run(detail.AddNewSupplierInvoice);
        var again = OnScreen<SupplierInvoiceDetailViewModel>();
        // The number differs only in letter case from the saved bill's, and for the same supplier
        // it must still be found as a duplicate.
        Device.Run(() => { again.SupplierInvoice.Supplier = product.Supplier; again.SupplierInvoice.InvoiceNumber = "b-0901"; });
        var duplicate = Device.Run(again.SearchForDuplicateSupplierInvoice);
        Device.WaitForIdle();
        Assert.Contains(AppStrings.DuplicateSupplierInvoiceNumber, Device.Screen());
        Device.Tap(AppStrings.OK);
        // The search task is read only after the alert has been answered, and its result must be
        // true.
        Assert.True(duplicate.Result);
    }

    [Fact]
    public void Rules_Purchases_AnOrderIsBilledAtItsPricesAndTheBillCostedToTheJobAtItsDiscountAndMarkup()
    {
        var workspace = SignedIn();
        var customer = NewCustomer("Purchases customer");
        // Only the product's supplier is used; the product and its 1.00 cost play no further part.
        var supplier = NewProduct("Purchases bracket", 1m).Supplier;
        var job = Device.Run(() => JobDetailFactory.CreateInstance(workspace, customer, null));
        var jobEntity = fixture.Run(() => job.AddNew());
        Device.Run(() => jobEntity.Description = "Brackets");
        Assert.True(fixture.Run(() => job.Save(false, "")));

        // A new bill line takes the company's default tax rate, as an order line does.
        Device.Run(job.AddNewSupplierInvoice);
        var newBill = OnScreen<SupplierInvoiceDetailViewModel>();
        AddLine<SupplierInvoiceLineDetailViewModel>(newBill.AddNewSupplierInvoiceLine, "Misc", line =>
        {
            Assert.Equal(AppContext.Current.SystemOptions.DefaultTaxRate, line.SupplierInvoiceLine.TaxRate);
            // The line screen and then the bill are cancelled, so no bill is left from this check.
            line.Cancel();
        });
        Device.Run(newBill.Cancel);

        // The order is made for the job, with a new empty list.
        var order = Device.Run(() => new PurchaseOrderDetailViewModel(workspace, new FastObservableCollection<Entity>(), job.Job));
        fixture.Run(() => order.AddNew());
        Device.Run(() => order.PurchaseOrder.Supplier = supplier);
        AddLine<PurchaseOrderLineDetailViewModel>(order.AddNewPurchaseOrderLine, "Misc", line =>
        {
            line.PurchaseOrderLine.Description = "Bracket";
            (line.PurchaseOrderLine.Quantity, line.PurchaseOrderLine.UnitPrice, line.PurchaseOrderLine.DiscountPercentage) = (12m, 4.20m, 0.05m);
            line.Done();
        });
        Device.Run(order.Approve);
        Device.WaitForIdle();
        Device.Run(order.CopyToSupplierInvoice);
        Device.Screen();
        Device.Tap("Done");
        var bill = OnScreen<SupplierInvoiceDetailViewModel>();
        var billLine = Assert.Single(bill.SupplierInvoice.SupplierInvoiceLines);
        // The bill line keeps the order's price and discount: 12 × 4.20 = 50.40, less 5% makes
        // 47.88.
        Assert.Equal((4.20m, 0.05m, 47.88m), (billLine.UnitPrice, billLine.DiscountPercentage, billLine.Amount));
        Assert.Equal(order.PurchaseOrder.Total, bill.SupplierInvoice.Total);

        Device.Run(() => bill.SupplierInvoice.InvoiceNumber = "B-1901");
        Device.Run(bill.Save);
        Device.WaitForIdle();
        // Billed by the copy, the order's screen under the bill no longer offers to mark it billed.
        Assert.DoesNotContain(AppStrings.MarkAsBilled, Device.Screen());

        // Copied to the job's other costs at a 20% markup (0.20 on the copy screen) on the line's 4.20 less 5%.
        Device.Run(job.SelectSupplierInvoiceAndCopyToMaterials);
        Device.Screen();
        Device.Tap("B-1901");
        Device.Tap("Bracket");
        var lines = OnScreen<SelectSupplierInvoiceLinesToJobViewModel>();
        Device.Run(() => lines.SelectItemsCompleted(false));
        // After the lines are chosen, the copy screen is where the markup for miscellaneous lines
        // is set.
        var copy = OnScreen<SupplierInvoiceCopyToJobMaterialsParamsViewModel>();
        Device.Run(() => copy.Object.MiscellaneousLinesMarkupPercentage = 0.2m);
        Device.Screen();
        Device.Tap("Done");
        var cost = Assert.Single(Device.Run(() => job.Job.JobMiscCosts.ToList()));
        // The cost is 4.20 less 5%, which is 3.99, and the unit price is 3.99 × 1.20 = 4.788.
        Assert.Equal((12m, 3.99m, 4.788m), (cost.Quantity, cost.Cost, cost.UnitPrice));
        Assert.True(billLine.CopiedToCost);
        // The job's save keeps the mark, so the line is not offered again after a restart.
        Assert.True(fixture.Run(() => job.Save(false, "")));
        Assert.True(fixture.Stored("SupplierInvoiceLineEntity").Single(l => l.Value<string>("Id") == billLine.Id.ToString()).Value<bool>("CopiedToCost"));
    }

    [Fact]
    public void Rules_QuoteTax_InclusivePricesHoldTheirTaxAndNoTaxDropsIt()
    {
        var workspace = SignedIn();
        var (detail, estimate) = NewQuote(workspace, "Tax methods customer");
        // The method is looked up by id among those the detail screen offers.
        TaxCalculationMethod Method(int id) => detail.TaxCalculationMethods.Single(m => m.Id == id);

        // 110.00 and 37.50 now hold 20% tax: 18.33 and 6.25.
        Device.Run(() => estimate.TaxCalculationMethod = Method(TaxCalculationMethod.TaxIdInclusive));
        // 110.00 and 37.50 each hold a sixth as tax, 18.33 and 6.25, which makes 24.58. The total
        // stays at the 147.50 of the prices.
        Assert.Equal((147.50m, 24.58m, 147.50m), (estimate.SubTotal, estimate.Tax, estimate.Total));
        // The profit falls by that tax, from 57.50 to 32.92.
        Assert.Equal(32.92m, estimate.GrossProfit);

        Device.Run(() => estimate.TaxCalculationMethod = Method(TaxCalculationMethod.NoTaxIdNoTax));
        Assert.Equal((147.50m, 0m, 147.50m), (estimate.SubTotal, estimate.Tax, estimate.Total));
        // With no tax, each line shows "No tax" as its rate.
        Assert.All(estimate.EstimateLines, l => Assert.Equal("No tax", l.TaxRateDescription));
    }

    [Fact]
    public void Rules_PartialInvoices_HalfOfAQuoteAndThenTheRemainderAreInvoicedAtTheAmountsShown()
    {
        var workspace = SignedIn();
        var (_, estimate) = NewQuote(workspace, "Partial invoices customer");
        (EnterPartialAmountForInvoiceViewModel Screen, InvoiceEntity Invoice) InvoicePart(InvoiceType type, decimal? percentage = null)
        {
            // The Done callback captures the copy parameters that the screen passes out, and they
            // are used to make the invoice.
            NewInvoiceForEstimatesParams copy = null;
            var screen = Device.Run(() => new EnterPartialAmountForInvoiceViewModel(workspace));
            Device.Run(() =>
            {
                screen.PresentView(type, estimate, (done, data) => copy = (NewInvoiceForEstimatesParams)data);
                // A percentage is set only when one is given; the remaining-amount case uses none.
                if (percentage.HasValue)
                    screen.PercentageOfTotal = percentage.Value;
                screen.Done();
            });
            return (screen, InvoiceFor(workspace, copy));
        }

        var half = InvoicePart(InvoiceType.Percentage, 0.5m);
        Assert.Equal((177.00m, 88.50m), (half.Screen.QuoteTotal, half.Screen.InvoiceTotal));
        // Half of 177.00 is 88.50, and the 14.75 tax is half of 29.50.
        Assert.Equal((88.50m, 14.75m), (half.Invoice.Total, half.Invoice.Tax));
        // Its one line needs a description, which the quote has not: it takes the quote's number.
        Assert.Equal(estimate.EstimateNumber, Assert.Single(half.Invoice.InvoiceLines).Description);
        // What is left on the quote to invoice is the other half, 88.50.
        Assert.Equal(88.50m, estimate.ToBeInvoiced);

        var rest = InvoicePart(InvoiceType.RemainingAmount);
        // The screen shows the 88.50 already invoiced, and the remaining invoice is for the other
        // 88.50.
        Assert.Equal((88.50m, 88.50m), (rest.Screen.Invoiced, rest.Screen.InvoiceTotal));
        Assert.Equal(88.50m, rest.Invoice.Total);
        Assert.Equal(0m, estimate.ToBeInvoiced);
    }

    [Fact]
    public void Rules_Validation_QuoteLineAndDateErrorsAreRefusedUntilPutRight()
    {
        var workspace = SignedIn();
        var customer = NewCustomer("Validation customer");
        var detail = Device.Run(() => (EstimateDetailViewModel)EstimateDetailFactory.CreateInstance(workspace, customer, null));
        var estimate = fixture.Run(() => detail.AddNew());

        // A discount is a fraction: 15 is refused, 0.15 is 15%.
        AddLine<EstimateLineDetailBaseViewModel>(detail.AddNewEstimateLine, "Labour", line => { line.EstimateLine.DiscountPercentage = 15; line.Done(); });
        // The refused discount keeps the line screen open, so it is still on top.
        var labour = OnScreen<EstimateLineDetailBaseViewModel>();
        Assert.NotNull(labour);
        Device.Run(() => { labour.EstimateLine.DiscountPercentage = 0.15m; labour.Done(); });
        Assert.Null(OnScreen<EstimateLineDetailBaseViewModel>());
        AnswerAlerts();
        // A labour line at 55.00 with 15% off comes to 46.75.
        Assert.Equal(46.75m, estimate.SubTotal);

        // A product line needs its product.
        AddLine<EstimateLineDetailBaseViewModel>(detail.AddNewEstimateLine, "Product", line => line.Done());
        var product = OnScreen<EstimateLineDetailBaseViewModel>();
        Assert.NotNull(product);
        // A product line with no product stays open when Done is called; Cancel drops it, and only
        // the labour line is left.
        Device.Run(product.Cancel);
        Device.WaitForIdle();
        Assert.Single(estimate.EstimateLines);

        // A quote cannot expire before its date.
        Device.Run(() => estimate.ExpiryDate = estimate.EstimateDate.AddDays(-1));
        Assert.False(fixture.Run(() => detail.Save(false, "")));
        Assert.DoesNotContain(fixture.Stored("EstimateEntity"), e => e.Value<string>("Id") == estimate.Id.ToString());
        // An expiry on the quote's own date is accepted.
        Device.Run(() => estimate.ExpiryDate = estimate.EstimateDate);
        Assert.True(fixture.Run(() => detail.Save(false, "")));
    }

    [Fact]
    public void Rules_JobList_TabsKeepToActiveJobsAndMyTabsToMine()
    {
        var workspace = SignedIn();
        var customer = NewCustomer("Job list customer");
        JobEntity NewJob(Action<JobDetailViewModel> change)
        {
            var detail = Device.Run(() => JobDetailFactory.CreateInstance(workspace, customer, null));
            var job = fixture.Run(() => detail.AddNew());
            // Each job is named with its own number, and change runs before the save.
            Device.Run(() => job.Description = "Job list " + job.JobNumber);
            change(detail);
            Assert.True(fixture.Run(() => detail.Save(false, "")));
            return job;
        }
        var mine = NewJob(detail =>
        {
            Device.Run(detail.SelectStaff);
            Device.Screen();
            Device.Tap(Device.Run(() => AppContext.Current.StaffMember.FullName));
            // After the own name is tapped, the staff picker's selection is completed in code.
            var staff = OnScreen<SelectStaffAndConnectionsViewModel>();
            Device.Run(() => staff.SelectItemsCompleted(false));
        });
        var anyones = NewJob(detail => { });
        var cancelled = NewJob(detail => Device.Run(() => detail.Job.JobStatusId = (int)JobStatusEnum.Cancelled));
        var ours = new[] { mine.Id, anyones.Id, cancelled.Id };
        List<Guid> Listed(JobListFilter tab, string search = null)
        {
            // A fresh list is loaded for each tab and search. Only this test's jobs are kept, in
            // the order they were made, so other data does not affect the result.
            var list = Device.Run(() => new JobListViewModel(workspace) { SearchText = search });
            fixture.Run(() => list.GetJobsByFilterAsync(tab));
            return ours.Where(list.Jobs.Select(j => j.Id).Contains).ToList();
        }

        // Only the job with the signed-in staff member is in My Active, and the cancelled job is
        // left out of both active tabs.
        Assert.Equal([mine.Id], Listed(JobListFilter.MyActive));
        Assert.Equal([mine.Id, anyones.Id], Listed(JobListFilter.AllActive));
        Assert.Equal(ours, Listed(JobListFilter.All));
        // A job with staff and no appointment is Assigned; a search for the customer's name, which the list shows, finds its jobs.
        Assert.Equal("Assigned", Device.Run(() => mine.JobStatus.Description));
        // The search text differs from the customer name in letter case, so the search must ignore
        // case to find all three jobs.
        Assert.Equal(ours, Listed(JobListFilter.All, "JOB LIST customer"));
    }

    [Fact]
    public void Rules_JobList_TodayListsTheJobsBookedTodayAndTheJobNumberSortOrdersThem()
    {
        var workspace = SignedIn();
        var customer = NewCustomer("Booked customer");
        var me = Device.Run(() => AppContext.Current.StaffMember);
        var today = Device.Run(() => AppContext.Current.GetToday());
        JobEntity Booked(DateTime start) => fixture.Run(async () =>
        {
            // A job is made for the customer, the signed-in staff member is assigned to it, and a
            // one-hour visit is booked for them. All three are submitted in one call.
            var job = await JobRequests.CreateNewJob(customer, null);
            var assigned = new JobStaffMemberEntity { Id = Guid.NewGuid() };
            MellatraDomainContext.Default.JobStaffMembers.Add(assigned);
            assigned.Job = job;
            assigned.StaffMember = me;
            var visit = new ScheduleItemEntity { Id = Guid.NewGuid(), StartTime = start, EndTime = start.AddHours(1), CreatedOn = DateTime.Now };
            MellatraDomainContext.Default.ScheduleItems.Add(visit);
            visit.Job = job;
            visit.StaffMember = me;
            Assert.True(await MellatraDomainContext.Default.SubmitChanges(new Entity[] { job, assigned, visit }));
            return job;
        });
        // One job is booked for 9:00 today and one for 9:00 tomorrow; today's job is made first.
        var todays = Booked(today.AddHours(9));
        var tomorrows = Booked(today.AddDays(1).AddHours(9));
        var ours = new[] { todays.Id, tomorrows.Id };

        var list = Device.Run(() => new JobListViewModel(workspace));
        fixture.Run(() => list.GetJobsByFilterAsync(JobListFilter.MyToday));
        // Of the two jobs, only the one booked today is in My Today.
        Assert.Equal([todays.Id], ours.Where(list.Jobs.Select(j => j.Id).Contains));
        // The jobs are fetched with the given sort and narrowed to the two made here, so other
        // jobs in the data do not change the order that is checked.
        List<Guid> Sorted(int sort) => fixture.Run(() => JobRequests.GetJobs(new JobFilters { JobListSort = JobListSort.FromId(sort) }, null, 0, 1000))
            .Jobs.Select(j => j.Id).Where(ours.Contains).ToList();
        // Job numbers ascending give today's job first, because it was made first, and descending
        // gives the reverse.
        Assert.Equal(ours, Sorted(JobListSortId.JobNumberAscending));
        Assert.Equal(ours.Reverse(), Sorted(JobListSortId.JobNumberDescending));
    }
}
