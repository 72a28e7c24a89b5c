/*
 * Drives sign-up, the main menu and dashboard, customers, suppliers, enquiries, the map and
 * connections end to end. Each test signs in through the shared collection fixture, so all tests
 * in the collection use one device and one server store. Work on view models runs on the UI thread
 * through Device.Run, and async calls are awaited through fixture.Run. Results are checked three
 * ways: on view model properties, in the screen text that Device.Screen, Tap and Back return, and
 * in the server's stored JSON, read with fixture.Stored or under the store's Sync lock. Tests that
 * sign out, add a login or change a password put the session back in a finally block.
 */
using GoogleApi;
using GoogleApi.Entities.Common;
using GoogleApi.Entities.Common.Enums;
using GoogleApi.Entities.Places.Common;
using JalneTia.Common.Application.Company.Extensions;
using Mellatra.Core.Application.FeatureAccess.Interfaces;
using Mellatra.Core.Application.Jobs.Enumerations;
using Mellatra.Core.Application.Messaging.Interfaces;
using Mellatra.Core.Application.Messaging.Models.Utilities;
using Mellatra.Core.Application.Navigation.Enumerations;
using Mellatra.Core.Application.Navigation.Interfaces;
using Mellatra.Core.Application.Sales;
using Xunit;

namespace JalneTia.Tests;

/// <summary>
/// Jobs 2, 3, 4, 5, 13, 14 and 15 (sign up, navigation and dashboard, customers, suppliers, enquiries, map, connect) through the
/// program's own view models against the API server stand-in, and the rules they rest on.
/// </summary>
[Collection(ProgramCollection.Name)]
public class NavigationAndContactsTests(ProgramFixture fixture)
{
    private Host.Device Device => fixture.Device;

    /// <summary>
    /// Resolves a view model by route on the UI thread and gives it the main workspace before
    /// handing it back. The cast is direct, so a route that yields another view model type throws
    /// InvalidCastException instead of returning null as OnScreen would.
    /// </summary>
    private T Route<T>(string route) where T : ViewModel => Device.Run(() =>
    {
        var viewModel = (T)AppContext.GetService<IRouteService>().GetViewModel(route);
        viewModel.Workspace = AppContext.Current.MainViewModel.Workspace;
        return viewModel;
    });

    /// <summary>The view model of the page on top (a view the program opened), as the program's view model stack reads it.</summary>
    private T OnScreen<T>() where T : class
    {
        // Waiting for idle first lets a pending push or pop finish, so the page read below is the
        // one the last action opened.
        Device.WaitForIdle();
        // The page's BindingContext is tried first, then the top of the view model stack. When
        // neither is a T, the `as` casts give null, and tests assert on that null.
        return Device.Run(() => Device.CurrentPage?.BindingContext as T ?? AppContext.Current.ViewModelStack.PeekFromViewModelStack() as T);
    }

    /// <summary>
    /// Keys come back in menu order, because the navigation test compares them with an exact
    /// ordered list.
    /// </summary>
    private List<PageNavigationKey> MainMenu() =>
        Device.Run(() => AppContext.GetService<IMainNavigationService>().MainMenuItems.Select(i => i.NavigationKey).ToList());

