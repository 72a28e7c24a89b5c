// Stands in for the app's API server (ConfigurationHelper.ApiUrl): {ApiUrl}/api/{Controller}/{Operation},
// parameters as a JSON body (POST) or the query string (GET and uploads), the session in the SessionId
// cookie, plain JSON answers. Start: dotnet run --project stubs/ApiServer -- --urls http://127.0.0.1:5077
// [--DataFile path.json] (or env APISERVER_DATA) to keep the data across restarts.
using ApiServer;

var builder = WebApplication.CreateBuilder(args);
if (string.IsNullOrEmpty(builder.Configuration["urls"]) && string.IsNullOrEmpty(Environment.GetEnvironmentVariable("ASPNETCORE_URLS")))
{
    builder.WebHost.UseUrls("http://127.0.0.1:5077");
}
builder.Logging.SetMinimumLevel(LogLevel.Warning);

var store = new Store(builder.Configuration["DataFile"] ?? Environment.GetEnvironmentVariable("APISERVER_DATA"));
var seed = Seed.EnsureSeed(store);
var operations = new Operations(store);

var app = builder.Build();
app.Map("/api/{controller}/{operation}", (HttpContext context) => operations.Handle(context));
app.Lifetime.ApplicationStarted.Register(() =>
{
    Console.WriteLine($"ApiServer listening on {string.Join(", ", app.Urls)}; data: {store.Path_ ?? "in memory"}");
    Console.WriteLine($"Seed login: {seed}");
});
app.Run();
