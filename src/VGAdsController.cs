/*
 * Drives the home screen's back-button state machine. On Start it may show the full-screen promo
 * image fetched by VGLib, and it hides the banner. Escape closes whatever is open, or quits when
 * nothing is. The more-apps panel pauses music while shown and restores the previous state on
 * close.
 */
using UnityEngine;
using UnityEngine.UI;

public class VGAdsController : MonoBehaviour
{
    public enum HomeState
    {
        NOTHING = 0,
        FULLSCREEN,
        MOREAPP,
    }
    public GameObject FullScreen;
    public GameObject MoreApp;
    /// <summary>
    /// Static, so it survives scene reloads; once set to true after the first display, it blocks
    /// any later one in the same process.
    /// </summary>
    public static bool isFirstTime;
    public HomeState State;
    public HomeState LastState;
    Sprite sprite;
    // Use this for initialization
    void Start()
    {
        ShowFullScreen();
        VGLib.vgLib.HideBanner();
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
            BackPress();
    }

    void BackPress()
    {
        switch (State)
        {
            case HomeState.FULLSCREEN:
                CloseFullScreen();
                break;
            case HomeState.MOREAPP:
                MoreAppHide();
                break;
            case HomeState.NOTHING:
                Application.Quit();
                break;
        }
    }

    private void ShowFullScreen()
    {
        if (!isFirstTime && VGLib.vgLib.FullSceenImage != null && FullScreen != null)
        {
            isFirstTime = true;
            State = HomeState.FULLSCREEN;
            // The sprite wraps the whole shared texture with a centred pivot; CloseFullScreen
            // destroys both.
            sprite = Sprite.Create(VGLib.vgLib.FullSceenImage, new Rect(0, 0, VGLib.vgLib.FullSceenImage.width, VGLib.vgLib.FullSceenImage.height), new Vector2(0.5f, 0.5f));
            FullScreen.transform.GetChild(0).GetComponent<Image>().sprite = sprite;
            FullScreen.SetActive(true);
        }
    }

    public void ClickImageFull()
    {
        VGLib.vgLib.SendEvent("click-fullscreen");
        Application.OpenURL(VGLib.vgLib.dataInfo.appUrl);
        CloseFullScreen();
    }

    public void CloseFullScreen()
    {
        // The texture belongs to VGLib but is destroyed here, so FullSceenImage cannot be used
        // again after the promo closes.
        Destroy(VGLib.vgLib.FullSceenImage);
        Destroy(sprite);
        Destroy(FullScreen);
        State = HomeState.NOTHING;
    }

    public void MoreAppShow()
    {
        MusicController.music.audioSource.Pause();
        // MoreAppHide restores LastState, so closing the panel returns to FULLSCREEN if it was
        // opened over the promo.
        LastState = State;
        State = HomeState.MOREAPP;
        MoreApp.SetActive(true);
        MoreApp.GetComponent<MoreApp>().ShowMoreApp();
    }

    public void MoreAppHide()
    {
        State = LastState;
        MusicController.music.audioSource.Play();
        MoreApp.GetComponent<MoreApp>().HideMoreApp();
    }

    public void ExitOK()
    {
        Application.Quit();
    }
}
