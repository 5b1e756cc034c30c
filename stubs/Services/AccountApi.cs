// Stand-in for the account API (api.service.example): plain, on the stand-in's user store.
using System.Security.Cryptography;
using System.Text;
using Microsoft.AspNetCore.Http.Features;

namespace Services;

public static class AccountApi
{
	// A blank 1x1 PNG for badge and profile images.
	static readonly byte[] BlankPng = Convert.FromBase64String(
		"iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAAC0lEQVR4nGNgAAIAAAUAAXpeqz8AAAAASUVORK5CYII=");

	public static void Map(RouteGroupBuilder api, Accounts accounts, LogStore logs)
	{
		string apiSecret = Environment.GetEnvironmentVariable("SERVICES_API_SECRET") ?? "replace_me";

		api.MapPost("/users", async (HttpContext ctx) =>
		{
			if (!SignatureOk(ctx, apiSecret))
			{
				return Program.Error(401, "Bad request signature");
			}
			var body = await Program.ReadObject(ctx.Request);
			string email = Program.Text(body, "email");
			string password = Program.Text(body, "password");
			string jobCode = Program.Text(body, "jobCode");
			if (string.IsNullOrEmpty(email) || !email.Contains('@') || string.IsNullOrEmpty(password))
			{
				return Program.Error(400, "An e-mail address and a password are required");
			}
			if (!string.IsNullOrEmpty(jobCode) && !Accounts.KnownJobCodes.Contains(jobCode))
			{
				return Program.Error(400, "Unknown job code");
			}
			Accounts.User user = accounts.Register(email, password, Program.Text(body, "firstName"), Program.Text(body, "lastName"));
			if (user == null)
			{
				return Program.Error(400, "That e-mail address is already registered");
			}
			accounts.AddJobCode(user, jobCode);
			return Program.Json(accounts.Describe(user), 201);
		});

		api.MapPost("/user/login", async (HttpContext ctx) =>
		{
			var body = await Program.ReadObject(ctx.Request);
			Accounts.User user = accounts.FindByEmail(Program.Text(body, "email"));
			if (user == null || user.Password != Program.Text(body, "password"))
			{
				return Program.Error(401, "Invalid e-mail address or password");
			}
			return Program.Json(accounts.Describe(user));
		});

		api.MapPost("/user/logout", (HttpContext ctx) =>
		{
			accounts.End(ctx.Request.Headers.Authorization);
			return Results.StatusCode(204);
		});

		api.MapPost("/user/resetpassword", async (HttpContext ctx) =>
		{
			var body = await Program.ReadObject(ctx.Request);
			if (accounts.FindByEmail(Program.Text(body, "email")) == null)
			{
				return Program.Error(404, "No account with that e-mail address");
			}
			return Results.StatusCode(204);
		});

		api.MapGet("/users/{userId}", (HttpContext ctx, string userId) =>
		{
			Accounts.User user = Caller(ctx, accounts, userId);
			return user == null ? Program.Error(401, "Not signed in") : Program.Json(accounts.Describe(user));
		});

		// The job code is the rest of the path (the game does not URL-encode it).
		api.MapPost("/users/{userId}/jobcodes/{**jobCode}", (HttpContext ctx, string userId, string jobCode) =>
		{
			Accounts.User user = Caller(ctx, accounts, userId);
			if (user == null)
			{
				return Program.Error(401, "Not signed in");
			}
			if (!accounts.AddJobCode(user, jobCode))
			{
				return Results.Json(new { success = "false", title = "Invalid code", message = "Unknown job code" }, statusCode: 404);
			}
			return Program.Json(new { success = "true", jobCode = jobCode, title = "Code added successfully", jobCodes = user.JobCodes });
		});

		api.MapGet("/users/{userId}/knacks", (HttpContext ctx, string userId) =>
		{
			if (!SignatureOk(ctx, apiSecret))
			{
				return Program.Error(401, "Bad request signature");
			}
			Accounts.User user = Caller(ctx, accounts, userId);
			return user == null ? Program.Error(401, "Not signed in") : Program.Json(new { knacks = user.Knacks });
		});

		api.MapGet("/badges/{file}", () => Results.Bytes(BlankPng, "image/png"));
		api.MapGet("/profiles/{file}", () => Results.Bytes(BlankPng, "image/png"));

		// The trial gate: a device may play without an account only once a test has marked it eligible.
		api.MapGet("/gamesessions/devices/{deviceId}/{gameName}/{version}/eligibility", (HttpContext ctx, string deviceId) =>
		{
			if (!SignatureOk(ctx, apiSecret))
			{
				return Program.Error(401, "Bad request signature");
			}
			return Program.Json(new { eligible = accounts.IsEligible(deviceId) });
		});

		// Attaches the device's unregistered log sessions to the signed-in caller.
		api.MapPost("/gamesessions/devices/{deviceId}/claim", (HttpContext ctx, string deviceId) =>
		{
			Accounts.User user = accounts.Verify(ctx.Request.Headers.Authorization);
			if (user == null)
			{
				return Program.Error(401, "Not signed in");
			}
			logs.Claim(deviceId, user.Id);
			return Program.Json(new { });
		});
	}

	/// <summary>The bearer's user when the token is valid and names this userId.</summary>
	static Accounts.User Caller(HttpContext ctx, Accounts accounts, string userId)
	{
		Accounts.User user = accounts.Verify(ctx.Request.Headers.Authorization);
		return user != null && user.Id == userId ? user : null;
	}

	/// <summary>
	/// Checks Selbelor-Signature when the request carries one: HMAC-SHA256 chained from the secret
	/// over timestamp, access key, lower-case method and lower-case URL, as hex.
	/// </summary>
	static bool SignatureOk(HttpContext ctx, string apiSecret)
	{
		string signature = ctx.Request.Headers["Selbelor-Signature"];
		if (string.IsNullOrEmpty(signature))
		{
			return true;
		}
		string target = ctx.Features.Get<IHttpRequestFeature>().RawTarget;
		string url = "https://" + Uri.UnescapeDataString(target.TrimStart('/'));
		byte[] key = Encoding.UTF8.GetBytes(apiSecret);
		foreach (string part in new[] { (string)ctx.Request.Headers["Selbelor-Timestamp"], (string)ctx.Request.Headers["Selbelor-Api-Access-Key"], ctx.Request.Method.ToLower(), url.ToLower() })
		{
			key = HMACSHA256.HashData(key, Encoding.UTF8.GetBytes(part ?? ""));
		}
		return Convert.ToHexString(key).ToLower() == signature.ToLower();
	}
}