    [Fact]
    public void Job02_SignUp_NewTrialIsOnboardedThroughSizeSourceAndIndustryAndStaysUnpaid()
    {
        // Signing out first leaves the pre-login screen on top, which the first OnScreen call
        // expects.
        fixture.SignOut();
        // ProgramFixture.Unique may add spaces. They are turned into dots so the result still
        // works as the local part of an email, and each run signs up a login the store has not
        // seen.
        var email = ProgramFixture.Unique("nia").Replace(" ", ".") + "@example.net";
        try
        {
            var preLogin = OnScreen<PreLoginViewModel>();
            Device.Run(() => preLogin.GoToSignupPage());
            var account = OnScreen<CreateUserAccountViewModel>();
            // The terms link handler is called directly with a null sender. The check that follows
            // looks for the terms URL among the device's messages, not on a page.
            Device.Run(() => ((CreateUserAccountView)Device.CurrentPage).OnTermsLinkClicked(null, EventArgs.Empty));
            Device.WaitForIdle();
            Assert.Contains(Device.Messages, m => m.Contains(Device.Run(() => AppStrings.TermsAndConditionsUrl)));
            Device.Run(() =>
            {
                account.FullName = "Nia Newcomer";
                account.CompanyName = "Newcomer Plumbing";
                account.Country = account.Countries.Single(c => c.Code == "AU");
                account.Email = email;
                account.Password = "password123";
                account.AcceptTermsAndPrivacy = true;
            });
            // This first attempt uses a common password and must be refused. The two asserts below
            // check that the refusal shows as a validation error and that no session was opened.
            fixture.Run(() => account.CreateTrial());
            Assert.Contains(Device.Run(() => AppStrings.PasswordTooCommonError), Device.Run(() => account.ValidationErrors.Select(e => e.ErrorMessage).ToList()));
            Assert.False(Device.Run(() => AppContext.Current.SessionInfo?.IsAuthenticated == true));
            Device.Run(() => account.Password = "Copper-Kettle-77");
            // With a stronger password the trial is created, and the onboarding screens follow in
            // the order read below.
            fixture.Run(() => account.CreateTrial());

            var size = OnScreen<CompanySizeViewModel>();
            Device.Run(() =>
            {
                // The commands run in this order on purpose. The size is typed after the "myself
                // and others" choice, and the 2+ choice comes before Next. The profile checks
                // further down expect size 3 and standard size mode as the result.
                size.MyselfAndOthersCommand.Execute(null);
                size.CompanySize = "3";
                size.TwoPlusPeopleCommand.Execute(null);
                size.NextStepCommand.Execute(null);
            });
            var source = OnScreen<CompanyTrialSourceViewModel>();
            Device.Run(() =>
            {
                // Single throws unless exactly one trial source has this display name.
                source.TrialSource = source.TrialSourceList.Single(t => t.DisplayName == "Recommendation");
                source.Phone = "+61 412 345 678";
            });
            // GoToNextStepAsync is awaited, so the account-created screen is already on top when
            // it is read.
            fixture.Run(() => source.GoToNextStepAsync());

            var created = OnScreen<AccountCreatedWithOptionsViewModel>();
            // The sign-up option is passed as the enum's integer written as a string, for example
            // ProblemToSolve.Job as its number. The profile's ProblemOptionId is later compared
            // with the same integer.
            Device.Run(() => created.SignUpOptionCommand.Execute(((int)ProblemToSolve.Job).ToString()));
            var industry = OnScreen<JobCompanyDetailsViewModel>();
            // Industry types are fetched once from the program's helper, and the one picked is
            // compared with the saved profile by Id.
            var plumbing = fixture.Run(() => IndustryTypeHelper.GetIndustryTypes()).Single(i => i.DisplayName == "Plumbing and heating");
            Device.Run(() => industry.Industry = plumbing);
            fixture.Run(() => industry.GotoNextPageAsync());

            // OnScreen<object> returns whatever is on top. IsType then needs it to be exactly
            // WorkshopViewModel, not a subclass.
            Assert.IsType<WorkshopViewModel>(OnScreen<object>());
            // The startup data is read fresh from the server after onboarding, so the profile
            // asserts check what was stored, not view model state.
            var startup = fixture.Run(() => SystemRequests.GetStartupData());
            var profile = startup.CompanyProfile;
            // A company in Australia has forms, starting from the one template a new company gets.
            Assert.Single(startup.FormTemplateList);
            Assert.True(Device.Run(() => AppContext.GetService<IFeatureAccessService>().IsFormsAndCertificatesAvailable()));
            // The document-created screen shows an image of the new company's first invoice.
            var document = Device.Run(() => new DocumentCreatedViewModel(() => { }));
            Device.Run(document.GetDocumentMockUp);
            Device.WaitForIdle();
            // SKBitmap.Decode returns null for bytes it cannot decode, so NotNull shows the
            // mock-up bytes form a real image.
            Assert.NotNull(SkiaSharp.SKBitmap.Decode(document.ImageData));
            Assert.Equal(3, profile.CompanySize);
            Assert.Equal((int)CompanySizeModeEnum.Standard, profile.CompanySizeMode);
            Assert.Equal(plumbing.Id, profile.IndustryId);
            Assert.Equal((int)ProblemToSolve.Job, profile.ProblemOptionId);
            Assert.True(Device.Run(() => AppContext.Current.CompanyInfo.IsTrial() && !AppContext.Current.CompanyInfo.IsPaid()));

            // The new account then signs in through the login screen.
            fixture.SignOut();
            // Logging in with the password set during sign-up proves the server kept the second
            // password, not the refused one.
            fixture.Login(email, "Copper-Kettle-77");
            Assert.Equal("Newcomer Plumbing", Device.Run(() => AppContext.Current.SessionInfo?.IsAuthenticated == true ? AppContext.Current.CompanyInfo.CompanyName : null));
        }
        finally
        {
            // Signing out in finally leaves a signed-out device even if an assert fails
            // mid-onboarding.
            fixture.SignOut();
        }
    }

