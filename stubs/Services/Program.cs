// Stand-in for the game's servers on the *.example hosts: plain, keeping its stores as JSON files in
// a data folder (SERVICES_DATA_PATH, default ./services-data).
// The engine stand-in sends https://<host>/<path> as SERVICES_URL/<host>/<path>, so the first path
// segment picks the host.
using System.Text.Json;
using Microsoft.AspNetCore.Http.Features;

namespace Services;

public static class Program
{
	public const string DefaultUrl = "http://127.0.0.1:5080";

	public static void Main(string[] args)
	{
		string url = Environment.GetEnvironmentVariable("SERVICES_URL");
		for (int i = 0; i + 1 < args.Length; i++)
		{
			if (args[i] == "--urls")
			{
				url = args[i + 1];
			}
		}
		Build(string.IsNullOrEmpty(url) ? DefaultUrl : url).Run();
	}

	/// <summary>
	/// Builds the server and maps its routes; the caller starts it. The account store is a service
	/// of the app, for a test that hosts the stand-in.
	/// </summary>
	public static WebApplication Build(string url, string filesFolder = null, string dataFolder = null)
	{
		WebApplicationBuilder builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = new string[0] });
		builder.WebHost.UseUrls(url.TrimEnd('/'));
		builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
		string data = dataFolder ?? Environment.GetEnvironmentVariable("SERVICES_DATA_PATH");
		data = Directory.CreateDirectory(string.IsNullOrEmpty(data) ? "services-data" : data).FullName;
		Accounts accounts = new Accounts(
			Environment.GetEnvironmentVariable("SERVICES_USER") ?? "player@example.com",
			Environment.GetEnvironmentVariable("SERVICES_PASSWORD") ?? "secret",
			data);
		builder.Services.AddSingleton(accounts);
		WebApplication app = builder.Build();

		// The game compares whole status lines such as "HTTP/1.1 201 CREATED", in upper case.
		app.Use((ctx, next) =>
		{
			ctx.Response.OnStarting(() =>
			{
				string reason = Reason(ctx.Response.StatusCode);
				if (reason != null)
				{
					ctx.Features.Get<IHttpResponseFeature>().ReasonPhrase = reason;
				}
				return Task.CompletedTask;
			});
			return next(ctx);
		});

		LogStore logs = new LogStore(data);
		// Default: stubs/Services/cdn from the repo root, or cdn/ when run in stubs/Services
		// (dotnet run starts a web project in its own folder); its localization XML is the game's
		// own, in src/Resources.
		string folder = filesFolder ?? Environment.GetEnvironmentVariable("CDN_FOLDER");
		string localization = null;
		if (string.IsNullOrEmpty(folder))
		{
			folder = Path.Combine(Directory.GetCurrentDirectory(), "stubs", "Services", "cdn");
			localization = Path.Combine(Directory.GetCurrentDirectory(), "src", "Resources");
			if (!Directory.Exists(folder) && Directory.Exists("cdn"))
			{
				folder = Path.GetFullPath("cdn");
				localization = Path.GetFullPath(Path.Combine("..", "..", "src", "Resources"));
			}
		}

		AccountApi.Map(app.MapGroup("/api.service.example"), accounts, logs);
		AccountPages.Map(app.MapGroup("/account.gameportal.example"), accounts);
		LogCollector.Map(app.MapGroup("/log.service.example"), logs);
		FileHost.Map(app.MapGroup("/cdn.example"), folder, localization);
		return app;
	}

	public static string Reason(int status)
	{
		switch (status)
		{
			case 200: return "OK";
			case 201: return "CREATED";
			case 204: return "NO CONTENT";
			case 302: return "FOUND";
			case 400: return "BAD REQUEST";
			case 401: return "UNAUTHORIZED";
			case 404: return "NOT FOUND";
			case 405: return "METHOD NOT ALLOWED";
			case 500: return "INTERNAL SERVER ERROR";
			default: return null;
		}
	}

	static readonly JsonSerializerOptions KeptOptions = new JsonSerializerOptions { IncludeFields = true };

	/// <summary>What a store kept in its file, or a new T when there is no file yet.</summary>
	public static T Load<T>(string file) where T : new()
	{
		return File.Exists(file) ? JsonSerializer.Deserialize<T>(File.ReadAllText(file), KeptOptions) : new T();
	}

	public static void Save(string file, object kept)
	{
		File.WriteAllText(file, JsonSerializer.Serialize(kept, KeptOptions));
	}

	public static IResult Json(object body, int status = 200)
	{
		return Results.Json(body, statusCode: status);
	}

	public static IResult Error(int status, string message)
	{
		return Results.Json(new { success = "false", error = message, message = message }, statusCode: status);
	}

	/// <summary>The request body as a JSON object, or null when it is not one.</summary>
	public static async Task<JsonElement?> ReadObject(HttpRequest request)
	{
		try
		{
			using JsonDocument doc = await JsonDocument.ParseAsync(request.Body);
			if (doc.RootElement.ValueKind == JsonValueKind.Object)
			{
				return doc.RootElement.Clone();
			}
		}
		catch (JsonException)
		{
		}
		return null;
	}

	public static string Text(JsonElement? body, string key)
	{
		if (body.HasValue && body.Value.TryGetProperty(key, out JsonElement value) && value.ValueKind == JsonValueKind.String)
		{
			return value.GetString();
		}
		return null;
	}
}
