// Stand-in for the file host (cdn.example): plain, serves files from a folder; when given, the
// localization XML comes from a folder of its own (the game's src/Resources).
using Microsoft.AspNetCore.StaticFiles;

namespace Services;

public static class FileHost
{
	public static void Map(RouteGroupBuilder cdn, string folder, string localization = null)
	{
		string root = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
		FileExtensionContentTypeProvider types = new FileExtensionContentTypeProvider();

		cdn.MapGet("/{**path}", (string path) =>
		{
			string full = Path.GetFullPath(Path.Combine(root, path ?? ""));
			if (!full.StartsWith(root, StringComparison.Ordinal))
			{
				return Results.Json(new { error = "outside the file folder" }, statusCode: 400);
			}
			if (localization != null && !File.Exists(full) && Path.GetDirectoryName(full) == root + "localization")
			{
				full = Path.Combine(localization, Path.GetFileName(full));
			}
			if (!File.Exists(full))
			{
				return Results.Json(new { error = "not found" }, statusCode: 404);
			}
			return Results.File(full, types.TryGetContentType(full, out string type) ? type : "application/octet-stream");
		});
	}
}
