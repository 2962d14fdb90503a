/*
 * Runs one bubble's life on the board. A shot bubble is moved by UpdateMove, which asks an
 * assigned callback whether it touched a wall and then bounces or parks it. Board bubbles keep a
 * two-way neighbour list in linkedBubble, which DisconnectBubble unlinks from both sides. Removal
 * runs as coroutines: Kill plays an ID-specific animation, waits in proportion to dieDelayCount
 * and adds score, while Drop and ShootUp hand the bubble to 2D physics so it falls until a
 * "dropkill" trigger scores and destroys it. Visuals live in a separate ShowingPart child rebuilt
 * by SetBubbleColor, and effect and score objects are taken from BubblePrefabManager's lists
 * before new ones are instantiated.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Bubble : MonoBehaviour
{
	/// <summary>
	/// Not serialized, so it is never saved with the prefab; SetBubbleColor creates it at runtime,
	/// and most methods below assume it exists.
	/// </summary>
	[NonSerialized]
	public GameObject ShowingPart;
	public PhysicsMaterial2D BouncyMat;

	/// <summary>
	/// UpdateMove switches on the returned value: LEFT_WALL, RIGHT_WALL or TOP_WALL trigger a
	/// response, and any other int means no contact.
	/// </summary>
	public delegate int MotionDetectionDelegate(Vector3 position, Bubble b);

	public int _positionX = -1;
	public int _positionY = -1;
	/// <summary>
	/// Selects the prefab through BubblePrefabManager.getPrefabs and picks the animation branch in
	/// Kill, Drop and DisconnectBubble.
	/// </summary>
	public int ID;
	public int counterID;
	public Vector2 velocity = new Vector2(0, 0);
	public Bubble touchedBubble;
	public bool isIceBubble = false;

	public int KillID = -1;
	public float POP_WAIT = 0.25f;

	public const int LEFT_WALL = 1;
	public const int RIGHT_WALL = 2;
	public const int TOP_WALL = 3;

	/// <summary>
	/// Half of this value is the inset used when a bounce snaps the bubble back inside a wall, e.g.
	/// leftWall + 0.2675.
	/// </summary>
	public static float BUBBLE_RADIUS = 0.535f;
	public static float BUBBLE_COLLIDE_RADIUS = 0.43f;

	/// <summary>
	/// Gates UpdateMove; tweenTo also holds it true for the length of a tween.
	/// </summary>
	public bool isMoving = false;
	private MovingQueue movingQueue;
	public bool isKilled = false;
	public bool markedToKill = false;
	/// <summary>
	/// Neighbour links are kept two-way: each disconnect removes this bubble from every neighbour's
	/// list. Entries may be null and are skipped.
	/// </summary>
	public List<Bubble> linkedBubble;
	GameplayController gameplayController;

	private MotionDetectionDelegate motionDelegate;

	public Bubble rootDelay;
	/// <summary>
	/// Sets Kill's delay in tenths of a second and its score multiplier, e.g. 3 gives a 0.3 s wait
	/// and 30 points.
	/// </summary>
	public int dieDelayCount;
	private GameObject EffBreakBubbleClone;

	/// <summary>
	/// Write-only; the board assigns the wall test that UpdateMove calls.
	/// </summary>
	public MotionDetectionDelegate MotionDelegate
	{
		set { this.motionDelegate = value; }
	}

	/// <summary>
	/// Caches MovingQueue in Awake so moveTo and scaleTo work even when called right after
	/// instantiation, before Start has run.
	/// </summary>
	void Awake()
	{
		markedToKill = false;
		movingQueue = GetComponent<MovingQueue>();
	}

	// Use this for initialization
	void Start()
	{
		isMoving = false;
		// gameplayController is found only in Start, so Kill, Drop and the trigger handler depend
		// on Start having run first.
		gameplayController = FindObjectOfType(typeof(GameplayController)) as GameplayController;
	}

	/// <summary>
	/// Replaces the visual child with the prefab for id and arg. With run set, it plays a scale-out
	/// animation except for the IDs excluded below, and ID 62 gets its new part destroyed again at
	/// once.
	/// </summary>
	public void SetBubbleColor(int id, bool run = false, int arg = 0)
	{
		// Remember to destroy current ShowingPart of this bubble before create new one. Or you will have memory leak.
		if (ShowingPart != null)
		{
			Destroy(ShowingPart);
		}
		this.ID = id;
		ShowingPart = Instantiate(BubblePrefabManager.getPrefabs(this.ID, arg)) as GameObject;
		ShowingPart.transform.position = transform.position;
		// Passing true keeps the world position just copied from the bubble.
		ShowingPart.transform.SetParent(transform, true);
		if (run && id != 62 && id != 52 && id != 64 && id != 50 && id != 49 && id != 51 && id != 53)
		{
			Animator atnScaleOut = ShowingPart.GetComponent<Animator>();
			atnScaleOut.enabled = true;
			atnScaleOut.Play("BubbleScaleOut");
		}
		if (run && id == 62)
		{
			Destroy(ShowingPart);
		}
		SetPartVisible();
	}

	/// <summary>
	/// Must be started with StartCoroutine; it recolours with run set, so the scale-out animation
	/// plays.
	/// </summary>
	public IEnumerator SetColorAfterDelay(int color, float delay)
	{
		yield return new WaitForSeconds(delay);
		SetBubbleColor(color, true, 0);
	}

	void SetPartVisible()
	{
		// Resets the part to unit scale whatever scale the prefab carried.
		ShowingPart.transform.localScale = new Vector3(1, 1f, 1);
	}

	/// <summary>
	/// Velocity is a displacement per call with no time scaling, e.g. (0.1, 0.2) moves 0.1 right
	/// and 0.2 up each time this runs.
	/// </summary>
	public void UpdateMove()
	{
		if (isMoving)
		{
			transform.position = new Vector3(transform.position.x + this.velocity.x, transform.position.y + this.velocity.y, transform.position.z);
			if (motionDelegate != null)
			{
				int detect = motionDelegate(transform.position, this);

				switch (detect)
				{
					case LEFT_WALL:
						this.velocity.x = -velocity.x;
						// Snapping x back inside the wall stops the next call from detecting the
						// same wall and flipping velocity again.
						transform.position = new Vector3(GameplayController.leftWall + Bubble.BUBBLE_RADIUS / 2, transform.position.y, transform.position.z);
						break;

					case RIGHT_WALL:
						this.velocity.x = -velocity.x;
						transform.position = new Vector3(GameplayController.rightWall - Bubble.BUBBLE_RADIUS / 2, transform.position.y, transform.position.z);
						break;

					case TOP_WALL:
						// Parks the bubble off-screen at (-10, -10) and stops further movement.
						transform.position = new Vector3(-10, -10, 0);
						isMoving = false;
						break;

					default:
						break;
				}
			}
		}
	}

	/// <summary>
	/// Only removes the back-links held by neighbours; this bubble's own linkedBubble list is left
	/// unchanged.
	/// </summary>
	public void DisconnectBubbleEach(bool isKilled = false)
	{
		for (int i = 0; i < linkedBubble.Count; i++)
		{
			if (linkedBubble[i] == null)
			{
				continue;
			}
			else
			{
				if (linkedBubble[i].linkedBubble.Contains(this))
					linkedBubble[i].linkedBubble.Remove(this);
			}
		}
	}

	/// <summary>
	/// Unlinks like DisconnectBubbleEach, then, still using its own unchanged list, starts Defrost
	/// on every neighbour whose ID is 52, unless this bubble's ID is 50.
	/// </summary>
	public void DisconnectBubble(bool isKilled = false)
	{
		for (int i = 0; i < linkedBubble.Count; i++)
		{
			if (linkedBubble[i] == null)
			{
				continue;
			}
			else
			{
				if (linkedBubble[i].linkedBubble.Contains(this))
					linkedBubble[i].linkedBubble.Remove(this);
			}
		}
		for (int i = 0; i < linkedBubble.Count; i++)
		{
			if (linkedBubble[i] != null && linkedBubble[i].ID == 52)
			{
				if (this.ID != 50)
					StartCoroutine(Defrost(linkedBubble[i]));
			}
		}
	}

	/// <summary>
	/// Plays IceBreak on b's first child, then after 0.8 s recolours b to this bubble's ID. It runs
	/// on this bubble's component, so a later moveTo here (StopAllCoroutines) or destroying this
	/// object cancels the recolour.
	/// </summary>
	public IEnumerator Defrost(Bubble b)
	{
		Animator breakAnimator = b.transform.GetChild(0).GetComponent<Animator>();
		if (breakAnimator != null)
		{
			AudioController.Play("bluestone");
			breakAnimator.enabled = true;
			breakAnimator.Play("IceBreak");
			yield return new WaitForSeconds(0.8f);
			b.SetBubbleColor(this.ID, true, 0);
		}
	}

	/// <summary>
	/// The isKilled check turns repeated calls into no-ops. Every branch then waits
	/// 0.1·dieDelayCount seconds before scoring and break effects.
	/// </summary>
	public IEnumerator Kill()
	{
		if (!isKilled)
		{
			isKilled = true;
			isMoving = false;
			markedToKill = true;
			if (ID == 50)
			{
				AudioController.Play("gotgameitem");
				bool isDragon = false;
				ShowingPart.transform.GetChild(0).gameObject.SetActive(false);
				// Reuses a pooled break effect if one is queued, otherwise instantiates a new one.
				if (BubblePrefabManager._instance.EffBreakBubbleList.Count == 0)
				{
					EffBreakBubbleClone = Instantiate(BubblePrefabManager._instance.EffBreakBubblePrefabs) as GameObject;
					EffBreakBubbleClone.transform.position = transform.position;
				}
				else
				{
					EffBreakBubbleClone = BubblePrefabManager._instance.EffBreakBubbleList[0];
					EffBreakBubbleClone.SetActive(true);
					EffBreakBubbleClone.transform.position = transform.position;
					BubblePrefabManager._instance.EffBreakBubbleList.RemoveAt(0);
				}
				yield return new WaitForSeconds(0.5f);
				// Only the three tags below set isDragon; every other tag falls through to the
				// physics fall in the else branch.
				switch (ShowingPart.tag)
				{
					case "SGreen":
						isDragon = true;
						Animator breakAnimator = ShowingPart.transform.GetChild(1).GetComponent<Animator>();
						breakAnimator.enabled = true;
						breakAnimator.Play("FrogBreak");
						break;

					case "SPink":
						isDragon = true;
						breakAnimator = ShowingPart.transform.GetChild(1).GetComponent<Animator>();
						breakAnimator.enabled = true;
						breakAnimator.Play("ChickBreak");
						break;

					case "SBlue":
						isDragon = true;
						breakAnimator = ShowingPart.transform.GetChild(1).GetComponent<Animator>();
						breakAnimator.enabled = true;
						breakAnimator.Play("MouseBreak");
						break;

					case "Rainbow":
						break;

					case "Extend":
						break;

					case "Pencil":
						break;

					case "Bomb":
						break;

					default:
						break;
				}
				if (isDragon)
				{
					yield return new WaitForSeconds(0.833f);
					// moveTo and scaleTo both run for 1 s, so the 1.1 s wait lets them finish
					// before the target animation and counter update.
					moveTo(gameplayController.Notice.transform.position + new Vector3(0f, 0.1f, 0f), 1f);
					StartCoroutine(movingQueue.scaleTo(new Vector3(0.1f, 0.1f, 0f), 1f));
					yield return new WaitForSeconds(1.1f);
					Animator ani = gameplayController.DragonPosition.GetComponent<Animator>();
					ani.Play("DogHappy");
					gameplayController.txtTarget.text = GameManager.currentInstance.CurrentDragon + "/" + GameManager.currentInstance.DragonTarget;
					Destroy(ShowingPart);
				}
				else
				{
					yield return new WaitForSeconds(0.25f);
					// The added collider and dynamic Rigidbody2D make the bubble fall under
					// gravity, and clearing the parent detaches it from the board.
					CircleCollider2D cc2D = gameObject.AddComponent<CircleCollider2D>();
					cc2D.radius = 0.3f;
					cc2D.sharedMaterial = BouncyMat;
					Rigidbody2D rg2D = gameObject.AddComponent<Rigidbody2D>();
					rg2D.isKinematic = false;
					// Horizontal force is random in [-200, 200]; vertical is a fixed 100 upward.
					rg2D.AddForce(new Vector2(UnityEngine.Random.Range(-200.0f, 200.0f), 100.0f));
					transform.parent = null;
				}
			}
			else if (ID == 49 && ShowingPart != null)
			{
				Animator ani = ShowingPart.GetComponent<Animator>();
				ani.enabled = true;
				ani.Play("TransBubble");
				yield return new WaitForSeconds(0.5f);
				Destroy(ShowingPart);
			}
			else if (ID == 62 && ShowingPart != null)
			{
				Animator ani = ShowingPart.GetComponent<Animator>();
				ani.enabled = true;
				ani.Play("BombBubble");
				yield return new WaitForSeconds(0.3f);
				Destroy(ShowingPart);
			}
			else if (ID == 64 && ShowingPart != null)
			{
				Animator ani = ShowingPart.GetComponent<Animator>();
				ani.enabled = true;
				ani.Play("SkillGreenExplo");
				yield return new WaitForSeconds(0.5f);
				Destroy(ShowingPart);
			}
			else
			{
				// Raises the shared GameplayController.timeCount to the longest pending delay,
				// e.g. dieDelayCount 4 makes it at least 0.4.
				if (0.1f * this.dieDelayCount > GameplayController.timeCount)
				{
					GameplayController.timeCount = 0.1f * this.dieDelayCount;
				}
			}
			yield return new WaitForSeconds(0.1f * this.dieDelayCount);

			// Records where the bubble with delay count 2 dies.
			if (dieDelayCount == 2)
			{
				gameplayController.vecCount = transform.position;
			}

			// IDs 50 and 49 give no break sound and no score.
			if (ID != 50 && ID != 49)
			{
				AudioController.Play("break");
				GameObject scoreText;

				// Takes a pooled score text if available, otherwise instantiates one.
				if (BubblePrefabManager._instance.ScoreList.Count == 0)
				{
					scoreText = Instantiate(BubblePrefabManager._instance.ScoreText) as GameObject;
				}
				else
				{
					scoreText = BubblePrefabManager._instance.ScoreList[0];
					BubblePrefabManager._instance.ScoreList.RemoveAt(0);
				}
				scoreText.transform.position = transform.position - new Vector3(0, 0.1f, 0);
				// A count of 0 is raised to 1, so each scoring bubble gives at least 10 points; 5
				// gives 50.
				if (dieDelayCount == 0)
				{
					dieDelayCount++;
				}
				int score = this.dieDelayCount * 10;
				scoreText.transform.GetChild(0).GetComponent<TextMesh>().text = score.ToString();
				scoreText.SetActive(true);
				Animator scoreAnimator = scoreText.GetComponent<Animator>();
				scoreAnimator.enabled = true;
				scoreAnimator.Play("KillScore");
				GameManager.currentInstance.CurrentScore += score;
				GameManager.currentInstance.ScoreInOneShoot += score;
			}

			// Break visuals for the IDs not handled by the special branches above.
			if (ID != 50 && ID != 49 && ID != 62 && ID != 64)
			{
				if (ID == 53)
				{
					Animator ani = ShowingPart.GetComponent<Animator>();
					ani.enabled = true;
					ani.Play("BreakBubbleAni");
				}
				else if (ID == 52)
				{
					SoundController.sound.BlueStone();
					Animator ani = ShowingPart.GetComponent<Animator>();
					ani.enabled = true;
					ani.Play("IceBreak");
				}
				else
				{
					// Scaling to zero hides the bubble while the break effect plays in its place.
					transform.localScale = new Vector3(0, 0, 0);
					if (BubblePrefabManager._instance.EffBreakBubbleList.Count == 0)
					{
						EffBreakBubbleClone = Instantiate(BubblePrefabManager._instance.EffBreakBubblePrefabs) as GameObject;
						EffBreakBubbleClone.transform.position = transform.position;
					}
					else
					{
						EffBreakBubbleClone = BubblePrefabManager._instance.EffBreakBubbleList[0];
						EffBreakBubbleClone.SetActive(true);
						EffBreakBubbleClone.transform.position = transform.position;
						BubblePrefabManager._instance.EffBreakBubbleList.RemoveAt(0);
					}
				}
				yield return new WaitForSeconds(0.4f);

				// Bubbles flagged isIceBubble lose the whole part. Others lose every child except
				// one named "Render", collected first and then destroyed.
				if (isIceBubble)
				{
					Destroy(ShowingPart);
					isIceBubble = false;
				}
				else
				{
					List<GameObject> childs = new List<GameObject>();
					foreach (Transform child in ShowingPart.transform)
					{
						if (!child.gameObject.name.Equals("Render"))
						{
							childs.Add(child.gameObject);
						}
					}
					childs.ForEach(child => Destroy(child));
				}
			}
		}
	}

	/// <summary>
	/// Unlike Kill there is no isKilled guard and no score here. ID 50 also counts collected tags
	/// and asks the board to update.
	/// </summary>
	public IEnumerator Drop()
	{
		isMoving = false;
		markedToKill = true;
		bool isDragon = false;
		if (ID == 50)
		{
			AudioController.Play("gotgameitem");
			ShowingPart.transform.GetChild(0).transform.localScale = new Vector3(0, 0, 0);
			if (BubblePrefabManager._instance.EffBreakBubbleList.Count == 0)
			{
				EffBreakBubbleClone = Instantiate(BubblePrefabManager._instance.EffBreakBubblePrefabs) as GameObject;
				EffBreakBubbleClone.transform.position = transform.position;
			}
			else
			{
				EffBreakBubbleClone = BubblePrefabManager._instance.EffBreakBubbleList[0];
				EffBreakBubbleClone.SetActive(true);
				EffBreakBubbleClone.transform.position = transform.position;
				BubblePrefabManager._instance.EffBreakBubbleList.RemoveAt(0);
			}
			yield return new WaitForSeconds(0.5f);
			switch (ShowingPart.tag)
			{
				case "SGreen":
					isDragon = true;
					Animator breakAnimator = ShowingPart.transform.GetChild(1).GetComponent<Animator>();
					breakAnimator.enabled = true;
					breakAnimator.Play("FrogBreak");
					break;

				case "SPink":
					isDragon = true;
					breakAnimator = ShowingPart.transform.GetChild(1).GetComponent<Animator>();
					breakAnimator.enabled = true;
					breakAnimator.Play("ChickBreak");
					break;

				case "SBlue":
					isDragon = true;
					breakAnimator = ShowingPart.transform.GetChild(1).GetComponent<Animator>();
					breakAnimator.enabled = true;
					breakAnimator.Play("MouseBreak");
					break;

				case "Rainbow":
					GameManager.currentInstance.EatRainbow++;
					break;

				case "Extend":
					GameManager.currentInstance.EatExtend++;
					break;

				case "Pencil":
					GameManager.currentInstance.EatPencil++;
					break;

				case "Bomb":
					GameManager.currentInstance.EatBomb++;
					break;

				default:
					break;
			}
			// Set for every ID 50 drop, whichever tag matched.
			gameplayController._board.needUpdateBoard = true;
			if (isDragon)
			{
				yield return new WaitForSeconds(0.5f);
				moveTo(gameplayController.Notice.transform.position + new Vector3(0f, 0.1f, 0f), 1f);
				StartCoroutine(movingQueue.scaleTo(new Vector3(0.1f, 0.1f, 0f), 1f));
				yield return new WaitForSeconds(1.1f);
				Animator ani = gameplayController.DragonPosition.GetComponent<Animator>();
				ani.Play("DogHappy");
				gameplayController.txtTarget.text = GameManager.currentInstance.CurrentDragon + "/" + GameManager.currentInstance.DragonTarget;
				Destroy(ShowingPart);
			}
			else
			{
				yield return new WaitForSeconds(0.25f);
				CircleCollider2D cc2D = gameObject.AddComponent<CircleCollider2D>();
				cc2D.radius = 0.3f;
				cc2D.sharedMaterial = BouncyMat;
				Rigidbody2D rg2D = gameObject.AddComponent<Rigidbody2D>();
				rg2D.isKinematic = false;
				rg2D.AddForce(new Vector2(UnityEngine.Random.Range(-200.0f, 200.0f), 100.0f));
				transform.parent = null;
			}
		}
		else if (ID == 52)
		{
			Animator ani = ShowingPart.GetComponent<Animator>();
			ani.enabled = true;
			ani.Play("IceBreak");
			yield return new WaitForSeconds(0.8f);

			Destroy(ShowingPart);
		}
		else
		{
			CircleCollider2D cc2D = gameObject.AddComponent<CircleCollider2D>();
			cc2D.radius = 0.3f;
			cc2D.sharedMaterial = BouncyMat;
			Rigidbody2D rg2D = gameObject.AddComponent<Rigidbody2D>();
			rg2D.isKinematic = false;
			rg2D.AddForce(new Vector2(UnityEngine.Random.Range(-200.0f, 200.0f), 100.0f));
			transform.parent = null;
		}
		// The final 1 s wait gives callers that yield on Drop time for the fall to start.
		yield return new WaitForSeconds(1.0f);
	}

	/// <summary>
	/// Same physics hand-off as Drop's fall, but the caller supplies the force.
	/// </summary>
	public IEnumerator ShootUp(Vector2 force)
	{
		isMoving = false;
		CircleCollider2D cc2D = gameObject.AddComponent<CircleCollider2D>();
		cc2D.radius = 0.3f;
		cc2D.sharedMaterial = BouncyMat;
		Rigidbody2D rg2D = gameObject.AddComponent<Rigidbody2D>();
		rg2D.isKinematic = false;
		rg2D.AddForce(force);
		transform.parent = null;
		yield return new WaitForSeconds(1.0f);
	}

	/// <summary>
	/// dropCount counts falling bubbles that reach the dropkill trigger, and each one's score grows
	/// with it.
	/// </summary>
	public static int dropCount = 0;
	/// <summary>
	/// Reset to 0.4 on each dropkill hit.
	/// </summary>
	public static float delayDrop = 0;

	/// <summary>
	/// Only colliders tagged "dropkill" are handled; the bubble gets its own collider and
	/// Rigidbody2D from Drop, ShootUp or Kill.
	/// </summary>
	void OnTriggerEnter2D(Collider2D coll)
	{
		if (coll.gameObject.tag == "dropkill")
		{
			AudioController.Play("canlight");
			GameObject lightDropEffClone;
			if (BubblePrefabManager._instance.LightDropList.Count == 0)
			{
				lightDropEffClone = Instantiate(BubblePrefabManager._instance.LightDropPrefabs) as GameObject;
				// Sprite index is (ID + colorWarp) % 6, e.g. ID 4 with colorWarp 3 picks 1.
				lightDropEffClone.GetComponent<SpriteRenderer>().sprite = GameSceneController.instance.fallLight[(ID + BubblePrefabManager._instance.colorWarp) % 6];
				lightDropEffClone.transform.position = coll.transform.position + new Vector3(0f, 0.63f, -1.5f);
			}
			else
			{
				lightDropEffClone = BubblePrefabManager._instance.LightDropList[0];
				lightDropEffClone.SetActive(true);
				lightDropEffClone.GetComponent<SpriteRenderer>().sprite = GameSceneController.instance.fallLight[(ID + BubblePrefabManager._instance.colorWarp) % 6];
				lightDropEffClone.transform.position = coll.transform.position + new Vector3(0f, 0.63f, -1.5f);
				BubblePrefabManager._instance.LightDropList.RemoveAt(0);
			}

			GameObject dropScoreText;
			gameplayController.runFillAmount();
			// Unity destroys the object at the end of the frame, so the rest of this handler can
			// still read transform and fields.
			Destroy(gameObject);
			if (BubblePrefabManager._instance.ScoreListDrop.Count == 0)
			{
				dropScoreText = Instantiate(BubblePrefabManager._instance.ScoreText) as GameObject;
			}
			else
			{
				dropScoreText = BubblePrefabManager._instance.ScoreListDrop[0];
				BubblePrefabManager._instance.ScoreListDrop.RemoveAt(0);
			}
			delayDrop = 0.4f;
			dropCount++;
			int score;
			// Once a story game has ended, dropCount is capped at 6 and each drop scores
			// 100·dropCount + 400, from 500 up to 1000. Otherwise dropCount is capped at 10 and each
			// drop scores 100·dropCount. For example, the third drop scores 700 in the first case and
			// 300 in the second.
			if (GlobalData.gameMode == GlobalData.GameMode.STORY_MODE && gameplayController.GameEnded)
			{
				if (dropCount > 6)
				{
					dropCount = 6;
				}
				score = dropCount * 100 + 400;
			}
			else
			{
				if (dropCount > 10)
				{
					dropCount = 10;
				}
				score = dropCount * 100;
			}
			dropScoreText.transform.GetChild(0).GetComponent<TextMesh>().text = "" + score;
			GameManager.currentInstance.CurrentScore += score;
			dropScoreText.transform.position = transform.position + new Vector3(0f, 0.25f, 0f);
			dropScoreText.SetActive(true);
			Animator scoreAnimator = dropScoreText.GetComponent<Animator>();
			scoreAnimator.enabled = true;
			scoreAnimator.Play("DropScore");
			dropScoreText.GetComponent<Animator>().Play("DropScore");
			// Removes the bubble from the shoot-up list if it was there.
			if (gameplayController.listShootUp.Contains(this))
			{
				gameplayController.listShootUp.Remove(this);
			}
		}
	}

	#region MovingQueue Interface

	/// <summary>
	/// StopAllCoroutines cancels every coroutine running on this bubble, including pending Defrost
	/// or SetColorAfterDelay calls, before the tween starts.
	/// </summary>
	public void moveTo(Vector3 destination, float duration, Vector3 manipulate = default(Vector3))
	{
		StopAllCoroutines();
		StartCoroutine(tweenTo(destination, duration, manipulate));
	}

	/// <summary>
	/// Holds isMoving true until MovingQueue's tween completes.
	/// </summary>
	private IEnumerator tweenTo(Vector3 destination, float duration, Vector3 manipulate = default(Vector3))
	{
		isMoving = true;
		yield return StartCoroutine(movingQueue.tweenTo(destination, duration, manipulate));
		isMoving = false;
	}

	#endregion
}
