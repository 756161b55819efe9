// Stand-in for the print server that the agent talks to (the real one cannot be had here).
// It keeps its state in memory: the agents that signed in with the seed's users, their printers,
// the jobs queued for them and what they report back. It serves the REST routes of the agent's
// ApiPath under /api/, the hub /printhub, and its own surface under /stub/ for tries and tests.
using System.Text.Json;
using Microsoft.AspNetCore.SignalR;

var builder = WebApplication.CreateBuilder(args);
builder.Configuration.AddJsonFile(Path.Combine(AppContext.BaseDirectory, "seed.json")).AddCommandLine(args);
var seed = builder.Configuration.Get<Seed>() ?? new Seed();
builder.Services.ConfigureHttpJsonOptions(o => o.SerializerOptions.PropertyNamingPolicy = null);
var state = new State();
builder.Services.AddSingleton(state);
builder.Services.AddSignalR();
var app = builder.Build();

var hub = app.Services.GetRequiredService<IHubContext<PrintHub>>();
string[] openRoutes = ["/api/printserverconfig/authenticate", "/api/printserverconfig/ping", "/api/printserverconfig/currentversion", "/api/printserverconfig/autoupdatefeed"];
string[] messages = ["PrintRequest", "ShutdownRequest", "RestartRequest", "UpgradeRequest", "UploadLocalPrintersRequest", "SyncAgentConfigRequest"];
string BaseUrl(HttpRequest r) => $"{r.Scheme}://{r.Host}";
string InstallerUrl(HttpRequest r) => BaseUrl(r) + "/stub/installer/" + Path.GetFileName(seed.InstallerFile);
Agent Me(HttpContext c) => state.AgentOf(c.Request.Headers["X-PRINETOR-Auth"])!;

// The agent's token in X-PRINETOR-Auth: 401 for an unknown one, on every route but the open ones.
app.Use(async (context, next) =>
{
    var path = context.Request.Path.Value!.ToLowerInvariant();
    var guarded = (path.StartsWith("/api/") && !openRoutes.Contains(path)) || path.StartsWith("/printhub");
    if (guarded && state.AgentOf(context.Request.Headers["X-PRINETOR-Auth"]) == null)
    {
        context.Response.StatusCode = 401;
        return;
    }
    await next();
});
app.MapHub<PrintHub>("/printhub");

var api = app.MapGroup("/api/printserverconfig");
api.MapGet("ping", () => Results.Ok());
api.MapPost("authenticate", (AuthenticateRequest request) =>
{
    var user = seed.Users.FirstOrDefault(u => u.Username == request.Username && u.Password == request.Password && u.Passphrase == request.Passphrase);
    if (user == null)
        return new AuthenticateResponse { Message = "The username, password or passphrase is not correct." };
    lock (state)
    {
        var agent = state.Agents.FirstOrDefault(a => a.UId == request.UId);
        if (agent == null)
        {
            agent = new Agent
            {
                Id = state.Agents.Count == 0 ? 1 : state.Agents.Max(a => a.Id) + 1,
                UId = request.UId,
                SiteId = user.SiteId,
                SiteName = seed.Sites.FirstOrDefault(s => s.Id == user.SiteId)?.Name,
                AgentName = request.MachineName,
                FallBackLoopSecs = seed.FallBackLoopSecs
            };
            state.Agents.Add(agent);
        }
        var token = Guid.NewGuid().ToString("N");
        state.Tokens[token] = agent.Id;
        return new AuthenticateResponse { IsAuthenticated = true, Token = token, Username = user.Username, Agent = agent, Message = $"{agent.AgentName} is registered at {agent.SiteName}." };
    }
});
api.MapGet("agentconfig", (HttpContext c) => Me(c));
api.MapPost("saveagent", (HttpContext c, Agent posted) =>
{
    lock (state)
    {
        var agent = Me(c);
        agent.AgentName = posted.AgentName;
        agent.FallBackLoopSecs = posted.FallBackLoopSecs;
        agent.AutomaticUpdateEnabled = posted.AutomaticUpdateEnabled;
    }
    return Results.Ok();
});
api.MapGet("sites", (HttpContext c) => seed.Sites.Where(s => s.Id == Me(c).SiteId));
api.MapPost("saveprinter", (HttpContext c, Printer printer) =>
{
    lock (state)
    {
        var agent = Me(c);
        printer.PrintAgentId = agent.Id;
        printer.SiteId = agent.SiteId;
        if (printer.Id == 0)
            printer.Id = state.Agents.SelectMany(a => a.Printers).Select(p => p.Id).DefaultIfEmpty().Max() + 1;
        agent.Printers.RemoveAll(p => p.Id == printer.Id);
        agent.Printers.Add(printer);
        return printer;
    }
});
api.MapPost("deleteprinter", (HttpContext c, Printer printer) =>
{
    lock (state) Me(c).Printers.RemoveAll(p => p.Id == printer.Id);
    return Results.Ok();
});
api.MapPost("deregisteragent", (HttpContext c) =>
{
    lock (state)
    {
        var agent = Me(c);
        state.Agents.Remove(agent);
        foreach (var token in state.Tokens.Where(t => t.Value == agent.Id).Select(t => t.Key).ToList())
            state.Tokens.Remove(token);
    }
    return Results.Ok();
});
api.MapPost("UploadLocalPrinters", (HttpContext c, List<string> names) =>
{
    lock (state) Me(c).LocalPrinters = names;
    return Results.Ok();
});
api.MapPost("logfile", (HttpContext c, Dictionary<string, byte[]> files) =>
{
    lock (state)
        foreach (var file in files)
            state.LogFiles.Add(new LogFile(Me(c).Id, file.Key, System.Text.Encoding.UTF8.GetString(file.Value)));
    return Results.Ok();
});
api.MapPost("log", (HttpContext c, LogLine line) =>
{
    lock (state) state.LogLines.Add(line with { AgentId = Me(c).Id });
    return Results.Ok();
});
api.MapPost("sendautomaticupdate", (HttpContext c, [Microsoft.AspNetCore.Mvc.FromQuery(Name = "state")] bool enabled) =>
{
    Me(c).AutomaticUpdateEnabled = enabled;
    return Results.Ok();
});
api.MapGet("currentversion", (HttpRequest r) => new { Version = seed.CurrentVersion, InstallerPath = InstallerUrl(r) });
api.MapGet("AutoUpdateFeed", (HttpRequest r) => Results.Json(BaseUrl(r) + "/stub/feed.xml"));

