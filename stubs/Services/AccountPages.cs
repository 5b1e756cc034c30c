// Stand-in for the sign-in web pages (account.gameportal.example): plain.
// No form: /login and /signup sign in the seeded user and send the web view on to next; /logout
// signs out and shows a page.
namespace Services;

public static class AccountPages
{
	public static void Map(RouteGroupBuilder pages, Accounts accounts)
	{
		IResult SignIn(HttpContext ctx)
		{
			accounts.SignedIn = accounts.Seeded;
			return Results.Redirect(Next(ctx) + "jwtToken=" + Uri.EscapeDataString(accounts.Sign(accounts.SignedIn)));
		}
		pages.MapGet("/login", SignIn);
		pages.MapGet("/signup", SignIn);

		pages.MapGet("/logout", () =>
		{
			accounts.SignedIn = null;
			return Results.Content("<html><body><p>You are signed out.</p></body></html>", "text/html");
		});

		pages.MapGet("/share/{userId}", (string userId) =>
		{
			Accounts.User user = accounts.Find(userId);
			return user == null
				? Program.Error(404, "No such user")
				: Results.Content("<html><body><p>" + System.Net.WebUtility.HtmlEncode(user.FirstName) + " shares their knacks.</p></body></html>", "text/html");
		});
	}

	/// <summary>The page's next address (a uniwebview: URL, by default "uniwebview://") with a query opened.</summary>
	static string Next(HttpContext ctx)
	{
		string next = ctx.Request.Query["next"];
		if (string.IsNullOrEmpty(next) || !next.StartsWith("uniwebview:", StringComparison.OrdinalIgnoreCase))
		{
			next = "uniwebview://";
		}
		return next + (next.Contains('?') ? "&" : "?");
	}
}
