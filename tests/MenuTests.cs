using UnityEngine;
using Xunit;

public class MenuTests
{
    [Fact]
    public void MainMenuIntroShowsPlayAndQuitEndsTheProgram()
    {
        using GameRun game = new GameRun();
        Assert.DoesNotContain("button PlayBtn", game.Run("show"));
        Assert.Contains("button PlayBtn", game.Run("wait 2.1", "show"));
        Assert.Equal(Color.white, Object.FindObjectOfType<UiMenuScript>().playImg.color);
        Assert.NotNull(GameObject.Find("KongregateAPI(Clone)"));
        game.Run("call UiMenuScript QuitBtnClicked", "wait 1");
        Assert.True(Engine.HasQuit);
    }
}
