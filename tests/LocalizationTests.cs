using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LocalizationTests
{
    private const string PlayNow = "Canvas/Panel_Splash/ScrollWindow/Button_PlayNow/Text";

    private static string frontEndText(Player player, string path)
    {
        player.Command("click Canvas/Panel_Foreground/Button_Skip");
        player.Command("wait 0.2");
        return GameObject.Find(path).GetComponent<Text>().text;
    }

    private static void serve(string name, string content)
    {
        Directory.CreateDirectory(Path.Combine(TestSupport.CdnPath, "localization"));
        File.WriteAllText(Path.Combine(TestSupport.CdnPath, "localization", name), content);
    }

    // Picks a language in the front end's picker; the front end's text.
    private static string pick(Player player, string button)
    {
        player.Command("click Canvas/Panel_Foreground/Button_Language");
        player.Command("click Canvas/Panel_LanguagePicker/" + button);
        return GameObject.Find(PlayNow).GetComponent<Text>().text;
    }

    private static string bundledWith(string text)
    {
        return File.ReadAllText(Path.Combine("Resources", "LocalizedText.xml")).Replace("Skip login and play now", text);
    }

    [Fact]
    public void ANewerFileOnTheFileHostChangesTheText()
    {
        Player player = TestSupport.NewPlayer();
        serve("index.txt", "LocalizedText.xml|2\n");
        serve("LocalizedText.xml", bundledWith("Play right away"));
        Assert.Equal("Play right away", frontEndText(player, PlayNow));
        Assert.Contains("LocalizedText.xml|2", File.ReadAllText(Path.Combine(TestSupport.DataPath, "index.txt")));
    }

    [Fact]
    public void TheFrontEndShowsTheBundledTextsWhenTheIndexOrAFileIsMissing()
    {
        Assert.Equal("Skip login and play now", frontEndText(TestSupport.NewPlayer(), PlayNow));

        Player player = TestSupport.NewPlayer();
        serve("index.txt", "LocalizedText.xml|2\n");
        Assert.Equal("Skip login and play now", frontEndText(player, PlayNow));
        Assert.DoesNotContain("LocalizedText.xml|2", File.ReadAllText(Path.Combine(TestSupport.DataPath, "index.txt")));
    }

    [Fact]
    public void PickingFrenchChangesTheFrontEndAndGameTextsAndEnglishChangesThemBack()
    {
        Player player = TestSupport.NewPlayer("mm");
        frontEndText(player, PlayNow);
        Assert.Equal("Jouer sans se connecter", pick(player, "Button_French"));
        Assert.Equal("Skip login and play now", pick(player, "Button_English"));
        pick(player, "Button_French");
        player.Command("click Canvas/Panel_Splash/ScrollWindow/Button_Login");
        player.Command("wait 0.2");
        player.Command("click Canvas/Panel_LoggedIn/Panel/ScrollSnap/Container/Button_PlayMM");
        for (int i = 1; i <= 4; i++)
        {
            player.Command("click Canvas/Panel_Tips_" + i + "/Button_Next");
        }
        Assert.Contains("\"Formez un chemin pour relier Rouge et Bleu\"", player.Command("wait 1.1") + player.Command("show"));
    }
}