    [Fact]
    public void Job03_Navigation_AdminOnTrialGetsTheMainTabsAndTheDashboardCountsWhatTheServerHolds()
    {
        fixture.SignIn();
        // The collection expression is compared in order, so the order of the tabs matters as well
        // as which tabs there are.
        Assert.Equal([PageNavigationKey.Dashboard, PageNavigationKey.Scheduler, PageNavigationKey.Customers, PageNavigationKey.Suppliers, PageNavigationKey.More], MainMenu());
        Device.Screen();
        Device.Tap("Dashboard");
        // The instance shown is kept, so its caption can be compared after the Dashboard tab is
        // tapped again further down.
        var shown = Device.Run(() => (Device.CurrentPage as NativeContentPage)?.ViewModel as DashboardViewModel);
        var unpaidShown = Device.Run(() => shown.UnpaidInvoicesTotalCaption);

        var sales = Device.Run(() => AppContext.GetService<ISalesService>());
        // The summary before the changes is the baseline for the later tuple check.
        var before = fixture.Run(() => sales.GetSalesSummary());
        // An enquiry in the To do state should raise EnquiriesInToDo by one once submitted.
        var enquiry = Device.Run(() => new EnquiryEntity { Id = Guid.NewGuid(), Name = ProgramFixture.Unique("Dashboard caller"), StateId = DefaultEnquiryStateIds.ToDo, CreatedOn = DateTime.UtcNow });
        Device.Run(() => MellatraDomainContext.Default.Enquiries.Add(enquiry));
        Assert.True(fixture.Run(() => MellatraDomainContext.Default.SubmitChanges([enquiry])));

        // An approved invoice due today, with an amount left to pay, is unpaid, not overdue.
        var invoice = fixture.Run(async () =>
        {
            var customer = new CustomerEntity { Id = Guid.NewGuid() };
            MellatraDomainContext.Default.Customers.Add(customer);
            CustomerHelper.InitNewCustomer(customer);
            customer.CustomerName = ProgramFixture.Unique("Due today");
            var invoice = new InvoiceEntity { Id = Guid.NewGuid(), InvoiceNumber = ProgramFixture.Unique("INV"), InvoiceDate = DateTime.Today, DueDate = DateTime.Today };
            MellatraDomainContext.Default.Invoices.Add(invoice);
            invoice.Customer = customer;
            Assert.True(await MellatraDomainContext.Default.SubmitChanges(new Entity[] { customer, invoice }));
            // ApproveInvoice returns the approved invoice, whose Id is used to find it in the
            // store.
            return await InvoiceRequests.ApproveInvoice(invoice);
        });
        // The store is changed directly, holding Sync. Single over the companies finds the one
        // holding the invoice, and IsFullyPaid is set false so the server counts it as unpaid.
        lock (fixture.Store.Sync)
            fixture.Store.Data.Companies.Values.Single(c => c.Find("InvoiceEntity", invoice.Id.ToString()) != null).Find("InvoiceEntity", invoice.Id.ToString())["IsFullyPaid"] = false;

        // Tapping the Dashboard tab again, as it is shown, reloads its counts.
        Device.Tap("Dashboard");
        Assert.NotEqual(unpaidShown, Device.Run(() => shown.UnpaidInvoicesTotalCaption));
        var dashboard = Route<DashboardViewModel>("/dashboard");
        // GetDashboardData(false) returns whether the load succeeded.
        Assert.True(fixture.Run(() => dashboard.GetDashboardData(false)));
        var after = fixture.Run(() => sales.GetSalesSummary());
        // Tuples compare field by field: To do and unpaid each go up by one and overdue stays the
        // same. For example, a before of (4, 2, 1) must give an after of (5, 3, 1).
        Assert.Equal((before.EnquiriesInToDo + 1, before.InvoicesUnpaid + 1, before.InvoicesOverdue), (after.EnquiriesInToDo, after.InvoicesUnpaid, after.InvoicesOverdue));
        Assert.Equal(AppStrings.NoJobs, dashboard.NewJobsTotalCaption);
        Assert.False(string.IsNullOrEmpty(dashboard.TodayCaption));
        // A reply without a job list attaches, as its getter reads it, with no jobs.
        var noJobs = new DashboardData { JobSummaryData = new JobSummaryData() };
        // No assert follows, so this step passes as long as attaching the reply does not throw.
        Device.Run(() => noJobs.AttachToDomainContext(MellatraDomainContext.Default));
    }

    [Fact]
    public void Job03_Navigation_CreateAnInvoiceOnTheDashboardOpensTheNewInvoiceOverTheInvoiceListWhichShowsItSavedAndApproved()
    {
        fixture.SignIn();
        var dashboard = Route<DashboardViewModel>("/dashboard");
        // AddNewInvoice pushes the invoice detail, which OnScreen then reads.
        Device.Run(dashboard.AddNewInvoice);
        var invoice = OnScreen<InvoiceDetailViewModel>();
        Assert.NotNull(invoice);
        var customer = fixture.Run(async () =>
        {
            var customer = new CustomerEntity { Id = Guid.NewGuid() };
            MellatraDomainContext.Default.Customers.Add(customer);
            CustomerHelper.InitNewCustomer(customer);
            customer.CustomerName = ProgramFixture.Unique("Dashboard invoice");
            Assert.True(await MellatraDomainContext.Default.SubmitChanges(new Entity[] { customer }));
            return customer;
        });
        Device.Run(() => invoice.Invoice.Customer = customer);
        // The invoice is saved only after its customer has been submitted, so the customer it
        // refers to already exists on the server.
        Assert.True(fixture.Run(() => invoice.Save(true, "")));

        // The list's own first load came back after the new invoice was put in it; the saved invoice is still there,
        // and its badge follows its approval without a reload (with nothing to pay, it is paid).
        var list = OnScreen<InvoiceListViewModel>();
        // Screen returns the rendered text, and the unique customer name in it marks the saved
        // invoice's row.
        Assert.Contains(customer.CustomerName, Device.Screen());
        Device.Run(() => list.EditInvoice(invoice.Invoice));
        var approved = OnScreen<InvoiceDetailViewModel>();
        Device.Run(approved.Approve);
        Device.WaitForIdle();
        Device.Back();
        // SkipWhile moves to the row with the customer's name, and the first BadgeLabel after it
        // is that row's badge.
        Assert.Equal(AppStrings.Paid, Device.Items.SkipWhile(i => i.Text != customer.CustomerName).First(i => i.Id == "BadgeLabel").Text);
        // The list is popped without animation, so the next test starts from the main tabs.
        Device.Run(() => list.PopViewFromWorkspace(TransitionAnimation.None));
    }

    [Fact]
    public void Job03_Navigation_BackFromTheInvoiceListThatCreateAnInvoiceOpenedShowsTheDashboardCountingTheNewDraft()
    {
        fixture.SignIn();
        Device.Tap("Dashboard");
        var shown = Device.Run(() => (Device.CurrentPage as NativeContentPage)?.ViewModel as DashboardViewModel);
        // The dashboard is refreshed first, so the draft caption read next is a fresh baseline.
        Assert.True(fixture.Run(() => shown.GetDashboardData(false)));
        var draftsShown = shown.DraftInvoicesTotalCaption;

        Device.Run(shown.AddNewInvoice);
        var invoice = OnScreen<InvoiceDetailViewModel>();
        fixture.Run(async () =>
        {
            var customer = new CustomerEntity { Id = Guid.NewGuid() };
            MellatraDomainContext.Default.Customers.Add(customer);
            CustomerHelper.InitNewCustomer(customer);
            customer.CustomerName = ProgramFixture.Unique("Draft on return");
            Assert.True(await MellatraDomainContext.Default.SubmitChanges(new Entity[] { customer }));
            invoice.Invoice.Customer = customer;
            Assert.True(await invoice.Save(true, ""));
        });
        // This waits until the invoice list is on top before going back from it.
        OnScreen<InvoiceListViewModel>();
        Device.Back();
        Device.WaitForIdle();
        // A different caption after going back shows the dashboard reloaded and counted the new
        // draft.
        Assert.NotEqual(draftsShown, shown.DraftInvoicesTotalCaption);
    }

