/*
 * Checks the game scene's buttons by sending their handler names to the scene controller's object,
 * as a button click would call them. It then reads popups, labels, stored prefs and the loaded
 * scene. Each test starts its own game through Play.Game.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SceneTests
{
    static void Press(string method)
    {
        Play.Scene.gameObject.SendMessage(method);
    }

    [Fact]
    public void PauseStopsShootingUntilResumeAndGreysReplayInBonusMode()
    {
        Play.Game(15, "1 0 0 0 0 0 0 0 0 50");
        Press("Pause");
        Assert.True(Play.Scene.PausePopup.activeSelf);
        Assert.False(Play.Gameplay.txtBubble.gameObject.activeSelf);
        // While paused, a tap launches no shot, and after Resume the same tap does.
        Play.Tap(new Vector3(0, 0));
        Assert.Empty(Play.Gameplay._flyingBubble);
        // In move mode the replay button still takes clicks, while bonus mode greys it and blocks
        // it further down.
        Assert.True(Play.Scene.btn_Replay1.GetComponent<CanvasGroup>().blocksRaycasts);
        Press("Resume");
        Assert.False(Play.Scene.PausePopup.activeSelf);
        Assert.True(Play.Gameplay.txtBubble.gameObject.activeSelf);
        Play.Tap(new Vector3(0, 0));
        Assert.Single(Play.Gameplay._flyingBubble);

        Play.Game(1, GlobalData.GameMode.BONUS_MODE);
        Press("Pause");
        Assert.Same(Play.Scene.ima_RetryOff, Play.Scene.btn_Replay1.GetComponent<Image>().sprite);
        Assert.False(Play.Scene.btn_Replay1.GetComponent<CanvasGroup>().blocksRaycasts);
    }

    [Fact]
    public void ButtonsLoadTheirScenes()
    {
        Play.Game(2);
        GameplayController first = Play.Gameplay;
        Press("Restart");
        // Restart reloads the scene, so the wait is for a new controller instance rather than the
        // old one that still reports started.
        Play.Until(() => Play.Gameplay != first && Play.Gameplay.GameStarted);
        Assert.Equal(2, GlobalData.currentLevel);

        Press("RestartWin");
        Player.Step();
        Assert.Equal(1, GlobalData.currentLevel);

        Press("HomeBonus");
        Player.Step();
        Assert.Equal("SelectLevel", Application.loadedLevelName);
        // HomeBonus and Home both open the level select but leave different start indices, 1 and
        // -1.
        Assert.Equal(1, CreateButton.StartPointIndex);

        Play.Game(1);
        Press("Home");
        Player.Step();
        Assert.Equal("SelectLevel", Application.loadedLevelName);
        Assert.Equal(-1, CreateButton.StartPointIndex);
    }

    [Fact]
    public void RatePopupOpensTheStoreAndInvitePopupReturnsToTheLosePopup()
    {
        Play.Game(1);
        AudioSource music = MusicController.music.audioSource;
        // The rate popup pauses the music. Rating then opens the store once, stores RATE as 1 and
        // restarts the music.
        Press("ShowRatePopup");
        Assert.True(Play.Scene.RatePopup.activeSelf);
        Assert.False(music.isPlaying);
        Press("ShowRate");
        Assert.Equal("https://play.google.com/store/apps/details?id=com.example.bubbles", Assert.Single(Player.OpenedUrls));
        Assert.Equal(1, PlayerPrefs.GetInt("RATE"));
        Assert.True(music.isPlaying);
        // The popup closes only after its 0.8-second exit.
        Player.Run(0.8f);
        Assert.False(Play.Scene.RatePopup.activeSelf);

        // The lose popup is shown by hand so the invite popup has something to hide and later
        // bring back.
        Play.Scene.LosePopup.SetActive(true);
        Press("ShowInviteFriend");
        Player.Run(0.8f);
        Assert.True(Play.Scene.InvitePopup.activeSelf);
        Assert.False(Play.Scene.LosePopup.activeSelf);
        Press("HideInviteFriend");
        Assert.Equal("PopupOut", Play.Scene.InvitePopup.animation.clip);
        Player.Run(0.8f);
        Assert.False(Play.Scene.InvitePopup.activeSelf);
        Assert.True(Play.Scene.LosePopup.activeSelf);
    }
}
