using Newtonsoft.Json.Linq;
using CompanyData = ApiServer.CompanyData;
using Store = ApiServer.Store;
using Xunit;

namespace JalneTia.Tests;

/// <summary>
/// Forms and certificates (job 17) through the program's own view models and views against the API server
/// stand-in: a form made on a job from a stored template, its sections and records filled in, saved and reloaded.
/// </summary>
[Collection(ProgramCollection.Name)]
public class FormsTests(ProgramFixture fixture)
{
    private Host.Device Device => fixture.Device;

    private IWorkspace Workspace => Device.Run(() => AppContext.Current.MainViewModel.Workspace);

    /// <summary>The view model of the page on top, its screen read.</summary>
    private T OnScreen<T>() where T : class
    {
        Device.Screen();
        return Device.Run(() => ((Device.CurrentPage as IView)?.ViewModel ?? Device.CurrentPage?.BindingContext) as T);
    }

    /// <summary>Types into the entry field of the form element with the label, as a user does.</summary>
    private void Fill(string label, string text)
    {
        Device.Screen();
        var items = Device.Items.SkipWhile(i => i.Text?.Trim() != label);
        Device.Type(items.First(i => i.Editable).Index.ToString(), text);
    }

    /// <summary>
    /// Runs the test signed in to the seed company moved to the United States (forms are offered only in Australia,
    /// New Zealand and the US) with one form template stored; the company is put back and signed in again after.
    /// </summary>
    private void InUnitedStatesWithTemplate(JObject template, Action test)
    {
        var store = fixture.Store;
        CompanyData Company() => store.Data.Companies[store.FindLogin(ProgramFixture.Email).CompanyIds[0]];
        JObject home;
        lock (store.Sync)
        {
            var company = Company();
            home = company.All("CountryEntity").Single();
            company.Entities.Remove("CountryEntity");
            company.Put("CountryEntity", new JObject { ["Id"] = CommonCountries.UnitedStates, ["Code"] = "US", ["DisplayName"] = "United States", ["EntityState"] = 1 });
            company.SystemOptions["CountryId"] = CommonCountries.UnitedStates;
            company.Put("FormTemplateEntity", template);
            store.Save();
        }
        fixture.SignOut();
        try
        {
            fixture.SignIn();
            test();
        }
        finally
        {
            lock (store.Sync)
            {
                var company = Company();
                company.Entities.Remove("CountryEntity");
                company.Put("CountryEntity", home);
                company.SystemOptions["CountryId"] = home["Id"];
                company.Set("FormTemplateEntity").Remove(Store.KeyOf(template));
                store.Save();
            }
            fixture.SignOut();
            fixture.SignIn();
        }
    }

    /// <summary>
    /// A gas safety record: a site section (its address filled from the job) and an appliances section holding one
    /// list of records, each labelled by its location and type.
    /// </summary>
    private static JObject GasSafetyTemplate(string name)
    {
        JObject Entry(string key, string label, string prepopulationKey = null) => new()
        {
            ["BindingKey"] = key, ["FieldId"] = key, ["Label"] = label, ["FormEntryType"] = 0, ["CanUpdate"] = true, ["PrepopulationKey"] = prepopulationKey
        };
        JObject Group(string key, string label, params JObject[] elements) => new()
        {
            ["BindingKey"] = key, ["Label"] = label, ["FormGroupType"] = 0, ["Elements"] = new JArray(elements)
        };
        var appliances = new JObject
        {
            ["BindingKey"] = "appliances", ["FormGroupType"] = 1,
            ["RecordList"] = new JObject
            {
                ["Label"] = "Appliance", ["AddButtonLabel"] = "Add appliance", ["MaximumNumberOfRecords"] = -1,
                ["Labels"] = new JArray(new JObject { ["BindingKey"] = "form_appliances_location" }, new JObject { ["BindingKey"] = "form_appliances_type" }),
                ["RecordTemplate"] = new JObject
                {
                    ["BindingKey"] = "appliances",
                    ["Sections"] = new JArray(new JObject
                    {
                        ["Groups"] = new JArray(Group("appliance", null, Entry("form_appliances_location", "Location"), Entry("form_appliances_type", "Appliance type")))
                    })
                },
                ["Records"] = new JArray()
            }
        };
        return new JObject
        {
            ["Id"] = Guid.NewGuid().ToString(), ["FormTemplateName"] = name, ["EntityState"] = 1,
            ["Body"] = new JObject
            {
                ["SchemaVersion"] = 5, ["FormTemplateVersion"] = 2,
                ["Sections"] = new JArray(
                    new JObject { ["BindingKey"] = "site", ["Label"] = "Site", ["Groups"] = new JArray(Group("site", "Site details", Entry("form_site_address", "Address", "Job.SiteAddress"), Entry("form_site_landlord", "Landlord"),
                        new JObject { ["BindingKey"] = "form_site_notice", ["FieldId"] = "form_site_notice", ["Label"] = "Meter under the stairs", ["FormEntryType"] = 2, ["InfoText"] = "Read only" })) },
                    new JObject { ["BindingKey"] = "appliances", ["Label"] = "Appliances", ["SortOrder"] = 1, ["Groups"] = new JArray(appliances) })
            }
        };
    }