    [Fact]
    public void Job03_Navigation_MoreOpensSalesAndItsQuoteAndInvoiceListsAndBackReturnsToTheMenu()
    {
        // Signing out and in again resets navigation, so More is a main tab reached from a clean
        // stack.
        fixture.SignOut();
        fixture.SignIn();
        try
        {
            Device.Tap("More");
            // Tap and Back return the screen text, and "| ... ==" marks which view is on top after
            // each step.
            Assert.Contains("| SalesView ==", Device.Tap("Sales"));
            Assert.Contains("| EstimateListView ==", Device.Tap("QuotesSection"));
            Assert.Contains("| SalesView ==", Device.Back());
            Assert.Contains("| InvoiceListView ==", Device.Tap("InvoicesSection"));
            Assert.Contains("| SalesView ==", Device.Back());
            Assert.Contains("| MoreView ==", Device.Back());
        }
        finally
        {
            fixture.SignOut();
        }
    }

    [Fact]
    public void Job03_Navigation_AStaffMemberAddedWithAUserNameSignsInChangesTheTemporaryPasswordAndGetsTheMenuOfTheirRole()
    {
        fixture.SignIn();
        var email = ProgramFixture.Unique("sam").Replace(" ", ".") + "@example.net";
        // Each staff member built here gets the same email as both Email and UserName and the
        // Standard role. A second call therefore repeats the user name.
        StaffMemberDetailViewModel Add(string name) => Device.Run(() =>
        {
            var detail = new StaffMemberDetailViewModel(AppContext.Current.MainViewModel.Workspace);
            detail.StaffMember.FullName = name;
            detail.StaffMember.Email = detail.StaffMember.UserName = email;
            detail.StaffMember.Role = MellatraDomainContext.Default.Roles.Single(r => r.Name == "Standard");
            return detail;
        });
        var sam = Add("Sam Fitter");
        Assert.True(fixture.Run(() => sam.SaveChangesOnExitAsync()));
        // A second staff member with that user name is refused with the server's message.
        var again = Add("Sam Again");
        // Saving the duplicate returns false, and the server's refusal appears as validation
        // errors on the entity.
        Assert.False(fixture.Run(() => again.SaveChangesOnExitAsync()));
        Assert.NotEmpty(Device.Run(() => again.StaffMember.ValidationErrors.ToList()));
        Device.Run(again.DismissView);

        // The temporary password the server's log shows is not kept: the test sets its own.
        var login = fixture.Store.FindLogin(email);
        // The password is set straight on the stored login under Sync, so the test knows the
        // temporary password.
        lock (fixture.Store.Sync)
            ApiServer.Store.SetPassword(login, "Temporary-Pass-1");
        fixture.SignOut();
        try
        {
            // Signing in with the temporary password brings up the change-password screen that the
            // Type calls fill in.
            fixture.Login(email, "Temporary-Pass-1");
            Device.Type("New password", "Spanner-Tide-77");
            Device.Type("Retype new password", "Spanner-Tide-77");
            Device.Tap("Done");
            Device.WaitForIdle();
            // CheckPassword reads the store, so this shows the new password reached the server.
            Assert.True(fixture.Store.CheckPassword(login, "Spanner-Tide-77"));
            Assert.Equal("Sam Fitter", Device.Run(() => AppContext.Current.StaffMember.FullName));
            Device.Tap("More");
            // The Standard role's Sales page has no invoices section, and its Settings have no
            // company info entry. The screen text is checked for both.
            Assert.DoesNotContain("#InvoicesSection", Device.Tap("Sales"));
            Device.Back();
            Assert.DoesNotContain("Company info", Device.Tap("Settings"));
        }
        finally
        {
            fixture.SignOut();
        }
    }

    [Fact]
    public void Job03_Navigation_TheKeyboardOpeningAndClosingOverTheMainActivityIsAnnounced()
    {
        fixture.SignIn();
        // KeyboardShown values are recorded in the order they are announced.
        var announced = new List<bool>();
        var messaging = Device.Run(() => AppContext.GetService<IMessagingService>());
        // The list doubles as the subscriber token, and the finally block unsubscribes with that
        // same object.
        Device.Run(() => messaging.Subscribe<KeyboardNotificationMessage>(announced, m => announced.Add(m.KeyboardShown)));
        try
        {
            // The device opens its keyboard for a view of the activity; the program's own HideKeyboard closes it.
            Device.Run(() =>
            {
                // The soft keyboard is asked for through Android's InputMethodManager on the
                // current activity's decor view, outside the program's own keyboard service.
                var activity = Microsoft.Maui.ApplicationModel.Platform.CurrentActivity;
                var decor = activity.Window.DecorView;
                ((Android.Views.InputMethods.InputMethodManager)activity.GetSystemService(Android.Content.Context.InputMethodService))
                    .ShowSoftInput(decor, Android.Views.InputMethods.ShowFlags.Implicit);
            });
            Device.Run(() => AppContext.GetService<IKeyboardService>().HideKeyboard());
            Device.WaitForIdle();
            // Exactly one open followed by one close must be announced, in that order.
            Assert.Equal([true, false], announced);
        }
        finally
        {
            Device.Run(() => messaging.Unsubscribe<KeyboardNotificationMessage>(announced));
        }
    }

