using Android.Views;
using Newtonsoft.Json.Linq;
using Xunit;

namespace JalneTia.Tests;

/// <summary>The parts joined to the program: the data framework, MAUI XAML pages, the head's native views.</summary>
[Collection(ProgramCollection.Name)]
public class PartTests(ProgramFixture fixture)
{
    private Host.Device Device => fixture.Device;

    /// <summary>
    /// Finds the one stored customer whose Id matches and returns its name. It gives null when no
    /// stored customer has that id, so an unsaved customer can be told apart from a saved one.
    /// </summary>
    private string StoredCustomerName(Guid id) =>
        fixture.Stored("CustomerEntity").FirstOrDefault(c => c.Value<string>("Id") == id.ToString())?.Value<string>("CustomerName");

    private CustomerDetailViewModel NewCustomerDetail()
    {
        // Signing in comes first because the detail view model is built on the signed-in main view
        // model's workspace.
        fixture.SignIn();
        return Device.Run(() => new CustomerDetailViewModel(AppContext.Current.MainViewModel.Workspace, new FastObservableCollection<CustomerEntity>()));
    }

    /// <summary>
    /// Walks the tree depth-first with each parent before its children, starting with the view
    /// itself; a view that is not a ViewGroup yields only itself. For example, a group holding two
    /// plain views yields the group, then child 0, then child 1.
    /// </summary>
    private static IEnumerable<Android.Views.View> Descendants(Android.Views.View view) =>
        new[] { view }.Concat(view is ViewGroup group ? Enumerable.Range(0, group.ChildCount).SelectMany(i => Descendants(group.GetChildAt(i))) : []);

    [Fact]
    public void DomainContext_CustomerChangeIsTrackedAndSubmittedAndAnInvalidOneRefused()
    {
        var detail = NewCustomerDetail();
        // AddNew returns a task for the new customer, and fixture.Run waits for it and for the app
        // to go idle.
        var customer = fixture.Run(() => detail.AddNew("Kowhai Plumbing"));
        Assert.Equal(EntityState.Added, customer.EntityState);
        Assert.True(fixture.Run(() => detail.Save(false)));
        Assert.Equal(EntityState.Unchanged, customer.EntityState);
        Assert.Equal("Kowhai Plumbing", StoredCustomerName(customer.Id));

        // An empty name marks the entity Modified. The failed save that follows leaves the stored
        // name as it was, so the refusal happens before anything is submitted.
        Device.Run(() => customer.CustomerName = "");
        Assert.Equal(EntityState.Modified, customer.EntityState);
        Assert.False(fixture.Run(() => detail.Save(false)));
        Assert.Equal("Kowhai Plumbing", StoredCustomerName(customer.Id));

        Device.Run(() => customer.CustomerName = "Kowhai Plumbing and Gas");
        Assert.True(fixture.Run(() => detail.Save(true)));
        Assert.Equal("Kowhai Plumbing and Gas", StoredCustomerName(customer.Id));
        // After the last good save the context holds no dirty entities.
        Assert.False(Device.Run(() => MellatraDomainContext.Default.HasDirtyEntities));
    }

    [Fact]
    public void MauiXamlPage_ShowsItsViewModelsValueAndWritesBackTheUsersText()
    {
        Device.Run(() =>
        {
            var viewModel = new CreateUserAccountViewModel { FullName = "Ada Lovelace" };
            var page = new CreateUserAccountView(viewModel);
            // The field is looked up by its x:Name and its Text property is reached by reflection,
            // so the test holds whatever concrete control type the page uses.
            var field = page.FindByName<Microsoft.Maui.Controls.View>("FullName");
            var text = field.GetType().GetProperty("Text");
            Assert.Equal("Ada Lovelace", text.GetValue(field));
            // Setting the control's text must flow back into the view model, so the page binds
            // both ways.
            text.SetValue(field, "Grace Hopper");
            Assert.Equal("Grace Hopper", viewModel.FullName);
        });
    }

