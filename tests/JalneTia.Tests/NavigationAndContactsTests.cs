using Mellatra.Core.Application.FeatureAccess.Interfaces;
using Mellatra.Core.Application.Navigation.Enumerations;
using Mellatra.Core.Application.Navigation.Interfaces;
using Mellatra.Core.Application.Sales;
using Xunit;

namespace JalneTia.Tests;

/// <summary>
/// Jobs 3, 4, 5, 13 and 15 (navigation and dashboard, customers, suppliers, enquiries, connect) through the
/// program's own view models against the API server stand-in, and the rules they rest on.
/// </summary>
[Collection(ProgramCollection.Name)]
public class NavigationAndContactsTests(ProgramFixture fixture)
{
    private Host.Device Device => fixture.Device;

    private T Run<T>(Func<Task<T>> action)
    {
        var result = Device.Run(action).GetAwaiter().GetResult();
        Device.WaitForIdle();
        return result;
    }

    private void Run(Func<Task> action) => Run(async () => { await action(); return true; });

    private T Route<T>(string route) where T : ViewModel => Device.Run(() =>
    {
        var viewModel = (T)AppContext.GetService<IRouteService>().GetViewModel(route);
        viewModel.Workspace = AppContext.Current.MainViewModel.Workspace;
        return viewModel;
    });

    private static string Unique(string text) => text + " " + Guid.NewGuid().ToString("N")[..6];

    private List<PageNavigationKey> MainMenu() =>
        Device.Run(() => AppContext.GetService<IMainNavigationService>().MainMenuItems.Select(i => i.NavigationKey).ToList());

    [Fact]
    public void Job03_Navigation_AdminOnTrialGetsTheMainTabsAndTheDashboardCountsWhatTheServerHolds()
    {
        fixture.SignIn();
        Assert.Equal([PageNavigationKey.Dashboard, PageNavigationKey.Scheduler, PageNavigationKey.Customers, PageNavigationKey.Suppliers, PageNavigationKey.More], MainMenu());

        var sales = Device.Run(() => AppContext.GetService<ISalesService>());
        var before = Run(() => sales.GetSalesSummary());
        var enquiry = Device.Run(() => new EnquiryEntity { Id = Guid.NewGuid(), Name = Unique("Dashboard caller"), StateId = DefaultEnquiryStateIds.ToDo, CreatedOn = DateTime.UtcNow });
        Device.Run(() => MellatraDomainContext.Default.Enquiries.Add(enquiry));
        Assert.True(Run(() => MellatraDomainContext.Default.SubmitChanges([enquiry])));

        var dashboard = Route<DashboardViewModel>("/dashboard");
        Assert.True(Run(() => dashboard.GetDashboardData(false)));
        Assert.Equal(before.EnquiriesInToDo + 1, Run(() => sales.GetSalesSummary()).EnquiriesInToDo);
        Assert.Equal(AppStrings.NoJobs, dashboard.NewJobsTotalCaption);
        Assert.False(string.IsNullOrEmpty(dashboard.TodayCaption));
    }

    [Fact(Skip = "WIP")]
    public void Job04_Customers_QuickSetupWithASiteIsFoundByTheListSearchAndReloadsWithItsSite()
    {
        fixture.SignIn();
        var name = Unique("Harbour Bakery");
        var workspace = Device.Run(() => AppContext.Current.MainViewModel.Workspace);
        CustomerEntity saved = null;
        var setup = Device.Run(() => new CustomerQuickSetupv2ViewModel(workspace));
        Device.Run(() => setup.AddNew(c => saved = c, name));
        var site = Device.Run(() => new CustomerLocationDetailViewModel(workspace, false, setup.Customer));
        Device.Run(() =>
        {
            site.AddNew();
            site.CustomerLocation.LocationName = "Bakehouse";
            site.AddressStreet = "1 Quay Street";
            site.Save();
        });
        Device.WaitForIdle();
        Device.Run(() => setup.Save());
        Device.WaitForIdle();
        Assert.NotNull(saved);

        var list = Route<CustomerListViewModel>("/customers");
        Run(() => list.SearchCustomerAsync(name));
        var found = Assert.Single(list.Customers);
        Assert.Equal(name, found.CustomerName);

        Device.Run(() => MellatraDomainContext.Default.CustomerLocations.Detach(site.CustomerLocation));
        var detail = Device.Run(() => new CustomerDetailv2ViewModel(workspace, list.Customers));
        Run(() => detail.Edit(found));
        var location = Assert.Single(Device.Run(() => found.CustomerLocations.ToList()));
        Assert.Equal("1 Quay Street", location.AddressStreet);
    }