    [Fact]
    public void Job04_Customers_QuickSetupWithASiteIsFoundByTheListSearchAndReloadsWithItsSite()
    {
        fixture.SignIn();
        var name = ProgramFixture.Unique("Harbour Bakery");
        var workspace = Device.Run(() => AppContext.Current.MainViewModel.Workspace);
        // The quick setup reports the saved customer through the callback passed to AddNew.
        CustomerEntity saved = null;
        var setup = Device.Run(() => new CustomerQuickSetupv2ViewModel(workspace));
        Device.Run(() => setup.AddNew(c => saved = c, name));
        var site = Device.Run(() => new CustomerLocationDetailViewModel(workspace, false, setup.Customer));
        Device.Run(() =>
        {
            // The site is added and saved on the customer still being set up, before the customer
            // itself is saved.
            site.AddNew();
            site.CustomerLocation.LocationName = "Bakehouse";
            site.AddressStreet = "1 Quay Street";
            site.AddressCity = "Leeds";
            site.AddressPostalCode = "LS1 4AB";
            site.AddressCountry = "United Kingdom";
            site.Save();
        });
        Device.WaitForIdle();
        Device.Run(() => setup.Save());
        Device.WaitForIdle();
        Assert.NotNull(saved);

        var list = Route<CustomerListViewModel>("/customers");
        // The search uses the unique name, so Single expects only this customer.
        fixture.Run(() => list.SearchCustomerAsync(name));
        var found = Assert.Single(list.Customers);
        Assert.Equal(name, found.CustomerName);

        // The local site is detached, so the customer's sites must be loaded from the server again
        // by Edit.
        Device.Run(() => MellatraDomainContext.Default.CustomerLocations.Detach(site.CustomerLocation));
        var detail = Device.Run(() => new CustomerDetailv2ViewModel(workspace, list.Customers));
        fixture.Run(() => detail.Edit(found));
        var location = Assert.Single(Device.Run(() => found.CustomerLocations.ToList()));
        // The formatted address joins street, city, postal code and country with ", ", as the
        // expected string shows.
        Assert.Equal("1 Quay Street, Leeds, LS1 4AB, United Kingdom", location.FormattedAddress);
        // A site renamed on the unchanged customer is saved before the customer's new note opens.
        Device.Run(() => location.LocationName = "Bakehouse yard");
        Device.Run(detail.AddNewCustomerNote);
        Assert.NotNull(OnScreen<CustomerNoteDetailViewModel>());
        // The stored site already has its new name once the note screen is open, before any other
        // save.
        Assert.Contains(fixture.Stored("CustomerLocationEntity"), l => l.Value<string>("Id") == location.Id.ToString() && l.Value<string>("LocationName") == "Bakehouse yard");
        // The note is cancelled and the detail is closed, so no screens stay open for the next
        // test.
        Device.Tap("Cancel");
        Device.Run(() => detail.Cancel());
    }

    [Fact]
    public void Job05_Suppliers_QuickSetupIsListedAndItsNoteReachesTheServer()
    {
        fixture.SignIn();
        var name = ProgramFixture.Unique("Quayside Timber");
        var workspace = Device.Run(() => AppContext.Current.MainViewModel.Workspace);
        SupplierEntity saved = null;
        var setup = Device.Run(() => new SupplierQuickSetupV2ViewModel(workspace));
        Device.Run(() => setup.AddNew(s => saved = s, name));
        Device.Run(() => setup.Save());
        Device.WaitForIdle();
        Assert.NotNull(saved);

        var list = Route<SupplierListViewModel>("/suppliers");
        Device.Run(() => list.SearchText = name);
        // The refresh is filtered by the SearchText set above, so Single expects only this
        // supplier.
        fixture.Run(() => list.RefreshSuppliers());
        Assert.Equal(name, Assert.Single(list.Suppliers).SupplierName);

        var text = ProgramFixture.Unique("Deliveries before 8am");
        var note = Device.Run(() => new SupplierNoteDetailViewModel(workspace));
        Device.Run(() => note.AddNew(saved));
        Device.Screen();
        // The note's text goes into the field whose identifier is edit_text, as a user would type
        // it.
        Device.Type("edit_text", text);
        Device.Tap("Save");
        Assert.Contains(text, fixture.Run(() => SupplierRequests.GetRecentSupplierNotes()));

        // A note edited on the unchanged supplier is saved before its next note opens.
        var detail = Device.Run(() => new SupplierDetailViewModel(workspace, new FastObservableCollection<SupplierEntity>()));
        fixture.Run(() => detail.Edit(saved));
        var edited = ProgramFixture.Unique("Deliveries after 9am");
        // The note is changed straight in the domain context. Single throws unless the supplier
        // has exactly one note, and it has the one added above.
        Device.Run(() => MellatraDomainContext.Default.GetEntitySet<SupplierNoteEntity>().Single(n => n.SupplierId == saved.Id).Note = edited);
        Device.Run(detail.AddNewSupplierNote);
        Assert.NotNull(OnScreen<SupplierNoteDetailViewModel>());
        // The edited text is read back from the server's recent notes, not from the local entity.
        Assert.Contains(edited, fixture.Run(() => SupplierRequests.GetRecentSupplierNotes()));
        Device.Tap("Cancel");
        Device.Run(() => detail.Cancel());
    }