    [Fact]
    public void NativeView_CustomerDetailViewShowsTheCustomersName()
    {
        var detail = NewCustomerDetail();
        var customer = fixture.Run(() => detail.AddNew("Totara Roofing"));
        // The unsaved customer is cancelled in finally so that it does not stay in the context for
        // later tests, even when an assertion fails.
        try
        {
            Device.Run(() =>
            {
                var view = new CustomerDetailView(MainActivity.Instance, detail);
                // Single makes the test fail if the view holds no detail table, or more than one.
                var table = Descendants(view).OfType<CustomerDetailTableView>().Single();
                Assert.Equal("Totara Roofing", table.CustomerName.Text);
                // Changing the entity on the main thread updates the label at once, with no layout
                // pass or wait in between.
                customer.CustomerName = "Totara Roofing and Gutters";
                Assert.Equal("Totara Roofing and Gutters", table.CustomerName.Text);

                // A binding's converter converts the source value for a nested target path too.
                detail.DismissViewWithAnimation = false;
                using (new Binding(customer, nameof(CustomerEntity.CustomerName), view, "ViewModel.DismissViewWithAnimation", BindingMode.OneWay, new StringHasContentToBooleanTypeConverter()))
                    Assert.True(detail.DismissViewWithAnimation);
            });
        }
        finally
        {
            Device.Run(() => detail.Cancel());
            // WaitForIdle lets the cancel finish before the next test starts.
            Device.WaitForIdle();
        }
    }

    [Fact]
    public void NativeView_AFieldBoundThroughAReplacedConnectionShowsTheNewConnectionsErrors()
    {
        fixture.SignIn();
        Device.Run(() =>
        {
            var viewModel = new CreateConnectionViewModel(AppContext.Current.MainViewModel.Workspace);
            var email = new ListLabelledEditText(MainActivity.Instance, AppStrings.Email);
            var legacyEmail = new ListLabelledEditText(MainActivity.Instance, AppStrings.Email);
            // The same source path is bound through both binding implementations so that each one
            // is held to the same behaviour.
            using (new Binding(viewModel, "PendingConnection.Email", email, nameof(ListLabelledEditText.Text)))
            using (new LegacyBinding(viewModel, "PendingConnection.Email", legacyEmail, nameof(ListLabelledEditText.Text)))
            {
                // Validating the empty pending connection puts errors on it, and both bound fields
                // must show them.
                Validator.Validate(viewModel.PendingConnection);
                Assert.True(email.HasErrors && legacyEmail.HasErrors);

                // Replacing the object in the middle of the path rebinds both fields to the new,
                // unvalidated connection, which clears their errors.
                viewModel.PendingConnection = new StaffMemberEntity { Id = Guid.NewGuid(), Type = StaffMemberType.PendingConnection };
                Assert.False(email.HasErrors || legacyEmail.HasErrors);

                // AddConnection is awaited synchronously here on the main thread; its validation
                // of the new connection has to reach both fields through the replaced object.
                viewModel.AddConnection().GetAwaiter().GetResult();
                Assert.True(email.HasErrors && legacyEmail.HasErrors);
            }
        });
    }

    [Fact]
    public void NativeView_TheHeaderOfAnEmptySectionTurnedOnInATableIsLaidOutAtOnce()
    {
        Device.Run(() =>
        {
            var table = new TableView(MainActivity.Instance);
            var section = new TableViewSection(MainActivity.Instance);
            table.Sections.Add(section);
            // The header is turned on only after the section is already in the table, and it must
            // appear in the view tree without a measure or layout call.
            section.IsHeaderVisible = true;
            Assert.Single(Descendants(table).OfType<TableViewSectionHeaderView>());
        });
    }