var queue = app.MapGroup("/api/printserverqueueservice");
queue.MapGet("pendingprintjobs", (HttpContext c) =>
{
    lock (state) return state.Jobs.Where(j => j.PrintAgentId == Me(c).Id && j.PrintedDT == null).ToList();
});
queue.MapGet("pendingprintjobsview", (HttpContext c) =>
{
    lock (state)
    {
        var agent = Me(c);
        return state.Jobs.Where(j => j.PrintAgentId == agent.Id && j.PrintedDT == null).Select(j => new
        {
            j.Id, j.Consignee, Parts = j.Items.Count, QueuedDT = j.CreatedDT, QueuedBy = j.CreatedBy, agent.AgentName,
            PrinterName = agent.Printers.FirstOrDefault(p => p.Id == j.PrinterId)?.Name, j.PrintedDT
        }).ToList();
    }
});
queue.MapGet("jobdetails", (HttpContext c, int id, int labeltypeid) =>
{
    lock (state)
    {
        var job = state.Jobs.FirstOrDefault(j => j.Id == id && j.PrintAgentId == Me(c).Id);
        return job == null ? Results.NotFound() : Results.Ok(job.Items);
    }
});
queue.MapPost("jobcompleted", (HttpContext c, int id, JsonElement metrics) =>
{
    lock (state)
    {
        var job = state.Jobs.FirstOrDefault(j => j.Id == id && j.PrintAgentId == Me(c).Id);
        if (job == null) return Results.NotFound();
        job.PrintedDT = DateTime.Now;
        job.Metrics = metrics;
        return Results.Ok();
    }
});

// Its own surface, for tries and tests.
app.MapPost("/stub/queue", async (QueueRequest request) =>
{
    Job job;
    lock (state)
    {
        var agent = state.Agents.FirstOrDefault(a => a.Id == request.AgentId);
        if (agent == null) return Results.NotFound();
        var printer = agent.Printers.FirstOrDefault(p => p.Id == request.PrinterId);
        job = new Job
        {
            Id = state.Jobs.Count + 1,
            PrintAgentId = agent.Id,
            PrinterId = request.PrinterId,
            SiteId = agent.SiteId,
            LabelTypeId = printer?.LabelTypeId ?? 0,
            AgentPrinterName = printer?.Name,
            Consignee = request.Consignee,
            CreatedBy = "stub",
            CreatedDT = DateTime.Now
        };
        job.Items.Add(new Item(job.Id * 100 + 1, request.Text != null, request.Text, request.Bytes, request.PrinterId));
        state.Jobs.Add(job);
    }
    await hub.Clients.Group("agent-" + job.PrintAgentId).SendAsync("PrintRequest");
    return Results.Ok(job);
});
app.MapPost("/stub/push/{message}", async (string message, int agentId) =>
{
    if (!messages.Contains(message)) return Results.NotFound();
    await hub.Clients.Group("agent-" + agentId).SendAsync(message);
    return Results.Ok();
});
app.MapGet("/stub/state", () =>
{
    lock (state) return Results.Json(new { state.Agents, state.Jobs, state.LogFiles, state.LogLines, Settings = seed }, new JsonSerializerOptions());
});
app.MapGet("/stub/installer/{name}", (string name) => name == Path.GetFileName(seed.InstallerFile)
    ? Results.File(Path.GetFullPath(seed.InstallerFile, AppContext.BaseDirectory), "application/octet-stream", name)
    : Results.NotFound());
