// Stand-in for the log collection service (log.service.example): plain, kept as a JSON file in the
// data folder.
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using Ionic.BZip2;

namespace Services;

public class LogStore
{
	// What the file keeps: the sessions and each session's batches.
	class Kept
	{
		public List<JsonObject> Sessions = new List<JsonObject>();
		public Dictionary<string, List<JsonNode>> Batches = new Dictionary<string, List<JsonNode>>();
	}

	readonly object gate = new object();
	readonly string file;
	readonly Kept kept;
	readonly List<JsonObject> sessions;
	readonly Dictionary<string, List<JsonNode>> batches;

	public LogStore(string folder)
	{
		file = Path.Combine(folder, "logs.json");
		kept = Program.Load<Kept>(file);
		sessions = kept.Sessions;
		batches = kept.Batches;
	}

	public string AddSession(JsonObject session)
	{
		string id = Guid.NewGuid().ToString("N");
		session["sessionId"] = id;
		lock (gate)
		{
			sessions.Add(session);
			batches[id] = new List<JsonNode>();
			Program.Save(file, kept);
		}
		return id;
	}

	public bool HasSession(string id)
	{
		lock (gate)
		{
			return batches.ContainsKey(id);
		}
	}

	public void AddBatch(string id, JsonNode batch)
	{
		lock (gate)
		{
			batches[id].Add(batch);
			Program.Save(file, kept);
		}
	}

	/// <summary>Gives the device's unregistered sessions to the user.</summary>
	public void Claim(string deviceId, string userId)
	{
		lock (gate)
		{
			foreach (JsonObject session in sessions)
			{
				if ((string)session["deviceId"] == deviceId && session["unregistered"]?.GetValueKind() == JsonValueKind.True)
				{
					session["userId"] = userId;
					session["unregistered"] = false;
				}
			}
			Program.Save(file, kept);
		}
	}

	public string SessionsJson()
	{
		lock (gate)
		{
			return JsonSerializer.Serialize(sessions);
		}
	}

	public string BatchesJson(string id)
	{
		lock (gate)
		{
			return batches.TryGetValue(id, out List<JsonNode> list) ? JsonSerializer.Serialize(list) : null;
		}
	}
}

public static class LogCollector
{
	public static void Map(RouteGroupBuilder log, LogStore logs)
	{
		log.MapPost("/sessions", async (HttpContext ctx) =>
		{
			JsonObject session;
			try
			{
				session = JsonNode.Parse(await new StreamReader(ctx.Request.Body).ReadToEndAsync()) as JsonObject;
			}
			catch (JsonException)
			{
				session = null;
			}
			if (session == null || session["deviceId"] is not JsonValue || session["gameName"] is not JsonValue)
			{
				return Results.Json(new { error = "a session needs deviceId and gameName" }, statusCode: 400);
			}
			return Program.Json(new { sessionId = logs.AddSession(session) }, 201);
		});

		log.MapPost("/sessions/{sessionId}/batches", async (HttpContext ctx, string sessionId) =>
		{
			if (!logs.HasSession(sessionId))
			{
				return Results.Json(new { error = "unknown session" }, statusCode: 404);
			}
			JsonArray batch;
			try
			{
				MemoryStream compressed = new MemoryStream();
				await ctx.Request.Body.CopyToAsync(compressed);
				compressed.Position = 0;
				using BZip2InputStream bzip = new BZip2InputStream(compressed);
				using StreamReader reader = new StreamReader(bzip, Encoding.UTF8);
				batch = JsonNode.Parse(reader.ReadToEnd()) as JsonArray;
			}
			catch (Exception)
			{
				batch = null;
			}
			if (batch == null)
			{
				return Results.Json(new { error = "the body is not a bzip2-compressed JSON array" }, statusCode: 400);
			}
			logs.AddBatch(sessionId, batch);
			return Program.Json(new { received = batch.Count });
		});

		log.MapGet("/sessions", () => Results.Content(logs.SessionsJson(), "application/json"));

		log.MapGet("/sessions/{sessionId}/batches", (string sessionId) =>
		{
			string json = logs.BatchesJson(sessionId);
			return json == null
				? Results.Json(new { error = "unknown session" }, statusCode: 404)
				: Results.Content(json, "application/json");
		});
	}
}