    [Fact(Skip = "WIP")]
    public void Job05_Suppliers_QuickSetupIsListedAndItsNoteReachesTheServer()
    {
        fixture.SignIn();
        var name = Unique("Quayside Timber");
        var workspace = Device.Run(() => AppContext.Current.MainViewModel.Workspace);
        SupplierEntity saved = null;
        var setup = Device.Run(() => new SupplierQuickSetupV2ViewModel(workspace));
        Device.Run(() => setup.AddNew(s => saved = s, name));
        Device.Run(() => setup.Save());
        Device.WaitForIdle();
        Assert.NotNull(saved);

        var list = Route<SupplierListViewModel>("/suppliers");
        Device.Run(() => list.SearchText = name);
        Run(() => list.RefreshSuppliers());
        Assert.Equal(name, Assert.Single(list.Suppliers).SupplierName);

        var text = Unique("Deliveries before 8am");
        var note = Device.Run(() => new SupplierNoteDetailViewModel(workspace));
        Device.Run(() =>
        {
            note.AddNew(saved);
            note.Note.Note = text;
            note.Save();
        });
        Device.WaitForIdle();
        Assert.Contains(text, Run(() => SupplierRequests.GetRecentSupplierNotes()));
    }

    [Fact(Skip = "WIP")]
    public void Job13_Enquiries_NewEnquiryIsNumberedSavedAndListedUnderToDo()
    {
        fixture.SignIn();
        var list = Route<EnquiryListViewModel>("/enquiries");
        var newEnquiry = Device.Run(() => new NewEnquiryViewModel(list.Workspace, list.BaseEntities, null));
        Run(() => newEnquiry.AddNewAsync());
        var enquiry = newEnquiry.BaseEntity;
        Assert.False(string.IsNullOrEmpty(enquiry.EnquiryNumber));
        var name = Unique("Leaking roof caller");
        Device.Run(() =>
        {
            enquiry.Name = name;
            enquiry.Phone = "07700 900123";
        });
        Assert.True(Run(() => newEnquiry.Save(true, AppStrings.SaveComplete)));

        Device.Run(() => list.SearchText = name);
        Run(() => list.RefreshItems());
        var listed = Assert.Single(list.BaseEntities);
        Assert.Equal(enquiry.EnquiryNumber, listed.EnquiryNumber);
        Assert.Contains("(", list.ToDoCaption);

        var detail = Device.Run(() => new EnquiryDetailViewModel(list.Workspace, list.BaseEntities, null));
        Run(() => detail.EditAsync(listed));
        Assert.Equal("07700 900123", detail.BaseEntity.Phone);
    }

    [Fact(Skip = "WIP")]
    public void Job15_Connect_AnInvitationSentIsListedAsPending()
    {
        fixture.SignIn();
        var email = Unique("partner").Replace(" ", "") + "@example.org";
        var workspace = Device.Run(() => AppContext.Current.MainViewModel.Workspace);
        var invitation = Device.Run(() => new CreateConnectionInvitationViewModel(workspace));
        Device.Run(() => invitation.PendingConnection.Email = " " + email + " ");
        Run(() => invitation.SendInvitation());

        var list = Route<ConnectionsListViewModel>("/connect");
        Device.Run(() => list.SelectedTab = ConnectionsTab.Pending);
        Run(() => list.RefreshAsync());
        Assert.Contains(list.FilteredPendingConnections, c => c.Email == email);
        Device.Run(() => list.FilterConnections("no-such-partner"));
        Assert.Empty(list.ConnectionsCollection);
    }
}
