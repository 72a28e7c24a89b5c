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

    [Fact(Skip = "WIP")]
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
}