    [Fact]
    public void Job17_Forms_FormFromATemplateIsFilledInSavedAndReloadedWithItsRecords()
    {
        var name = ProgramFixture.Unique("Gas safety record");
        InUnitedStatesWithTemplate(GasSafetyTemplate(name), () =>
        {
            var job = fixture.Run(async () =>
            {
                var customer = new CustomerEntity { Id = Guid.NewGuid() };
                MellatraDomainContext.Default.Customers.Add(customer);
                CustomerHelper.InitNewCustomer(customer);
                customer.CustomerName = ProgramFixture.Unique("Landlord");
                var job = new JobEntity { Id = Guid.NewGuid(), Description = "Annual gas safety check" };
                MellatraDomainContext.Default.Jobs.Add(job);
                job.Customer = customer;
                job.SiteAddress = "12 Harbour Road";
                Assert.True(await MellatraDomainContext.Default.SubmitChanges(new Entity[] { customer, job }));
                return job;
            });
            var detail = Device.Run(() => JobDetailFactory.CreateInstance(Workspace, (FastObservableCollection<JobEntity>)null, null));
            fixture.Run(() => detail.Edit(job));

            // The job's forms tab adds a form (its add button's call) from the template the user picks; the site address comes from the job.
            Device.Run(() => detail.AddNewForm());
            Device.Screen();
            Device.Tap(name);
            var overview = OnScreen<FormOverviewViewModel>();
            Device.Tap("Site");
            Assert.NotNull(OnScreen<FormSectionDetailViewModel>());
            Assert.Contains(Device.Items, i => i.Text == "Meter under the stairs");
            Fill("Landlord", "Mrs Patel");
            Device.Back();

            // A section holding one record list opens the list; a new record is made from the list's record template.
            Device.Tap("Appliances");
            Assert.NotNull(OnScreen<FormRecordListViewModel>());
            Device.Tap("Add appliance");
            Assert.NotNull(OnScreen<FormRecordDetailViewModel>());
            Fill("Location", "Kitchen");
            Fill("Appliance type", "Combi boiler");
            Device.Tap("Done");
            Device.Back();
            Device.Tap("Save");
            Assert.Null(OnScreen<FormOverviewViewModel>());

            var form = Device.Run(() => overview.Form);
            var stored = Assert.Single(fixture.Stored("FormEntity"), f => f.Value<string>("Id") == form.Id.ToString());
            Assert.Equal(job.Id.ToString(), stored.Value<string>("JobId"));
            var values = JObject.Parse(stored.Value<string>("Data")).SelectTokens("$..Elements[*]")
                .ToDictionary(e => e.Value<string>("FieldId"), e => e.Value<string>("Value"));
            Assert.Equal("12 Harbour Road", values["form_site_address"]);
            Assert.Equal("Mrs Patel", values["form_site_landlord"]);
            Assert.Null(values["form_site_notice"]);
            Assert.Equal("Kitchen", values["form_appliances#1_location"]);
            Assert.Equal("Combi boiler", values["form_appliances#1_type"]);

            // Reopened from the job, the form is read back from the server and its record listed by its labels.
            Assert.Equal(name, Assert.Single(Device.Run(() => job.Forms.ToList())).FormTemplateName);
            Device.Run(() => detail.EditForm(form));
            Assert.NotNull(OnScreen<FormOverviewViewModel>());
            Device.Tap("Appliances");
            var record = Assert.Single(OnScreen<FormRecordListViewModel>().ListItems);
            Assert.Equal(("Kitchen", "Combi boiler"), (record.Title, record.Subtitle));

            // Approved on its screen, the form is stored approved.
            Device.Back();
            Device.Tap("Approve");
            Device.Tap("Button1");
            Assert.Equal((int)FormStatus.Approved, Assert.Single(fixture.Stored("FormEntity"), f => f.Value<string>("Id") == form.Id.ToString()).Value<int>("Status"));
        });
    }
}
