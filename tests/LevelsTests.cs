/*
 * Checks the level-select scene. It covers which level buttons open or stay dimmed, colours taken
 * from the saved index, clicks that load scenes, and a drag that scrolls the list within bounds
 * without loading.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class LevelsTests : Fresh
{
    [Fact]
    public void PlayedLevelsAndTheNextAreOpenTheRestDimmedAndDead()
    {
        PlayerPrefs.SetInt("Level_0", 20);
        PlayerPrefs.SetInt("Level_1", 3);
        // With Level_2 saved as 0, Level_3 is still open, so a zero score counts as played.
        PlayerPrefs.SetInt("Level_2", 0);
        PlayerPrefs.SetInt("Color", 2);
        Menu().StartGame();
        Host.Frames(1);
        var levels = Find<LevelsManager>("LevelsManager");
        var color = Scenes.palette[2];
        Assert.Equal(("Levels", color, color, color), (levels.levels.text, levels.backGround.color, levels.goToMenu.color, Find<Image>("Level_3").color));
        // A closed level's button is the palette colour at half brightness and has no click
        // trigger.
        Assert.Equal(new Color(color.r / 2, color.g / 2, color.b / 2), Find<Image>("Level_4").color);
        Assert.Null(Find<EventTrigger>("Level_4"));
        Host.Click(Obj("Level_4"));
        Assert.Equal("Levels", Scene);
        Host.Click(Obj("Level_3"));
        // Loading a level leaves no menu music object behind.
        Assert.Equal(("Level_3", null), (Scene, Obj("BackGroundMusic")));
        Host.Load("Levels");
        Find<LevelsManager>("LevelsManager").GoToMenu();
        Assert.Equal("Menu", Scene);
    }

    [Fact]
    public void ADragScrollsWithinBoundsAndDoesNotLoad()
    {
        Host.Load("Levels");
        var list = Find<LevelsManager>("LevelsManager").levelsRect;
        var button = Obj("Level_1");
        Vector2 at = button.transform.position;
        Host.Pointer(at, true);
        Host.Pointer(at + new Vector2(0, 2), true);
        Host.Pointer(at + new Vector2(0, 2), true);
        Assert.Equal(8, list.localPosition.y);
        Host.Frames(10);
        // Ten frames later the list settles at levelsCount − 6, its upper bound.
        Assert.Equal(Scenes.levelsCount - 6, list.localPosition.y);
        Host.Release(button);
        Assert.Equal("Levels", Scene);
        Host.Pointer(at, true);
        Host.Pointer(at - new Vector2(0, 1), true);
        Host.Frames(10);
        Host.Release(button);
        // A downward drag past the top settles back at 0, and the release again loads nothing.
        Assert.Equal((0f, "Levels"), (list.localPosition.y, Scene));
    }
}
