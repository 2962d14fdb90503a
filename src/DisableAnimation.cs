/*
 * Holds callback methods for a bubble-game object that switch off its animation, deactivate or
 * delay-destroy it, return score and effect objects to BubblePrefabManager lists, send two child
 * stars to random spots and choose the dog animation; none is called in this file, and Start
 * caches the components DisableAnimator reads.
 */
using UnityEngine;

public class DisableAnimation : MonoBehaviour {
	
	Animator animator;
	Animation animation;
	MovingQueue movingQueue;
	
	private float PosX1;
	private float PosY1;
	private float PosX2;
	private float PosY2;

	// Use this for initialization
	void Start () {
		animator = GetComponent<Animator>();
		animation = gameObject.animation;
		movingQueue = GetComponent<MovingQueue>();	
	}
	
	/// <summary>
	/// Each component is checked on its own, since the object may carry an Animator, a legacy
	/// Animation, both or neither.
	/// </summary>
	void DisableAnimator(){
		if (animator != null) {
			animator.enabled = false;
		}
		
		if (animation != null) {
			animation.enabled = false;
		}
	}

	void DestroyBubble(){
		Destroy (gameObject, 0.1f);
	}

	void ActiveObject(){
		gameObject.SetActive(false);
	}

	void ActiveObject1(){
		transform.parent.gameObject.SetActive(false);
	}

	void ActiveObject2(){
		GameSceneController.instance.FlashLight[8].SetActive(true);
		gameObject.SetActive(false);
	}

	/// <summary>
	/// The object is added to ScoreList before being deactivated, so the list holds it while it is
	/// inactive.
	/// </summary>
	void DisableScoreText(){
		BubblePrefabManager._instance.ScoreList.Add(gameObject);
		gameObject.SetActive(false);
	}

	void DisableScoreTextDrop(){
		BubblePrefabManager._instance.ScoreListDrop.Add(gameObject);
		gameObject.SetActive(false);
	}

	void DisableEffBreakBubble(){
		BubblePrefabManager._instance.EffBreakBubbleList.Add(gameObject);
		gameObject.SetActive(false);
	}

	void MoveStarRand(){
		// The upper bound is exclusive, so i runs 0 to 5 and every case sets the positions; for
		// example i = 2 moves child 1 toward (1.5, -1, 0) with duration argument 1.25.
		int i = Random.Range(0, 6);
		switch (i) {
		case 0:
			PosX1 = 2.5f;
			PosY1 = 2.5f;
			PosX2 = -1.5f;
			break;
		case 1:
			PosX1 = -1.6f;
			PosY1 = 1.7f;
			PosX2 = 1.54f;
			break;
		case 2:
			PosX1 = 1.5f;
			PosY1 = -1f;
			PosX2 = -1f;
				break;
		case 3:
			PosX1 = -1.5f;
			PosY1 = -1f;
			PosX2 = 1.5f;
			break;
		case 4:
			PosX1 = -1f;
			PosY1 = -1.8f;
			PosX2 = -2f;
			break;
		case 5:
			PosX1 = -1.48f;
			PosY1 = 3.48f;
			PosX2 = -1.51f;
			break;
		}
		transform.GetChild(1).gameObject.GetComponent<MovingQueue>().moveToLocal(new Vector3(PosX1, PosY1,0),1.25f,default(Vector3),null);
		transform.GetChild(2).gameObject.GetComponent<MovingQueue>().moveToLocal(new Vector3(PosX2, PosY2,0),1.25f,default(Vector3),null);
	}

	/// <summary>
	/// When the current dragon is the target and the game has ended, the animation is left as it
	/// is; otherwise isDogSad picks DogSad or DogNormal on the Animator of DragonPosition.
	/// </summary>
	void AnimationDog(){
		if(GameManager.currentInstance.CurrentDragon == GameManager.currentInstance.DragonTarget && GameplayController.Instance.GameEnded){
			return;
		}else if(GameplayController.Instance.isDogSad){
			Animator ani = GameplayController.Instance.DragonPosition.GetComponent<Animator>();
			ani.Play("DogSad");
		}else{
			Animator ani = GameplayController.Instance.DragonPosition.GetComponent<Animator>();
			ani.Play("DogNormal");
		}


	}
}