    [Fact]
    public void Job13_Enquiries_NewEnquiryIsNumberedSavedAndListedUnderToDo()
    {
        fixture.SignIn();
        var list = Route<EnquiryListViewModel>("/enquiries");
        // AddNewEnquiryAsync opens the new-enquiry view, and the number below is checked before
        // the enquiry is saved.
        fixture.Run(() => list.AddNewEnquiryAsync());
        var newEnquiry = OnScreen<NewEnquiryViewModel>();
        var enquiry = newEnquiry.BaseEntity;
        Assert.False(string.IsNullOrEmpty(enquiry.EnquiryNumber));
        var name = ProgramFixture.Unique("Leaking roof caller");
        Device.Run(() =>
        {
            enquiry.Name = name;
            enquiry.Phone = "07700 900123";
        });
        Assert.True(fixture.Run(() => newEnquiry.Save(true, AppStrings.SaveComplete)));
        // The list counts the saved enquiry under To do without being reopened.
        Device.WaitForIdle();
        var sales = Device.Run(() => AppContext.GetService<ISalesService>());
        // The caption is the To do label followed by the server's count in brackets. For example,
        // a count of 7 gives the label followed by " (7)".
        Assert.Equal($"{AppStrings.ToDo} ({fixture.Run(() => sales.GetSalesSummary()).EnquiriesInToDo})", list.ToDoCaption);

        Device.Run(() => list.SearchText = name);
        // SearchText narrows the refresh to the unique caller name, so Single expects only this
        // enquiry.
        fixture.Run(() => list.RefreshItems());
        var listed = Assert.Single(list.BaseEntities);
        Assert.Equal(enquiry.EnquiryNumber, listed.EnquiryNumber);
        Assert.Contains("(", list.ToDoCaption);

        // The detail gets the list's entity collection, so edits made in it reach the list.
        var detail = Device.Run(() => new EnquiryDetailViewModel(list.Workspace, list.BaseEntities, null));
        fixture.Run(() => detail.EditAsync(listed));
        Assert.Equal("07700 900123", detail.BaseEntity.Phone);
        Device.Run(() => detail.CancelAsync());
    }

    [Fact]
    public void Job13_Enquiries_AnActionedEnquiryCountsAndListsUnderDoneAndTheCallerIsMatchedToTheirCustomerOrMadeANewOne()
    {
        fixture.SignIn();
        var name = ProgramFixture.Unique("Gutter caller");
        var email = name.Replace(" ", "") + "@example.org";
        var (toDo, done) = fixture.Run(async () =>
        {
            var customer = new CustomerEntity { Id = Guid.NewGuid() };
            MellatraDomainContext.Default.Customers.Add(customer);
            CustomerHelper.InitNewCustomer(customer);
            customer.CustomerName = name + " Ltd";
            // The customer's email is upper case while the enquiry's is lower case. The single
            // match asserted below shows that matching ignores case.
            customer.Email = email.ToUpperInvariant();
            EnquiryEntity Enquiry(Guid state)
            {
                var enquiry = new EnquiryEntity { Id = Guid.NewGuid(), Name = name, Email = email, StateId = state, CreatedOn = DateTime.UtcNow };
                MellatraDomainContext.Default.Enquiries.Add(enquiry);
                return enquiry;
            }
            // One enquiry is made in each state, so both To do and Done start at one for this
            // caller.
            var enquiries = (Enquiry(DefaultEnquiryStateIds.ToDo), Enquiry(DefaultEnquiryStateIds.Actioned));
            Assert.True(await MellatraDomainContext.Default.SubmitChanges(new Entity[] { customer, enquiries.Item1, enquiries.Item2 }));
            return enquiries;
        });

        var list = Route<EnquiryListViewModel>("/enquiries");
        Device.Run(() => list.SearchText = name);
        // GetItemsAsync loads one filter's items, and both captions then show the counts for the
        // searched name.
        fixture.Run(() => list.GetItemsAsync(EnquiryListFilter.ToDo));
        Assert.Equal(toDo.Id, Assert.Single(list.BaseEntities).Id);
        Assert.Equal((AppStrings.ToDo + " (1)", AppStrings.Done + " (1)"), (list.ToDoCaption, list.DoneCaption));
        fixture.Run(() => list.GetItemsAsync(EnquiryListFilter.Done));
        Assert.Equal(done.Id, Assert.Single(list.BaseEntities).Id);

        var detail = Device.Run(() => new EnquiryDetailViewModel(list.Workspace, list.BaseEntities, null));
        fixture.Run(() => detail.EditAsync(toDo));
        var match = Device.Run(() => new CustomerMatchListViewModel(detail.Workspace));
        // CopyToJob makes the match continue into a new job for the chosen customer.
        Device.Run(() => match.StartCustomerMatch(toDo, EntityRelatedActions.CopyToJob));
        Device.WaitForIdle();
        Assert.Equal(name + " Ltd", Assert.Single(match.BaseEntities).CustomerName);

        // Or a new customer is made from the caller's details, saved, and the new job opens for them in the match's
        // place, so saving the job goes back to the enquiry.
        Device.Run(() => match.Filter = CustomerMatchListFilter.CreateNewCustomer);
        Device.Run(match.SaveNewCustomer);
        Assert.Equal(match.Customer.Id, OnScreen<JobDetailViewModel>().Job.CustomerId);
        // The stored customer carries the enquiry's name without " Ltd", so it is a new customer,
        // not the matched one.
        Assert.Single(fixture.Stored("CustomerEntity"), c => c.Value<string>("Id") == match.Customer.Id.ToString() && c.Value<string>("CustomerName") == name);
        Device.Screen();
        Device.Tap("Save");
        // Assert.Same shows that saving the job brought back the same detail instance, not a new
        // one.
        Assert.Same(detail, OnScreen<EnquiryDetailViewModel>());

        // Marked as actioned, the enquiry closes and the list behind it counts it under Done.
        fixture.Run(() => detail.ShowOptions());
        Device.Screen();
        Device.Tap(AppStrings.MarkAsActioned);
        Device.WaitForIdle();
        // Actioning the To do enquiry moves it under Done, next to the one that was already there:
        // To do (0) and Done (2).
        Assert.Equal((AppStrings.ToDo + " (0)", AppStrings.Done + " (2)"), (list.ToDoCaption, list.DoneCaption));

        // Marked as unactioned again (its To do state has no badge), it counts under To do once more.
        fixture.Run(() => list.EditEnquiryAsync(toDo));
        var reopened = OnScreen<EnquiryDetailViewModel>();
        fixture.Run(() => reopened.ShowOptions());
        Device.Screen();
        Device.Tap(AppStrings.MarkAsUnactioned);
        Device.WaitForIdle();
        Assert.Equal((AppStrings.ToDo + " (1)", AppStrings.Done + " (1)"), (list.ToDoCaption, list.DoneCaption));
    }

