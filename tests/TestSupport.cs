using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using Microsoft.AspNetCore.Builder;
using UnityEngine;
using Xunit;

// The engine stand-in and the game keep their state in statics: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The services stand-in, started on a free port of this machine with a data folder of the run,
/// and players that start with an empty save folder.
/// </summary>
public static class TestSupport
{
    private static WebApplication services;
    private static string servicesAddress = "http://127.0.0.1:0";
    private static readonly string servicesData = Directory.CreateTempSubdirectory().FullName;
    private static readonly HttpClient http = new HttpClient();

    public static string ServicesUrl
    {
        get
        {
            if (services == null)
            {
                services = Services.Program.Build(servicesAddress, CdnPath, servicesData);
                services.StartAsync().Wait();
                servicesAddress = services.Urls.First();
            }
            return servicesAddress;
        }
    }

    /// <summary>
    /// Stops the services stand-in; the next use starts it again on the same address and data.
    /// </summary>
    public static void StopServices()
    {
        services?.StopAsync().Wait();
        services?.DisposeAsync().AsTask().Wait();
        services = null;
    }

    /// <summary>
    /// A test's own call on the stand-in it hosts: the trial gate lets the device play.
    /// </summary>
    public static void MarkEligible(string deviceId)
    {
        _ = ServicesUrl;
        ((Services.Accounts)services.Services.GetService(typeof(Services.Accounts))).MarkEligible(deviceId);
    }

    /// <summary>
    /// One save folder and one file-host folder for the run (the game's download manager keeps
    /// the save folder it first sees), emptied for each new player.
    /// </summary>
    public static readonly string DataPath = Directory.CreateTempSubdirectory().FullName;
    public static readonly string CdnPath = Directory.CreateTempSubdirectory().FullName;

    /// <summary>
    /// Each player runs on a device of its own. The game's static events outlive the objects of
    /// the player before; they start empty. The player starts at the build's first scene, or at
    /// scene where the player allows it.
    /// </summary>
    public static Player NewPlayer(string build = "all", string scene = null)
    {
        foreach (Type type in new Type[] { typeof(Logger), typeof(UserAuthenticator) })
        {
            foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.NonPublic))
            {
                if (typeof(Delegate).IsAssignableFrom(field.FieldType))
                {
                    field.SetValue(null, null);
                }
            }
        }
        Localizer.Initialized = false;
        Localizer.Language = "English";
        Localizer.Overridden = false;
        Environment.SetEnvironmentVariable("SERVICES_URL", ServicesUrl);
        foreach (string folder in new string[] { DataPath, CdnPath })
        {
            Directory.Delete(folder, true);
            Directory.CreateDirectory(folder);
        }
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", DataPath);
        Environment.SetEnvironmentVariable("DEVICE_ID", Guid.NewGuid().ToString("N"));
        return new Player(build, scene);
    }

    /// <summary>
    /// A player of the build ww, bb or mm started as a user starts: the intro skipped, signed in as
    /// the services stand-in's user (or, unless signIn, "Play now" on a device that the test marks
    /// eligible), the game's play button, the four tips and the rotate scene, into its first scene.
    /// </summary>
    public static Player PlayGame(string build, bool signIn = true)
    {
        Player player = NewPlayer(build);
        if (!signIn)
        {
            MarkEligible(SystemInfo.deviceUniqueIdentifier);
        }
        player.Command("click Canvas/Panel_Foreground/Button_Skip");
        player.Command("wait 0.2");
        player.Command("click Canvas/Panel_Splash/ScrollWindow/" + (signIn ? "Button_Login" : "Button_PlayNow"));
        player.Command("wait 0.2");
        player.Command("click Canvas/Panel_LoggedIn/Panel/ScrollSnap/Container/Button_Play" + build.ToUpperInvariant());
        for (int i = 1; i <= 4; i++)
        {
            player.Command("click Canvas/Panel_Tips_" + i + "/Button_Next");
        }
        player.Command("wait 1.1");
        return player;
    }

    /// <summary>
    /// A JSON reply of the services stand-in, read as the game reads JSON.
    /// </summary>
    public static object Get(string path)
    {
        return MiniJSON.JsonDecode(http.GetStringAsync(ServicesUrl + path).Result);
    }
}
