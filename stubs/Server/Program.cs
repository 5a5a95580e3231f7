// Stands in for the real services the ElleVel app calls: the backend web service (ServiceStack JSON
// at billing-api.example and billing-api-test.example), the card-payment page, the offers site
// (posts API and images) and the news site. One program for every host name; setup.sh maps the names
// to 127.0.0.1 and makes the certificate it listens with. Not the real services.
using System.Net;
using System.Security.Cryptography.X509Certificates;
using ElleVel.StubServer;
using ServiceStack.Text;

var certDir = Environment.GetEnvironmentVariable("STUB_CERT_DIR") ?? "/var/lib/ellevel-stub";
var httpsPort = int.Parse(Environment.GetEnvironmentVariable("STUB_HTTPS_PORT") ?? "443");
var httpPort = int.Parse(Environment.GetEnvironmentVariable("STUB_HTTP_PORT") ?? "80");
var store = Store.Load(Path.Combine(AppContext.BaseDirectory, "seed.json"), Environment.GetEnvironmentVariable("STUB_DATA"));
var api = new Api(store);
var png = Files.BlankPng(750, 470);

var builder = WebApplication.CreateBuilder(args);
builder.Logging.SetMinimumLevel(LogLevel.Warning);
var cert = X509Certificate2.CreateFromPemFile(Path.Combine(certDir, "server.crt"), Path.Combine(certDir, "server.key"));
builder.WebHost.ConfigureKestrel(k =>
{
    k.Listen(IPAddress.Loopback, httpsPort, o => o.UseHttps(cert));
    k.Listen(IPAddress.Loopback, httpPort);
});
var app = builder.Build();

// The web service: every request type by name, reply or one-way.
app.MapPost("/json/{kind:regex(^(reply|oneway)$)}/{name}", async (HttpContext ctx, string kind, string name) =>
{
    var body = await new StreamReader(ctx.Request.Body).ReadToEndAsync();
    int status;
    string json;
    lock (store)
    {
        (status, json) = api.Handle(ctx, name, body);
        store.Save();
    }
    if (kind == "oneway" && status < 300) return Results.NoContent();
    return json == null ? Results.NoContent() : Results.Text(json, "application/json", statusCode: status);
});

// The card-payment page: the order's total and a "Paga" link standing in for the card form (the
// phone stand-in submits no forms), so a test can authorize the order it shows before paying.
app.MapGet("/pay/{id}", (string id) =>
{
    lock (store)
    {
        if (!store.Orders.TryGetValue(id, out var order)) return Results.Content(Files.Page("Ordine non trovato", ""), "text/html", statusCode: 404);
        return Results.Content(Files.Page("Ordine " + id, $"<p>Importo {order.Bills.Sum(b => b.Amount):0.00} EUR</p>\n<p><a href=\"/pay/{id}/confirm\">Paga</a></p>"), "text/html");
    }
});
// Paying: unpaid unless a test authorized the order through /stub/authorize.
app.MapGet("/pay/{id}/confirm", (string id) =>
{
    lock (store)
    {
        if (!store.Orders.TryGetValue(id, out var order)) return Results.Content(Files.Page("Ordine non trovato", ""), "text/html", statusCode: 404);
        if (!order.Authorized)
            return Results.Redirect(order.ErrorUrl + (order.ErrorUrl.Contains('?') ? "&" : "?") + "responseCode=" + (int)JalbeTra.SetefiResponseCode.GenericError);
        foreach (var b in order.Bills.Where(b => b.Payed != true)) (b.Payed, b.DatePayed) = (true, DateTime.Now);
        store.Save();
        return Results.Redirect(order.SuccessUrl);
    }
});

// Stub-only endpoints for tests: the messages "sent", and the authorization of a payment.
app.MapGet("/stub/outbox", () => { lock (store) return Results.Text(JsonSerializer.SerializeToString(store.Outbox), "application/json"); });
app.MapPost("/stub/authorize/{id}", (string id) =>
{
    lock (store)
    {
        if (!store.Orders.TryGetValue(id, out var order)) return Results.NotFound();
        order.Authorized = true;
        return Results.Ok();
    }
});

// The offers site: posts of category 57 (main offer) or 58 (the list), and their images.
app.MapGet("/index.php/wp-json/wp/v2/posts", (string categories, int? per_page) =>
{
    var wanted = (categories ?? "").Split(',').Select(c => int.TryParse(c, out var n) ? n : -1).ToList();
    var offers = store.Data.Offers.Where(o => wanted.Contains(o.Category)).OrderByDescending(o => o.Id).Take(per_page ?? 10);
    return Results.Json(Files.Posts(offers));
});
app.MapGet("/wp-content/uploads/{file}", () => Results.Bytes(png, "image/png"));

// The news site.
app.MapGet("/news/", () => Results.Content(Files.News(false), "text/html"));
app.MapGet("/index.php/news-mobile/", () => Results.Content(Files.News(true), "text/html"));

// Any other page, e.g. the payment's return addresses: a plain page naming it.
app.MapFallback((HttpContext ctx) => ctx.Request.Method == "GET"
    ? Results.Content(Files.Page(ctx.Request.Host.Host + ctx.Request.Path, "<p>DALLERIX Energia</p>"), "text/html")
    : Results.NotFound());

await app.StartAsync();
Console.WriteLine($"ElleVel stand-in server listening on https://127.0.0.1:{httpsPort} and http://127.0.0.1:{httpPort}");
await app.WaitForShutdownAsync();