    [Fact]
    public void Job14_Map_JobStaffAndASearchedAddressArePinnedWhereTheServerAndPlacesPutThem()
    {
        fixture.SignOut();
        fixture.SignIn();
        var me = Device.Run(() => AppContext.Current.StaffMember);
        // The town is unique and has no spaces, so a search for it finds only the place added
        // below.
        var town = ProgramFixture.Unique("Pennack").Replace(" ", "");
        var place = new PlaceResult
        {
            PlaceId = Guid.NewGuid().ToString("N"), Vicinity = "3 Mill Lane", FormattedAddress = $"3 Mill Lane, {town}, UK",
            Geometry = new Geometry { Location = new Coordinate { Latitude = 50.26, Longitude = -5.05 } },
            AddressComponents = [new AddressComponent { LongName = "United Kingdom", ShortName = "GB", Types = [AddressComponentType.Country] }]
        };
        // The place is added to PlaceStore, so the map search below can find it with these
        // coordinates.
        PlaceStore.Add(place);
        // The site has a unique street name. Slicing it as site[2..^7] drops the leading "1 " and
        // the trailing ", Truro", so "1 QuayX Street, Truro" gives "QuayX Street".
        var site = $"1 {ProgramFixture.Unique("Quay").Replace(" ", "")} Street, Truro";
        var job = fixture.Run(async () =>
        {
            var customer = new CustomerEntity { Id = Guid.NewGuid() };
            MellatraDomainContext.Default.Customers.Add(customer);
            CustomerHelper.InitNewCustomer(customer);
            customer.CustomerName = ProgramFixture.Unique("Map customer");
            var job = await JobRequests.CreateNewJob(customer, null);
            // The job's pin position is taken from this GeoAddress and compared with it below.
            job.GeoAddress = new GeoAddress { FormattedAddress = site, Location = new GeoLocation(50.263, -5.051) };
            // The current staff member is assigned to the job, so the MyActive filter later
            // includes it.
            var assigned = new JobStaffMemberEntity { Id = Guid.NewGuid() };
            MellatraDomainContext.Default.JobStaffMembers.Add(assigned);
            assigned.Job = job;
            assigned.StaffMember = me;
            Assert.True(await MellatraDomainContext.Default.SubmitChanges(new Entity[] { customer, job, assigned }));
            return job;
        });
        // The last update sent decides the staff latitude of 50.27 checked below.
        Assert.True(fixture.Run(() => MappingRequests.UpdateStaffMemberLocation(me.LoginId.Value, new GeoLocation(50.27, -5.06, 0, 0, 10, GeoLocationTrackingMethod.GPS))));
        // A fix without speed, course or accuracy is sent too.
        Assert.True(fixture.Run(() => MappingRequests.UpdateStaffMemberLocation(me.LoginId.Value, new GeoLocation(50.27, -5.06, null, null, null, GeoLocationTrackingMethod.GPS))));

        Device.Tap("More");
        Assert.Contains("| MapV2View ==", Device.Tap("Map"));
        var map = OnScreen<MapV2ViewModel>();
        // The filter is set before pins are fetched, so GetMapPinsAsync loads active jobs assigned
        // to the current user.
        Device.Run(() => map.JobFilter = JobListFilter.MyActive);
        fixture.Run(() => map.GetMapPinsAsync());
        var pin = Device.Run(() => map.GetJobPin(job.Id));
        Assert.Equal((50.263, -5.051), (pin.Position.Latitude, pin.Position.Longitude));
        var staff = Device.Run(() => AppContext.GetViewModel<MapStaffMemberListViewModel>());
        fixture.Run(() => staff.RefreshAsync());
        // Single with a predicate expects this staff member exactly once in the list.
        Assert.Equal(50.27, Assert.Single(staff.StaffMembers, s => s.Id == me.Id).Location.Latitude);

        Device.Run(() => map.OpenSearchAsync());
        var search = OnScreen<MapSearchViewModel>();
        Device.Screen();
        // A second search reuses the first one's rows; the row shows and picks the address found now.
        Device.Type("Search map description", site[2..^7]);
        Device.WaitForIdle();
        Device.Type("Search map description", town);
        Device.WaitForIdle();
        // After the second search only the place for the unique town remains, and it comes back as
        // a GeoAddress.
        var found = Assert.IsType<GeoAddress>(Assert.Single(search.Items));
        Device.Screen();
        Device.Tap(found.FormattedAddress);
        // The address pin is looked up by the place's formatted address and sits at the place's
        // coordinates.
        var addressPin = Device.Run(() => map.GetAddressPin(place.FormattedAddress));
        Assert.Equal((50.26, -5.05), (addressPin.Position.Latitude, addressPin.Position.Longitude));

        // An address no place holds is found among the addresses the server keeps: the job's site.
        var kept = Assert.Single(fixture.Run(() => SearchRequests.SearchForAddress(site[2..^7])));
        // The server's kept address is the job's full site string at the job's latitude.
        Assert.Equal((site, 50.263), (kept.FormattedAddress, kept.Location.Latitude));
        fixture.SignOut();
    }