    [Fact]
    public void NativeView_ASectionHeaderRowOfARecyclerListHoldsTheSectionsHeaderViewAtEachLayout()
    {
        Device.Run(() =>
        {
            var list = new SectionRecyclerListView(MainActivity.Instance);
            var section = new Section<JobProductEntity>(MainActivity.Instance) { HeaderString = "Products", CreateItem = context => new JobProductListItemView(context) };
            list.AddSection(section);
            // Both dimensions are measured at exactly 1080 pixels so that the list builds its
            // rows.
            var size = Android.Views.View.MeasureSpec.MakeMeasureSpec(1080, MeasureSpecMode.Exactly);
            list.Measure(size, size);
            // The first row's first child must be the very header view instance the section owns,
            // not a copy.
            Assert.Same(section.HeaderView, ((ViewGroup)list.GetChildAt(0)).GetChildAt(0));

            // An item added to the section lays the rows out again.
            ((FastObservableCollection<JobProductEntity>)section.ItemSource).Add(new JobProductEntity());
            list.Measure(size, size);
            // After the second measure the header is still that same instance in the first row.
            Assert.Same(section.HeaderView, ((ViewGroup)list.GetChildAt(0)).GetChildAt(0));
        });
    }

    [Fact]
    public void NativeView_AButtonRowLaidOutDisabledRaisesItsClickOnceEnabled()
    {
        Device.Run(() =>
        {
            // The row is built from XML attributes with enabled set to false, as a layout inflater
            // would build it.
            var row = new ListButton(MainActivity.Instance, new XmlAttributes(System.Xml.Linq.XElement.Parse("<JalneTia.ListButton enabled=\"false\" />"), MainActivity.Instance));
            var clicks = 0;
            row.ButtonClick += (s, e) => clicks++;
            row.Enabled = true;
            Descendants(row).OfType<Android.Widget.Button>().Single().PerformClick();
            // One click after enabling must raise ButtonClick exactly once, so a row laid out
            // disabled has to wire its button up once it is enabled.
            Assert.Equal(1, clicks);
        });
    }

    [Fact]
    public void NativeView_AStaffRowMadeWithTwoStaffMembersShowsAnAvatarForEach()
    {
        Device.Run(() =>
        {
            var staff = new List<StaffMemberEntity> { new() { Id = Guid.NewGuid(), FullName = "Ana Rua" }, new() { Id = Guid.NewGuid(), FullName = "Tama Hohaia" } };
            var row = new ListLabelledTextViewWithAvatar(MainActivity.Instance, "Staff", staff);
            // The avatar bar must hold one child for each of the two staff members passed in.
            Assert.Equal(2, Descendants(row).OfType<AvatarBar>().Single().ChildCount);
        });
    }

    [Fact]
    public void NativeView_AMapWithNoBoundsOfItsOwnFramesTheSameDefaultEachTimeAndLeavesTheDefaultAsItWas()
    {
        fixture.SignIn();
        Device.Run(() =>
        {
            var control = new MapControl(MainActivity.Instance);
            // The fragment is added through a transaction so that it has a view that can be laid
            // out.
            var fragment = control.InitializeMapFragment();
            MainActivity.Instance.SupportFragmentManager.BeginTransaction().Add(fragment, "map").Commit();
            try
            {
                // The map is given a 600 by 900 size so that bounds can be framed.
                fragment.View.Layout(0, 0, 600, 900);
                // The default is saved as text before the calls so that the last assert can catch
                // any change made to the shared default.
                var defaultBounds = AppContext.Current.DefaultMapBounds.ToString();
                var first = control.GetUpdatedMapBounds(null);
                var second = control.GetUpdatedMapBounds(null);
                // Passing null means the map has no bounds of its own. The two results must agree
                // on their south-west latitude and north-east longitude.
                Assert.Equal((first.Southwest.Latitude, first.Northeast.Longitude), (second.Southwest.Latitude, second.Northeast.Longitude));
                Assert.Equal(defaultBounds, AppContext.Current.DefaultMapBounds.ToString());
            }
            finally
            {
                // The fragment is removed in finally so that it does not stay on the activity for
                // later tests.
                MainActivity.Instance.SupportFragmentManager.BeginTransaction().Remove(fragment).Commit();
            }
        });
    }
}
