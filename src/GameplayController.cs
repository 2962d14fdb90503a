using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game scene's controller: starts the game once the board has loaded, aims and shoots the
/// bullets, counts the moves, fills the skill gauge and ends the game in a win or a loss.
/// </summary>
public class GameplayController : MonoBehaviour
{
    public static GameplayController Instance;

    // The walls bound the board's 10 columns; the board rests between topLimit and botLimit.
    public static float leftWall;
    public static float rightWall;
    public static float topLimit = 4.2f;
    public static float botLimit = -1f;
    public static float botWall = -5f;
    public static float scaleRate = 1f;
    public static float timeCount;

    const float SHOOT_SPEED = 0.2f;	// world units a frame, under half a row so a shot stops in the top row
    const float SKILL_STEP = 0.125f;	// gauge filled by each bubble that falls into the dropkill
    const int SKILL_BUBBLE = 64;

    public bool GameStarted;
    public bool GameEnded;
    public bool GamePaused;
    public BubbleBoard _board;
    public List<Bubble> _flyingBubble;
    public List<Bubble> listShootUp;
    public Text txtBubble;
    public Text txtTarget;
    public Text txt_levelPopLose;
    public GameObject Notice;
    public GameObject DragonPosition;
    public GameObject AlertLine;
    public Transform Shooter;
    public Image SkillGauge;
    public bool isDogSad;
    public float LowestBubblePos;
    public Bubble pencilBubble;
    public Vector3 vecCount;
    public bool needUpdateArrowPosition;
    public bool needUpdateBullet;
    public int movesLeft;
    Bubble bullet;	// the waiting bullet at the shooter

    void Awake()
    {
        Instance = this;
        leftWall = _board.transform.position.x - Bubble.BUBBLE_RADIUS / 2;
        rightWall = leftWall + 10.5f * Bubble.BUBBLE_RADIUS;
    }

    public void StartGame()
    {
        StartCoroutine(WaitForBoard());
    }

    IEnumerator WaitForBoard()
    {
        while (!_board.isDidFinishLoading)
            yield return null;
        movesLeft = _board.Moves();
        txtBubble.text = movesLeft.ToString();
        txtBubble.gameObject.SetActive(GlobalData.gameMode != GlobalData.GameMode.STORY_MODE);
        txtTarget.text = GameManager.currentInstance.CurrentDragon + "/" + GameManager.currentInstance.DragonTarget;
        LoadBullet(_board.GetRandomColor());
        GameStarted = true;
    }

    void Update()
    {
        // A chain of drops ends when no bubble has fallen for delayDrop seconds.
        if (Bubble.delayDrop > 0)
        {
            Bubble.delayDrop -= Time.deltaTime;
            if (Bubble.delayDrop <= 0)
                Bubble.dropCount = 0;
        }
        if (!GameStarted || GameEnded || GamePaused)
            return;
        foreach (Bubble bubble in _flyingBubble.ToArray())
            bubble.UpdateMove();
        if (needUpdateBullet)
        {
            needUpdateBullet = false;
            if (bullet.ID != SKILL_BUBBLE)
                bullet.SetBubbleColor(_board.GetRandomColor());
        }
        if (_flyingBubble.Count == 0 && Input.GetMouseButtonUp(0))
        {
            Vector3 touch = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            if (touch.y > Shooter.position.y)
                Shoot(touch);
        }
    }

    void Shoot(Vector3 touch)
    {
        Vector2 direction = touch - Shooter.position;
        bullet.velocity = direction.normalized * SHOOT_SPEED;
        bullet.MotionDelegate = HitWall;
        bullet.isMoving = true;
        _flyingBubble.Add(bullet);
        bullet = null;
        if (GlobalData.gameMode != GlobalData.GameMode.STORY_MODE)
        {
            movesLeft--;
            txtBubble.text = movesLeft.ToString();
        }
        SoundController.sound.Shoot();
        timeCount = 0;
        GameManager.currentInstance.ScoreInOneShoot = 0;
        LoadBullet(_board.GetRandomColor());
    }

    int HitWall(Vector3 position, Bubble b)
    {
        if (position.x < leftWall + Bubble.BUBBLE_RADIUS / 2)
            return Bubble.LEFT_WALL;
        if (position.x > rightWall - Bubble.BUBBLE_RADIUS / 2)
            return Bubble.RIGHT_WALL;
        return 0;
    }

    Bubble NewBubble()
    {
        GameObject clone = Instantiate(_board.BubblePrefabs, Shooter.position, Quaternion.identity) as GameObject;
        return clone.GetComponent<Bubble>();
    }

    void LoadBullet(int id)
    {
        if (bullet == null)
            bullet = NewBubble();
        bullet.SetBubbleColor(id);
    }

    public void AddBubbleToKillList(Bubble bubble)
    {
        StartCoroutine(bubble.Kill());
    }

    public void AddBubbleToDropList(Bubble bubble)
    {
        StartCoroutine(bubble.Drop());
    }

    /// <summary>
    /// In story mode only the alert line ends the game.
    /// </summary>
    public bool ChanceToWin()
    {
        return GlobalData.gameMode == GlobalData.GameMode.STORY_MODE || movesLeft > 0 || _flyingBubble.Count > 0;
    }

    public void Win()
    {
        GameEnded = true;
        int level = GlobalData.currentLevel;
        GlobalData.currentLevel++;
        _board.DropAllBubble();
        StartCoroutine(ShowWin(level));
    }

    /// <summary>
    /// Each move left is shot up as a bonus bubble; the popup waits until they, and the bubbles
    /// dropped at the win, have all fallen. A dropped item only starts to fall after 0.75 s.
    /// </summary>
    IEnumerator ShowWin(int level)
    {
        while (GlobalData.gameMode != GlobalData.GameMode.STORY_MODE && movesLeft > 0)
        {
            movesLeft--;
            txtBubble.text = movesLeft.ToString();
            Bubble bonus = NewBubble();
            bonus.SetBubbleColor(Random.Range(1, 7));
            listShootUp.Add(bonus);
            StartCoroutine(bonus.ShootUp(new Vector2(Random.Range(-100f, 100f), 500f)));
            yield return new WaitForSeconds(0.2f);
        }
        yield return new WaitForSeconds(0.75f);
        while (listShootUp.Count > 0 || FindObjectsOfType<Rigidbody2D>().Length > 0)
            yield return null;
        int score = GameManager.currentInstance.CurrentScore;
        string key = "HiScore" + level;
        if (score > PlayerPrefs.GetInt(key))
            PlayerPrefs.SetInt(key, score);
        GameSceneController.instance.txt_WScore.text = score.ToString();
        GameSceneController.instance.txt_WHiScore.text = PlayerPrefs.GetInt(key).ToString();
        GameSceneController.instance.WinPopup.SetActive(true);
        SoundController.sound.Win();
    }

    public void Lose()
    {
        GameEnded = true;
        isDogSad = true;
        DragonPosition.GetComponent<Animator>().Play("DogSad");
        SoundController.sound.Lose();
        VGLib.vgLib.ShowBanner();
        GameSceneController.instance.PlayOnPopup.SetActive(true);
    }

    public void runFillAmount()
    {
        SkillGauge.fillAmount += SKILL_STEP;
        if (SkillGauge.fillAmount >= 1f)
        {
            SkillGauge.fillAmount = 0;
            LoadBullet(SKILL_BUBBLE);
        }
    }
}
