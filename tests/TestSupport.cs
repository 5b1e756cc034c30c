using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using Microsoft.AspNetCore.Builder;
using Xunit;

// The engine stand-in and the game keep their state in statics: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The services stand-in, started once on a free port of this machine, and players that start
/// with an empty save folder.
/// </summary>
public static class TestSupport
{
    private static WebApplication services;
    private static readonly HttpClient http = new HttpClient();

    public static string ServicesUrl
    {
        get
        {
            if (services == null)
            {
                services = Services.Program.Build("http://127.0.0.1:0");
                services.StartAsync().Wait();
            }
            return services.Urls.First();
        }
    }

    public static string DataPath { get; private set; }

    public static Player NewPlayer(string build = "all")
    {
        Environment.SetEnvironmentVariable("SERVICES_URL", ServicesUrl);
        DataPath = Directory.CreateTempSubdirectory().FullName;
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", DataPath);
        return new Player(build);
    }

    /// <summary>
    /// A JSON reply of the services stand-in, read as the game reads JSON.
    /// </summary>
    public static object Get(string path)
    {
        return MiniJSON.JsonDecode(http.GetStringAsync(ServicesUrl + path).Result);
    }
}
