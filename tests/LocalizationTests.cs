/*
 * Checks where front-end texts come from: the bundled Resources files, a newer copy on the file
 * host, or the language picker. serve writes files into the host's localization folder, including
 * an index of "name|version" lines. The game compares that index with the local one in DataPath
 * and fetches newer files, which the front end then shows. bundledWith builds a served file that
 * differs from the bundled one only in the Play Now label. Which text that label shows reveals
 * which copy was loaded.
 */
using System.Globalization;
using System.IO;
using Selbelor.Tasks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LocalizationTests
{
    private const string PlayNow = "Canvas/Panel_Splash/ScrollWindow/Button_PlayNow/Text";

    private static string frontEndText(Player player, string path)
    {
        // The skip and the wait bring up the front end before the label is read.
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
        // Only the Play Now string is changed, so every other key keeps its bundled text.
        return File.ReadAllText(Path.Combine("Resources", "LocalizedText.xml")).Replace("Skip login and play now", text);
    }

    [Fact]
    public void ANewerFileOnTheFileHostChangesTheText()
    {
        Player player = TestSupport.NewPlayer();
        // The host lists version 2 of LocalizedText.xml and serves a copy whose label reads "Play
        // right away".
        serve("index.txt", "LocalizedText.xml|2\n");
        serve("LocalizedText.xml", bundledWith("Play right away"));
        Assert.Equal("Play right away", frontEndText(player, PlayNow));
        // After the fetch, the local index records the new version.
        Assert.Contains("LocalizedText.xml|2", File.ReadAllText(Path.Combine(TestSupport.DataPath, "index.txt")));
    }

    [Fact]
    public void TwoNewerFilesAreEachFetchedAndTheUpdateReportedOnce()
    {
        Player player = TestSupport.NewPlayer();
        serve("index.txt", "LocalizedText.xml|2\nGameLocalizedText.xml|2\n");
        serve("LocalizedText.xml", bundledWith("Play right away"));
        serve("GameLocalizedText.xml", File.ReadAllText(Path.Combine("Resources", "GameLocalizedText.xml")));
        int reports = 0;
        // Counts OnComplete calls. The listener is removed in the finally block, so the counter
        // does not outlive this test on the shared instance.
        DownloadManager.OnComplete count = () => reports++;
        DownloadManager.Instance.Listeners += count;
        try
        {
            Assert.Equal("Play right away", frontEndText(player, PlayNow));
            // The extra 0.3 seconds give a second report time to arrive, so it would be counted.
            player.Command("wait 0.3");
        }
        finally
        {
            DownloadManager.Instance.Listeners -= count;
        }
        Assert.Equal(1, reports);
        Assert.Contains("GameLocalizedText.xml|2", File.ReadAllText(Path.Combine(TestSupport.DataPath, "index.txt")));
    }

    [Fact]
    public void ANewerVersionIsFetchedWhereTheCommaIsTheDecimalSeparator()
    {
        CultureInfo culture = CultureInfo.CurrentCulture;
        // Under de-DE the comma is the decimal separator. The fetch over the local "1.5" happens
        // only if the game reads that version as less than 2, not as 15.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            Player player = TestSupport.NewPlayer();
            File.WriteAllText(Path.Combine(TestSupport.DataPath, "index.txt"), "LocalizedText.xml|1.5\n");
            serve("index.txt", "LocalizedText.xml|2\n");
            serve("LocalizedText.xml", bundledWith("Play right away"));
            Assert.Equal("Play right away", frontEndText(player, PlayNow));
        }
        finally
        {
            // The culture is restored even if the test fails, since it applies to later tests.
            CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public void TheFrontEndShowsTheBundledTextsWhenTheIndexOrAFileIsMissing()
    {
        // When no index is served, the bundled text is shown.
        Assert.Equal("Skip login and play now", frontEndText(TestSupport.NewPlayer(), PlayNow));

        Player player = TestSupport.NewPlayer();
        serve("index.txt", "LocalizedText.xml|2\n");
        // The index names version 2, but the file itself is never served. The bundled text stays,
        // and the local index does not take the version that could not be fetched.
        Assert.Equal("Skip login and play now", frontEndText(player, PlayNow));
        Assert.DoesNotContain("LocalizedText.xml|2", File.ReadAllText(Path.Combine(TestSupport.DataPath, "index.txt")));
    }

    [Fact]
    public void AUILabelWithALocalizeComponentShowsItsEnglishText()
    {
        Player player = TestSupport.NewPlayer();
        frontEndText(player, PlayNow);
        GameObject labels = Kit.Obj("Labels");
        // The label is created with the key "Play_now". After the 0.1 second wait, the component
        // has replaced it with the English entry.
        Text label = Kit.Text("Label", labels.transform, "Play_now");
        LocalizeComponent localize = Kit.Obj("LocalizeComponent", labels.transform).AddComponent<LocalizeComponent>();
        // The component finds its target by object name and component type.
        localize.TextObjectName = "Label";
        localize.TextObjectType = "Text";
        player.Command("wait 0.1");
        Assert.Equal("Play now", label.text);
    }

    [Fact]
    public void PickingFrenchChangesTheFrontEndAndGameTextsAndEnglishChangesThemBack()
    {
        Player player = TestSupport.NewPlayer("mm");
        frontEndText(player, PlayNow);
        Assert.Equal("Jouer sans se connecter", pick(player, "Button_French"));
        Assert.Equal("Skip login and play now", pick(player, "Button_English"));
        // French is picked again before sign-in, so the game scene is entered in French.
        pick(player, "Button_French");
        player.Command("click Canvas/Panel_Splash/ScrollWindow/Button_Login");
        player.Command("wait 0.2");
        player.Command("click Canvas/Panel_LoggedIn/Panel/ScrollSnap/Container/Button_PlayMM");
        for (int i = 1; i <= 4; i++)
        {
            player.Command("click Canvas/Panel_Tips_" + i + "/Button_Next");
        }
        // The wait's output and the "show" output are joined, so the French instruction is found
        // in either of them.
        Assert.Contains("\"Formez un chemin pour relier Rouge et Bleu\"", player.Command("wait 1.1") + player.Command("show"));
    }
}