app.MapGet("/stub/feed.xml", (HttpRequest r) => Results.Content(
    $"<?xml version=\"1.0\" encoding=\"UTF-8\"?><item><version>{seed.CurrentVersion}</version><url>{InstallerUrl(r)}</url></item>", "application/xml"));

app.Run();

/// <summary>The hub the agents connect to; each agent's connections join the group of that agent.</summary>
class PrintHub(State state) : Hub
{
    public override async Task OnConnectedAsync()
    {
        var agent = state.AgentOf(Context.GetHttpContext()!.Request.Headers["X-PRINETOR-Auth"])!;
        lock (state)
        {
            agent.ConnectionId = Context.ConnectionId;
            agent.ConnectedDT = DateTime.Now;
        }
        await Groups.AddToGroupAsync(Context.ConnectionId, "agent-" + agent.Id);
    }

    public override Task OnDisconnectedAsync(Exception? exception)
    {
        lock (state)
            foreach (var agent in state.Agents.Where(a => a.ConnectionId == Context.ConnectionId))
                agent.ConnectionId = null;
        return Task.CompletedTask;
    }
}

class State
{
    public List<Agent> Agents { get; } = new();
    public Dictionary<string, int> Tokens { get; } = new();
    public List<Job> Jobs { get; } = new();
    public List<LogFile> LogFiles { get; } = new();
    public List<LogLine> LogLines { get; } = new();

    public Agent? AgentOf(string? token)
    {
        lock (this) return token != null && Tokens.TryGetValue(token, out var id) ? Agents.FirstOrDefault(a => a.Id == id) : null;
    }
}

class Seed
{
    public string CurrentVersion { get; set; } = "";
    public string InstallerFile { get; set; } = "";
    public int FallBackLoopSecs { get; set; }
    public List<User> Users { get; set; } = new();
    public List<Site> Sites { get; set; } = new();
}

/// <summary>A site, in the shape of the agent's Contact.</summary>
class Site
{
    public int Id { get; set; }
    public string? Name { get; set; }
    public Dictionary<string, string> Address { get; set; } = new();
}

class User
{
    public string Username { get; set; } = "";
    public string Password { get; set; } = "";
    public string Passphrase { get; set; } = "";
    public int SiteId { get; set; }
}

class AuthenticateRequest
{
    public string? Username { get; set; }
    public string? Password { get; set; }
    public string? Passphrase { get; set; }
    public Guid UId { get; set; }
    public string? MachineName { get; set; }
}

class AuthenticateResponse
{
    public bool IsAuthenticated { get; set; }
    public string? Token { get; set; }
    public string? Username { get; set; }
    public Agent? Agent { get; set; }
    public string? Message { get; set; }
}

class Agent
{
    public int Id { get; set; }
    public Guid UId { get; set; }
    public int SiteId { get; set; }
    public string? AgentName { get; set; }
    public string? SiteName { get; set; }
    public List<Printer> Printers { get; set; } = new();
    public string? ConnectionId { get; set; }
    public DateTime? ConnectedDT { get; set; }
    public int FallBackLoopSecs { get; set; }
    public bool AutomaticUpdateEnabled { get; set; }
    /// <summary>The printer names the agent last uploaded.</summary>
    public List<string>? LocalPrinters { get; set; }
}

class Printer
{
    public int Id { get; set; }
    public int PrintAgentId { get; set; }
    public string? Name { get; set; }
    public string? PrinterPath { get; set; }
    public int LabelTypeId { get; set; }
    public bool IsLocalPrinter { get; set; }
    public int OrientationId { get; set; }
    public bool Rotate { get; set; }
    public string? SiteAgentPrinterName { get; set; }
    public string? AgentPrinterName { get; set; }
    public bool IsOnline { get; set; }
    public int SiteId { get; set; }
    public bool IsLabelPrinter { get; set; }
}

class Job
{
    public int Id { get; set; }
    public int PrinterId { get; set; }
    public int PrintAgentId { get; set; }
    public int PrintTypeId { get; set; } = 1;
    public DateTime CreatedDT { get; set; }
    public DateTime? PrintedDT { get; set; }
    public int SiteId { get; set; }
    public int LabelTypeId { get; set; }
    public string? AgentPrinterName { get; set; }
    public string? Consignee { get; set; }
    public string? CreatedBy { get; set; }
    /// <summary>The time metrics the agent reported the job completed with.</summary>
    public JsonElement? Metrics { get; set; }
    [System.Text.Json.Serialization.JsonIgnore]
    public List<Item> Items { get; } = new();
}

record Item(int Id, bool IsRawDocument, string? RawDocument, byte[]? BinaryDocument, int PrinterId);
record LogFile(int AgentId, string Name, string Text);
record LogLine(string? Message, string? Agent, int AgentId);
record QueueRequest(int AgentId, int PrinterId, string? Text, byte[]? Bytes, string? Consignee);
