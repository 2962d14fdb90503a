/*
 * Drives the game scene's popups and navigation. On start it picks a random background, publishes
 * itself through the static instance and asks GameplayController to start the game. Most public
 * methods play the click sound, then load another scene, toggle pause, or move between the pause,
 * play-on, lose, rate and invite popups. Popups close by playing PopupOut on the popup or its
 * first child, then a coroutine waits 0.75 seconds before deactivating it and showing the next
 * one.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class GameSceneController : MonoBehaviour {
	
	public GameplayController gamePlayController;
	public static GameSceneController instance;
	
	public GameObject WinPopup;
	public GameObject LosePopup;
	public GameObject PausePopup;
	public GameObject BonusPopup;
	public GameObject PlayOnPopup;
	public GameObject RatePopup;
	public GameObject InvitePopup;
	
	public Text txt_WScore;
	public Text txt_WHiScore;
	public Text txt_Money;
	public Image ima_Star1;
	public Image ima_Star2;
	public Image ima_Star3;
	
	public Image Outof;
	public Image OutofItem;
	public Image OutofNum;

	public Sprite ima_RetryOff;
	public Sprite OutofMoves;
	public Sprite ima_StepItem;
	public Sprite ima_StepNum;
	
	public Text txt_Rainbow;
	public Text txt_Extend;
	public Text txt_Pencil;
	public Text txt_Bomb;
	
	public Button btn_Replay1;
	public Button btn_Replay2;
	
	public GameObject WarningAlert;
	public GameObject Spr_Bubble;
	public GameObject bg;
	public Sprite[] bgArr;
	
	public Button BTN_Facebook;
	public Button BTN_Twitter;
	public Button BTN_Invite;
	public GameObject BlueLight;
	public GameObject GreenLight;
	public GameObject RedLight;
	public GameObject YellowLight;
	public GameObject LightHole;
	public GameObject SkillLight;

	public GameObject LightBubble;
	public Sprite[] arrLightBubble;

	public GameObject[] FlashLight;
	public Sprite[] fallLight;

	public GameObject Began;
	public GameObject Next;

	public GameObject End;

	void Start(){
		// Random.Range with ints excludes 3, so bgArr needs at least three sprites and one of its
		// first three is used.
		bg.GetComponent<SpriteRenderer>().sprite = bgArr[Random.Range(0,3)];
		instance = this;
		// The game is started from a coroutine that yields once before calling StartGame, not
		// directly inside Start.
		StartCoroutine (StartGame ());
	}
	
	IEnumerator StartGame() {
		yield return new WaitForSeconds(0f);
		gamePlayController.StartGame();
	}


	public void Restart(){
		SoundController.sound.Click ();
		Application.LoadLevel("GameScene");
	}

	public void RestartWin(){
		SoundController.sound.Click ();
		// Lowers currentLevel by one before reloading, so the reloaded scene reads the level one
		// below the current index.
		GlobalData.currentLevel --;
		Application.LoadLevel("GameScene");
	}

	public void Pause(){
		SoundController.sound.Click ();
		gamePlayController.GamePaused = true;
		gamePlayController.txtBubble.gameObject.SetActive(false);
		gamePlayController.Notice.SetActive(false);
		instance.PausePopup.SetActive(true);

		// In bonus mode the first replay button shows the off sprite and stops receiving raycasts,
		// so it cannot be pressed.
		if (GlobalData.gameMode == GlobalData.GameMode.BONUS_MODE) {
			btn_Replay1.GetComponent<Image>().sprite = ima_RetryOff;
			btn_Replay1.GetComponent<CanvasGroup>().blocksRaycasts = false;
		}
	}
	
	public void Resume(){
		SoundController.sound.Click ();
		gamePlayController.GamePaused = false;
		
		// Pause hides the bubble text in every mode, but resuming brings it back in every mode
		// except story mode.
		if(GlobalData.gameMode != GlobalData.GameMode.STORY_MODE){
			gamePlayController.txtBubble.gameObject.SetActive(true);
		}
		gamePlayController.Notice.SetActive(true);
		instance.PausePopup.SetActive(false);
	}
	
	public void Home(){
		SoundController.sound.Click ();
		Application.LoadLevel ("SelectLevel");
		CreateButton.StartPointIndex = -1;
	}

	public void Home1(){
		SoundController.sound.Click ();
		Application.LoadLevel ("HomeScene");
	}

	public void HomeBonus(){
		SoundController.sound.Click ();
		Application.LoadLevel ("SelectLevel");
		// Unlike Home, which writes -1, this hands the current level to
		// CreateButton.StartPointIndex.
		CreateButton.StartPointIndex = GlobalData.currentLevel;
	}
	
	public void NextLevel(){
		SoundController.sound.Click ();
		Application.LoadLevel ("SelectLevel");
	}
	
	public void ClosePlayOn(){
		SoundController.sound.Click ();
		PlayOnPopup.transform.GetChild (0).animation.Play ("PopupOut");
		VGLib.vgLib.HideBanner ();
		StartCoroutine (WaitClosePlayOn ());
	}
	
	IEnumerator WaitClosePlayOn(){
		yield return new WaitForSeconds(0.75f);
		PlayOnPopup.SetActive (false);
		LosePopup.SetActive (true);
		// The lose popup is shown and given its level text only after the play-on popup has had
		// 0.75 seconds to play PopupOut.
		gamePlayController.txt_levelPopLose.text = "l " + GlobalData.GetCurrentLevel ();
		SoundController.sound.MenuPop ();

		if (GlobalData.gameMode == GlobalData.GameMode.BONUS_MODE) {
			btn_Replay2.GetComponent<Image>().sprite = ima_RetryOff;
			btn_Replay2.GetComponent<CanvasGroup>().blocksRaycasts = false;
		}
	}
	
	public void ShowRate(){
		VGLib.vgLib.Rate ();
		VGLib.vgLib.SendEvent("home-rating","Social");
		
		// Stores RATE = 1 before closing through NotNow, which also resumes the music that
		// ShowRatePopup paused.
		PlayerPrefs.SetInt ("RATE", 1);
		NotNow ();
	}
	
	public void NotNow(){
		RatePopup.transform.GetChild (0).animation.Play ("PopupOut");
		StartCoroutine (WaitNotnow ());
		MusicController.music.audioSource.Play ();
	}
	
	IEnumerator WaitNotnow(){
		yield return new WaitForSeconds(0.75f);
		RatePopup.SetActive (false);
	}
	
	public void ShowRatePopup(){
		RatePopup.SetActive (true);
		MusicController.music.audioSource.Pause ();
	}
	
	public void ShowInviteFriend(){
		LosePopup.transform.GetChild (0).animation.Play ("PopupOut");
		StartCoroutine (WaitShowInviteFriend ());
	}
	
	IEnumerator WaitShowInviteFriend(){
		yield return new WaitForSeconds(0.75f);
		LosePopup.SetActive (false);
		InvitePopup.SetActive (true);
	}
	
	public void HideInviteFriend(){
		InvitePopup.animation.Play ("PopupOut");
		StartCoroutine (WaitHideInviteFriend ());
	}
	
	IEnumerator WaitHideInviteFriend(){
		yield return new WaitForSeconds(0.75f);
		// Reverses WaitShowInviteFriend: after the same 0.75 second wait the lose popup returns
		// and the invite popup is hidden.
		LosePopup.SetActive (true);
		InvitePopup.SetActive (false);
	}
}
