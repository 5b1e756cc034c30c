/*
 * Walks the intro's panels and its tile puzzle through Player commands, reading controller states
 * from the command output. Boards are set up by writing colours straight into the tiles' Button
 * images. The puzzle sits on Panel_1, and tile finds its 16 tiles by number.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class IntroTests
{
    private const string Foreground = "click Canvas/Panel_Foreground/";
    private const string Content = "Canvas/Panel_1/ScrollWindow/ScrollContent/";

    [Fact]
    public void NextBackSkipAndEndGoThroughThePanelsToTheLogin()
    {
        Player player = TestSupport.NewPlayer();
        // The output of startup already reports the first panel.
        Assert.Contains("Controller: Panel0", player.Startup);
        Assert.Contains("Controller: Panel1", player.Command(Foreground + "Button_Next"));
        Assert.Contains("Controller: Panel0", player.Command(Foreground + "Button_Back"));
        player.Command(Foreground + "Button_Next");
        player.Command(Foreground + "Button_Next");
        Assert.Contains("Controller: Panel3", player.Command(Foreground + "Button_Next"));
        // On the last panel the Next button is gone. End then loads the login scene, and Skip
        // loads it straight from the first panel.
        Assert.Null(GameObject.Find("Canvas/Panel_Foreground/Button_Next"));
        player.Command(Foreground + "Button_End");
        Assert.Equal("Login_Vertical", Application.loadedLevelName);

        player = TestSupport.NewPlayer();
        player.Command(Foreground + "Button_Skip");
        Assert.Equal("Login_Vertical", Application.loadedLevelName);
    }

    [Fact]
    public void ATileTogglesItsNeighboursAndALitBoardShowsTheReset()
    {
        Player player = TestSupport.NewPlayer();
        player.Command(Foreground + "Button_Next");
        for (int i = 1; i <= 16; i++)
        {
            // Tiles 2 and 5 start white and the other 14 yellow, so no Reset button is shown yet.
            tile(i).image.color = (i == 2 || i == 5) ? Color.white : Color.yellow;
        }
        Assert.Null(GameObject.Find(Content + "Button_Reset"));

        // Clicking tile 1 turns its neighbours 2 and 5 yellow while tile 1 stays yellow. All 16
        // tiles are then lit, and Reset appears.
        player.Command("click " + Content + "Grid/Button_1");
        Assert.Equal(Color.yellow, tile(2).image.color);
        Assert.Equal(Color.yellow, tile(5).image.color);
        Assert.Equal(Color.yellow, tile(1).image.color);
        Assert.NotNull(GameObject.Find(Content + "Button_Reset"));

        // Reset's output reports the reset, and the button is hidden again.
        Assert.Contains("Game is reset", player.Command("click " + Content + "Button_Reset"));
        Assert.Null(GameObject.Find(Content + "Button_Reset"));
    }

    [Fact]
    public void EnteringThePuzzleAgainDealsItFromAWhiteBoard()
    {
        Player player = TestSupport.NewPlayer();
        player.Command(Foreground + "Button_Next");
        for (int i = 1; i <= 16; i++)
        {
            tile(i).image.color = i == 1 ? Color.yellow : Color.white;
        }
        // Leaving the puzzle and coming back deals a new board over the one set up above.
        player.Command(Foreground + "Button_Back");
        player.Command(Foreground + "Button_Next");
        // A click turns two or none of the diagonal's tiles, so a deal from a white board leaves
        // an even number of them yellow.
        Assert.Equal(0, new[] { 1, 6, 11, 16 }.Count(i => tile(i).image.color == Color.yellow) % 2);
    }

    private static Button tile(int number)
    {
        // A tile number outside 1 to 16 finds no object, and GetComponent then throws a
        // NullReferenceException.
        return GameObject.Find(Content + "Grid/Button_" + number).GetComponent<Button>();
    }
}