    [Fact]
    public void Job15_Connect_AnInvitationSentIsListedAsPendingAndAcceptedByLinkConnectsTheColleagueWhoAnswersItsAppointment()
    {
        fixture.SignIn();
        var email = ProgramFixture.Unique("partner").Replace(" ", "") + "@example.org";
        var list = Route<ConnectionsListViewModel>("/connect");
        Device.Run(() => list.CreateNewInvitation());
        var invitation = OnScreen<CreateConnectionInvitationViewModel>();
        // Creating an invitation switches the list to the Pending tab.
        Assert.Equal(ConnectionsTab.Pending, list.SelectedTab);
        // The email is padded with spaces. The asserts after sending compare the trimmed value, so
        // sending trims it.
        Device.Run(() => invitation.PendingConnection.Email = " " + email + " ");
        fixture.Run(() => invitation.SendInvitation());

        Assert.Contains(list.FilteredPendingConnections, c => c.Email == email);
        Assert.Contains(list.ConnectionsCollection, c => c.Email == email);
        Assert.Contains(fixture.Run(() => SystemRequests.GetStartupData()).Connections, c => c.InviteEmail == email);
        // Filtering by a text nothing matches empties the displayed collection.
        Device.Run(() => list.FilterConnections("no-such-partner"));
        Assert.Empty(list.ConnectionsCollection);

        // An appointment booked for the invitation goes, unconfirmed, to the colleague who accepts it by its link.
        var visit = fixture.Run(async () =>
        {
            var visit = new ScheduleItemEntity { Id = Guid.NewGuid(), StartTime = DateTime.Today.AddHours(9), EndTime = DateTime.Today.AddHours(10), CreatedOn = DateTime.Now };
            MellatraDomainContext.Default.ScheduleItems.Add(visit);
            // The visit is booked for the invitation's pending staff member.
            visit.StaffMember = invitation.PendingConnection;
            visit.Status = ScheduleItemStatus.Unconfirmed;
            Assert.True(await MellatraDomainContext.Default.SubmitChanges(new Entity[] { visit }));
            return visit;
        });
        // The invitation code is read from the stored staff member's OriginalConnectionId and used
        // as the link's id.
        var code = fixture.Stored("StaffMemberEntity").Single(s => s.Value<string>("Email") == email).Value<string>("OriginalConnectionId");
        // One's own invitation link is refused with the server's message as its text.
        Device.Link("https://go.tradesapp.example/connect?id=" + code);
        Device.WaitForIdle();
        Assert.Contains("#Message \"This invitation was sent from your own company.\"", Device.Screen());
        // Button1 dismisses the refusal dialog before the colleague's company is created.
        Device.Tap("Button1");
        lock (fixture.Store.Sync)
        {
            // A second company is created under Sync with the invited email as its login, then
            // saved, so the invitation can be accepted from it.
            ApiServer.Seed.CreateCompany(fixture.Store, "Colleague Co", "Cole League", email, "Quiet-Meadow-31", null, 1, 0);
            fixture.Store.Save();
        }
        fixture.SignOut();
        fixture.Login(email, "Quiet-Meadow-31");
        Device.Link("https://go.tradesapp.example/connect?id=" + code);
        Device.WaitForIdle();
        // Accepting the invitation copies the visit into the colleague's company, linked through
        // ConnectedScheduleItemId, and keeps it unconfirmed.
        var copy = Assert.Single(fixture.Stored("ScheduleItemEntity"), s => s.Value<string>("ConnectedScheduleItemId") == visit.Id.ToString());
        Assert.Equal((int)ScheduleItemStatus.Unconfirmed, copy.Value<int>("Status"));
        // Every Connection record with this code, one for each company, must be active.
        Assert.All(fixture.Stored("Connection").Where(c => c.Value<string>("Id") == code), c => Assert.Equal((int)ConnectionStatus.Active, c.Value<int>("Status")));

        var (accepted, error) = fixture.Run(() => SchedulerRequests.AcceptScheduleItem(Guid.Parse(copy.Value<string>("Id"))));
        Assert.Null(error);
        Assert.Equal(ScheduleItemStatus.Accepted, accepted.Status);
        // The colleague accepting the copy is reflected on the original visit's stored status.
        Assert.Equal((int)ScheduleItemStatus.Accepted, fixture.Stored("ScheduleItemEntity").Single(s => s.Value<string>("Id") == visit.Id.ToString()).Value<int>("Status"));

        // Removing the connection ends it for both companies.
        Assert.True(fixture.Run(() => ConnectionRequests.RemoveConnection(Guid.Parse(code))).Item1);
        // After removal, every Connection record with this code is inactive.
        Assert.All(fixture.Stored("Connection").Where(c => c.Value<string>("Id") == code), c => Assert.Equal((int)ConnectionStatus.Inactive, c.Value<int>("Status")));
        fixture.SignOut();
    }
}
