/*
 * Runs the playfield of a bubble shooter on a hex-offset grid. Loading spreads bubble creation
 * over frames from level map data, ten per frame. During play, Update does four things each frame:
 * it resolves matches and detached bubbles, refreshes the lowest and highest bubble positions,
 * scrolls the board, and docks flying bubbles that reach the grid. Docking snaps a bubble to a
 * free cell, links it to its six neighbours and records it in _lastFlyingBubble. The next
 * UpdateProcessList pass reads that field to decide what to destroy or drop. State passes between
 * frames through the needUpdate flags.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;

public class BubbleBoard : MonoBehaviour {
	/// <summary>
	/// Set when removals may have left bubbles hanging; UpdateProcessList then runs its
	/// ceiling-connectivity pass and clears it.
	/// </summary>
	public bool needUpdateDrop = false;
	/// <summary>
	/// World y of the lowest bubble, refreshed by UpdateBoardedBubble; collision and flying checks
	/// skip anything well below it.
	/// </summary>
	public float lowestBubblePos = 0;
	/// <summary>
	/// Grid row of the lowest bubble; rows are stored as zero or negative numbers, so
	/// -lowestBubbleY is how many rows down it sits.
	/// </summary>
	public float lowestBubbleY = 0;
	public float highestBubblePos = 0;

	public GameObject BubblePrefabs;
	
	public GameplayController _gameplayController;
	
	public List<Bubble> _bubbleList;	// all displayed bubble
	public List<Bubble> _nextProcessList;	// checking safe bubble to delete
	public List<Bubble> _connectedList;	// connect list

	Bubble _lastFlyingBubble;



	/// <summary>
	/// Number of map entries turned into bubbles per frame while loading.
	/// </summary>
	int bubbleCreatePerFrame = 10;
	public bool isDidFinishLoading;
	/// <summary>
	/// Index of the next mapData entry to create; InitBubbleBoard resets it to 0.
	/// </summary>
	int currentLoadState = 0;

	public float movingDelay = 0;
	public bool needUpdateBoard = true;
	public bool needUpdateMoving = true;

	/// <summary>
	/// Added to the bubble radius to get the vertical step between rows, so rows sit closer than
	/// one radius apart.
	/// </summary>
	public float reduceY = -0.075f;
	public float movingspeed = 0.05f;

	//	grid style MapData
	public MapData MapData;
	/// <summary>
	/// Each entry is {column, row, colour ID} as used by UpdateLoading.
	/// </summary>
	List<int[]> mapData;
	/// <summary>
	/// Passed to CreateBubbleAt during loading; in bonus mode it rises after the first ID 50
	/// bubble, so later bubbles are created with a different argument.
	/// </summary>
	int arg;
	/// <summary>
	/// While positive, UpdateMoving spends it down by frame time and does not scroll, keeping the
	/// board still after a match or bomb.
	/// </summary>
	public float delayMoving;
	public float pullDownTime = 0f;
	public float moveBackTime = 0f;
	public bool onWarning = false;
	/// <summary>
	/// Seconds left below the alert line before the story mode loses; reset to DANGER_TIME whenever
	/// the board leaves the line.
	/// </summary>
	public float dangerTimer = DANGER_TIME;
	const float BottomLimit = -1f;
	const float DANGER_TIME = 1f;
	const float PULL_DOWN_TIME = 0.15f;

	public List<Bubble> getBubbleList(){
		return _bubbleList;
	}
	
	/// <summary>
	/// Matches are resolved first, then positions are refreshed, because both the scroll target and
	/// the flying checks read lowestBubblePos.
	/// </summary>
	void Update()
	{
		// update board when game start
		if(_gameplayController.GameStarted && !_gameplayController.GameEnded)
		{
			if(needUpdateBoard)
			{
				// Clearing the flag before processing lets UpdateProcessList or AddFlyingBubble
				// set it again to request another pass next frame.
				needUpdateBoard = false;
				needUpdateMoving = true;
				UpdateProcessList();
				UpdateWinLose();
			}
			
			if(needUpdateMoving || _gameplayController._flyingBubble.Count > 0)
			{
				UpdateBoardedBubble();
			}
			
			// update moving, will be higher
			
			if(needUpdateMoving)
			{
				// Scrolling waits until loading is done, so the lowest-row values cover the whole
				// level.
				if(isDidFinishLoading && !_gameplayController.GamePaused){
					if (GlobalData.gameMode == GlobalData.GameMode.MOVE_MODE || GlobalData.gameMode == GlobalData.GameMode.BONUS_MODE) 
						UpdateMoving();
					else
						UpdateMovingStory();
					_gameplayController.needUpdateArrowPosition = true;
				}
			}
			// update bubble flying
			if(_gameplayController._flyingBubble.Count > 0)
			{
				UpdateFlyingBubble();
			}
		}
		// Loading runs on every frame until it finishes, whether or not the game has started.
		if(!isDidFinishLoading){
			UpdateLoading();
		}
	}

	/// <summary>
	/// The win check comes first: collecting as many dragon bubbles as DragonTarget wins, even when
	/// ChanceToWin would report false.
	/// </summary>
	public void UpdateWinLose()
	{
		if(GameManager.currentInstance.CurrentDragon == GameManager.currentInstance.DragonTarget)
		{
			_gameplayController.Win();
		}
		else if(!_gameplayController.ChanceToWin())
		{
			_gameplayController.Lose();
		}

	}

	/// <summary>
	/// Sends every bubble not already marked to be killed into the controller's drop list and
	/// unlinks it, emptying the board apart from bubbles on their way out.
	/// </summary>
	public void DropAllBubble()
	{
		// The removals are collected first and applied afterwards, because removing from
		// _bubbleList while enumerating it would throw.
		List<Bubble> needDropList = new List<Bubble>();
		
		// gen up down list
		foreach(Bubble bubble in _bubbleList)
		{
			if(!bubble.markedToKill){
				needDropList.Add(bubble);
			}
		}
		
		if(needDropList.Count > 0)
		{
			foreach(Bubble bubble in needDropList)
			{
				_bubbleList.Remove(bubble);
				bubble.DisconnectBubbleEach ( false );
				_gameplayController.AddBubbleToDropList(bubble);
			}
		}
		
	}

	void Start() {
		needUpdateBoard = true;
		needUpdateMoving = true;
		
		_gameplayController = FindObjectOfType<GameplayController>();
	
	}
	
	
	/// <summary>
	/// Bonus levels read their map from levelData at the current level plus 100. Each call creates
	/// up to bubbleCreatePerFrame bubbles, starting at currentLoadState.
	/// </summary>
	void UpdateLoading()
	{
		if (GlobalData.gameMode == GlobalData.GameMode.BONUS_MODE) {
			mapData = global::MapData.levelData[GlobalData.currentLevel + 100];
		}else
			mapData = global::MapData.levelData[GlobalData.currentLevel];
		int currentCounter = currentLoadState;
		
		for (int i = 0; i < bubbleCreatePerFrame; i++) {
			int color = mapData [currentCounter + i] [2];
			Bubble bubble = CreateBubbleAt (mapData [currentCounter + i] [0], mapData [currentCounter + i] [1],
			                color,
			                false,
			                arg);
			// Every bubble of one batch gets the batch's starting index, because currentLoadState
			// is updated only after this line.
			bubble.counterID = currentLoadState;
			// ID 50 bubbles are the targets counted by UpdateWinLose; in bonus mode only the first
			// one raises DragonTarget, while other modes count each one.
			if (GlobalData.gameMode == GlobalData.GameMode.BONUS_MODE && color == 50 && GameManager.currentInstance.DragonTarget < 1) {
				GameManager.currentInstance.DragonTarget = GameManager.currentInstance.DragonTarget + 1;
				arg++;
			} else 
			if (GlobalData.gameMode != GlobalData.GameMode.BONUS_MODE && color == 50) {
				GameManager.currentInstance.DragonTarget = GameManager.currentInstance.DragonTarget + 1;
			}
			currentLoadState = currentCounter + i + 1;
			// Loading ends when the last entry is consumed. For example, with 25 entries, batches
			// create 0–9, 10–19 and 20–24, and the third batch stops at index 24.
			if (currentLoadState > mapData.Count - 1) {
				isDidFinishLoading = true;
				break;
			}
		}
	}
	/// <summary>
	/// Each frame this docks at most one flying bubble, then returns, because AddFlyingBubble
	/// removes it from the list being enumerated.
	/// </summary>
	void UpdateFlyingBubble()
	{
		foreach(Bubble bubble in _gameplayController._flyingBubble)
		{
			if(bubble == null)
			{
				return;
			}
			// Bubbles still more than a radius below the lowest grid bubble cannot touch anything
			// yet, so they are not tested.
			if(bubble.transform.position.y < (lowestBubblePos - Bubble.BUBBLE_RADIUS)){
				continue;
			}
			// Passing above the board origin, which is row 0, docks the bubble against the top.
			if(bubble.transform.position.y > gameObject.transform.position.y)
			{
				AddFlyingBubble (bubble);
				return;
			}
			// when collide with any bubble
			if(MeetAnyBubble(bubble.transform.position,true, bubble))
			{
				AddFlyingBubble (bubble);
				return;
			}
		}
	}


	
	/// <summary>
	/// Docks a flying bubble into the grid. It snaps the bubble to the nearest free cell, links it
	/// to its neighbours, reacts to special neighbours, and sets needUpdateBoard so the next Update
	/// resolves matches.
	/// </summary>
	public void AddFlyingBubble(Bubble root)
	{
		_gameplayController._flyingBubble.Remove(root);

		root.isMoving = false;
		root.gameObject.tag = "bubble";
		// Reparenting keeps the world position, so the localPosition read below is in the grid
		// container's space.
		root.transform.SetParent (transform.GetChild(0).transform, true);
		
		// A tenth of the flight velocity is the step used to back the bubble out of an occupied
		// cell.
		Vector3 velocity = (Vector3) root.velocity / 10;

		// Rows are found by dividing local y by the row step and rounding half to even. A y of
		// -2.4 steps gives row -2, -2.5 gives -2, and -3.5 gives -4. Columns subtract the
		// half-radius offset on shifted rows before dividing by the radius.
		int gridy = (int)Math.Round(root.transform.localPosition.y / (Bubble.BUBBLE_RADIUS + reduceY), MidpointRounding.ToEven);
		int gridx = (int)Math.Round((root.transform.localPosition.x - (CheckLeftDisplacement(gridy) ? 0 : Bubble.BUBBLE_RADIUS/2)) / Bubble.BUBBLE_RADIUS, MidpointRounding.ToEven);
		// Cells held by ID 49 or 50 bubbles count as free here. While the cell is taken, the
		// bubble moves back along its path, mirroring x off either wall, and the cell is
		// recomputed.
		while(GetBubbleAtGrid (gridx, gridy, true) != null)
		{
			root.transform.position -= velocity;
			if(root.transform.position.x <= GameplayController.leftWall + Bubble.BUBBLE_RADIUS/2)
			{
				velocity.x *= -1;
				root.transform.position = new Vector3(GameplayController.leftWall + Bubble.BUBBLE_RADIUS/2,
				                                      root.transform.position.y,
				                                      root.transform.position.z);
			}
			else if(root.transform.position.x >= GameplayController.rightWall - Bubble.BUBBLE_RADIUS/2)
			{
				velocity.x *= -1;
				root.transform.position = new Vector3(GameplayController.rightWall - Bubble.BUBBLE_RADIUS/2,
				                                      root.transform.position.y,
				                                      root.transform.position.z);
			}
			gridy = (int)Math.Round(root.transform.localPosition.y / (Bubble.BUBBLE_RADIUS + reduceY), MidpointRounding.ToEven);
			gridx = (int)Math.Round((root.transform.localPosition.x - (CheckLeftDisplacement(gridy) ? 0 : Bubble.BUBBLE_RADIUS/2)) / Bubble.BUBBLE_RADIUS, MidpointRounding.ToEven);
		}
		float posX = 0;
		float posY = 0;
		
		// Rebuilds the exact cell centre with the same formula CreateBubbleAt uses, so docked and
		// loaded bubbles line up.
		posX = (gridx * Bubble.BUBBLE_RADIUS);
		if( ! CheckLeftDisplacement(gridy) )
                posX += Bubble.BUBBLE_RADIUS / 2;
		posY = gridy * (Bubble.BUBBLE_RADIUS + reduceY);
		
		Vector3 newPos = new Vector3 (posX,
		                              posY,
		                              -0.5f);
		
		root.transform.localPosition = newPos;
		
		root._positionX = gridx;
		root._positionY = gridy;
		
		SetBubbleLink (root);

		// With transparentCheck set, this collects and removes any ID 49 or 50 bubbles overlapping
		// the docked spot; its return value is not used.
		MeetAnyBubble(root.transform.position, true);
	    
		// if a flying bubble is changed to remote
	    if(root.ID == 64 || root.ID == 62 || root.ID == 60 ){
            if(root.linkedBubble.Count == 0){
				_gameplayController.AddBubbleToKillList (root);
				needUpdateBoard = true;
				return;
			}
	    }
        // Inserted at the front, so GetBubbleAtGrid and collision scans see the newest bubble
        // first.
        _bubbleList.Insert(0, root);

        // Fire and ice bombs (62, 64) skip the touch animation and docking sound.
        if(root.ID != 62 && root.ID != 64){
	        Animator ani = root.ShowingPart.GetComponent<Animator>();
            ani.enabled = true;
            ani.Play("TouchBubble");
            SoundController.sound.DockOver();
	        root.ShowingPart.transform.GetChild(4).gameObject.SetActive(true);
		}
	    
	    // find all the connecting bubble
		List<Bubble> connectedBubble = new List<Bubble> ();
		// With times 1 and condition 1, only direct neighbours of any colour are gathered; each
		// gets root as its rootDelay.
		GetConnectedBubble (root, connectedBubble, 1, 1);
	    bool isAllStick = true;
	    foreach( Bubble bubble in connectedBubble ) {
			if( bubble == null )
				continue;
			// An egg (53) neighbour hatches into the shot's colour. A magic (54–59) neighbour
			// recolours its row. In either case the shot is not kept for match processing.
			if(bubble.ID == 53 && root.ID != 62 && root.ID != 64)
			{
				AudioController.Play("egg");
                StartCoroutine(ActiveBreakBubble(bubble, root.ID ));
	            isAllStick = false;
			}
			else if(bubble.ID >= 54 && bubble.ID <= 59 && root.ID != 62 && root.ID != 64)
		    {
                StartCoroutine(ActiveMagicBubble( bubble ));
	            isAllStick = false;
			}
			// if a flying bubble is merged to reamote, all linked bubbles will be damaged.
			else if(bubble.ID == 60){
                // Touching a blackhole (60) turns the docked bubble into a blackhole, so
                // UpdateProcessList handles it on the blackhole path.
                root.SetBubbleColor(bubble.ID, false, 0);

			}
			else
			{
				if(bubble.ID < 49)
				{
					Animator ani = bubble.ShowingPart.GetComponent<Animator>();
					ani.enabled = true;
					ani.Play("TouchBubble");
					SoundController.sound.DockOver();
				}
			}
	        // Once isAllStick turns false it stays false, so any egg or magic neighbour leaves
	        // _lastFlyingBubble null. With no neighbours the loop does not run, and the field
	        // keeps its earlier value.
	        if(isAllStick)
	            _lastFlyingBubble = root;
	        else
	            _lastFlyingBubble = null;
		}
	    connectedBubble.Clear ();
		needUpdateBoard = true;
	}
	
	/// <summary>
	/// Plays the break animation and, after 0.4 s, gives the egg the shooter's colour. It then
	/// fills each empty neighbour cell in columns 0–9 with a new bubble of that colour. A neighbour
	/// in the row above is created only if that row is not above row 0.
	/// </summary>
	public IEnumerator ActiveBreakBubble( Bubble bubble, int color )
	{
		Animator ani = bubble.transform.GetChild (0).GetComponent<Animator> ();
		ani.enabled = true;
		ani.Play ("BreakBubbleAni");
		
		yield return new WaitForSeconds(0.4f);
		bubble.SetBubbleColor (color, true, 0);
		
		int x = bubble._positionX;
		int y = bubble._positionY;
		
		Bubble neighbor;
		int rx = x-1;
		int ry = y;
		neighbor = GetBubbleAtGrid (rx, ry);
		if (neighbor == null && rx >= 0) {
			// CreateBubbleAt takes a map-style positive row and stores its negation, so the stored
			// row ry is passed as -ry.
			CreateBubbleAt (rx, -ry, color, true);
		}
		
		rx = x+1;
		ry = y;
		neighbor = GetBubbleAtGrid (rx, ry);
		if (neighbor == null && rx < 10) {
			CreateBubbleAt (rx, -ry, color, true);
		}
		
		rx = x - (1 - (CheckLeftDisplacement (y) ? 0 : 1));
		ry = y+1;
		neighbor = GetBubbleAtGrid (rx, ry);
		if (neighbor == null && rx >= 0 && -ry >= 0) {
			CreateBubbleAt (rx, -ry, color, true);
		}
		
		rx = x + (CheckLeftDisplacement (y) ? 0 : 1);
		ry = y+1;
		neighbor = GetBubbleAtGrid (rx, ry);
		if (neighbor == null && rx < 10 && -ry >= 0) {
			CreateBubbleAt (rx, -ry, color, true);
		}
		
		rx = x - (1 - (CheckLeftDisplacement (y) ? 0 : 1));
		ry = y-1;
		neighbor = GetBubbleAtGrid (rx, ry);
		if (neighbor == null && rx >= 0) {
			CreateBubbleAt (rx, -ry, color, true);
		}
		
		rx = x + (CheckLeftDisplacement (y) ? 0 : 1);
		ry = y-1;
		neighbor = GetBubbleAtGrid (rx, ry);
		if (neighbor == null && rx < 10) {
			CreateBubbleAt (rx, -ry, color, true);
		}

		yield return new WaitForSeconds(0f);
	}

	/// <summary>
	/// Maps ID 54 to colour 6 and 55–59 to colours 1–5. After 0.4 s it recolours every non-target
	/// bubble in the same row, starting the recolour 0.1 s later per column of distance. A bubble
	/// three columns away changes after 0.3 s.
	/// </summary>
	public IEnumerator ActiveMagicBubble( Bubble bubble )
	{

		int color = bubble.ID-54;
		if ( color == 0 )
			color = 6;
		bubble.transform.GetChild(0).transform.GetChild(0).gameObject.SetActive(true);
		bubble.transform.GetChild(0).transform.GetChild(1).gameObject.SetActive(true);
		yield return new WaitForSeconds( 0.4f );
		AudioController.Play("magic");
		foreach(Bubble connect in _bubbleList) {
			if(connect._positionY == bubble._positionY && connect.ID != 50) {
				StartCoroutine(connect.SetColorAfterDelay(color, Mathf.Abs(connect._positionX-bubble._positionX) * 0.1f));
			}
		}
	}
	
	/// <summary>
	/// Depth-first walk over linkedBubble that adds to container each bubble not yet in it.
	/// Condition 0 follows only links with the same ID; condition 1 follows every link. times
	/// limits the depth: 1 gives direct neighbours, 2 gives two hops, and the default -1 never
	/// reaches 0, so the whole component is walked.
	/// </summary>
	void GetConnectedBubble(Bubble bubble, List<Bubble> container, int times = -1, int condition = 0, int counter = 0)
	{
		if( times == 0 )
		    return;
		foreach (Bubble link in bubble.linkedBubble) {
			if(link == null)
			{
				return;
			}
			//condition 0, get connected bubble of the same color
			if( condition == 0 ){
				if (bubble.ID == link.ID && ! container.Contains(link)) {
					if( bubble.rootDelay != null ){
						// dieDelayCount is the grid Manhattan distance from the root of the walk.
						// A root at (3,-2) and a link at (5,-4) give 4.
						link.dieDelayCount = Mathf.Abs(bubble.rootDelay._positionX - link._positionX) + Mathf.Abs(bubble.rootDelay._positionY - link._positionY);
						link.rootDelay = bubble.rootDelay;
					}
					else{
						link.dieDelayCount = 0;
						link.rootDelay = link;
					}
					container.Add (link);
					GetConnectedBubble (link, container, times - 1, condition, counter + 1);
				}
			}
			// condition 1, get all bubles connected to ceiling
			else if( condition == 1 && !container.Contains(link) ) {
				if( bubble.rootDelay != null ){
					link.dieDelayCount = Mathf.Abs(bubble.rootDelay._positionX - link._positionX) + Mathf.Abs(bubble.rootDelay._positionY - link._positionY);
					link.rootDelay = bubble.rootDelay;
				}
				else{
					link.dieDelayCount = 0;
					link.rootDelay = link;
				}
				container.Add (link);
				GetConnectedBubble (link, container, times - 1, condition, counter + 1);
			}
		}
	}
	
	// used to delete group of 3 or more, and disconnected linked bubble
	void UpdateProcessList()
	{
		if(_lastFlyingBubble != null)
		{
            // Plain colours 1–6: the shot and its same-coloured group are queued only if the group
            // holds at least three bubbles. The board then pauses scrolling for 2.5 s.
            if (_lastFlyingBubble.ID >= 1 && _lastFlyingBubble.ID <= 6) {
                _connectedList.Clear();
                _lastFlyingBubble.dieDelayCount = 0;
                _lastFlyingBubble.rootDelay = _lastFlyingBubble;
                _connectedList.Add(_lastFlyingBubble);
                GetConnectedBubble(_lastFlyingBubble, _connectedList);
                if (_connectedList.Count >= 3) {
                    foreach (Bubble bubble in _connectedList) {
                        if (!_nextProcessList.Contains(bubble))
                            _nextProcessList.Add(bubble);
                    }
                    delayMoving = GameplayController.timeCount + 2.5f;
                }
                _connectedList.Clear();
                _lastFlyingBubble = null;
			}
            else if (_lastFlyingBubble.ID == 62)      // fire bomb
            {
				AudioController.Play("firebomb");
                _connectedList.Clear();
                _lastFlyingBubble.dieDelayCount = 0;
                _lastFlyingBubble.rootDelay = _lastFlyingBubble;
                
				_connectedList.Add(_lastFlyingBubble);
                // The fire bomb reaches two link hops and sends hit bubbles to the kill list.
                // Ice-type (52) bubbles are only flagged, while tagged collectibles raise the
                // matching GameManager counters.
                GetConnectedBubble(_lastFlyingBubble,_connectedList, 2, 1);
                foreach (Bubble bubble in _connectedList) {
                    if (bubble.ID == 64) continue;
                    if (bubble.ID == 52) {
                        bubble.isIceBubble = true;
                    }
                    else if((bubble.transform.GetChild(0)).tag == "SGreen" || (bubble.transform.GetChild(0)).tag == "SBlue" || (bubble.transform.GetChild(0)).tag == "SPink"){
                        GameManager.currentInstance.CurrentDragon++;
                        UnityEngine.Debug.Log("Bomb");
                    } else if ((bubble.transform.GetChild(0)).tag == "Rainbow") {
                        GameManager.currentInstance.EatRainbow += 1;
                    } else if ((bubble.transform.GetChild(0)).tag == "Extend") {
                        GameManager.currentInstance.EatExtend += 1;
                    } else if ((bubble.transform.GetChild(0)).tag == "Pencil") {
                        GameManager.currentInstance.EatPencil += 1;
                    } else if ((bubble.transform.GetChild(0)).tag == "Bomb") {
                        GameManager.currentInstance.EatBomb += 1;
					}
                    _bubbleList.Remove(bubble);
                    bubble.DisconnectBubbleEach(false);
                    _gameplayController.AddBubbleToKillList(bubble);
                }
                delayMoving = GameplayController.timeCount + 2.5f;
                _nextProcessList.Add(_lastFlyingBubble);
                _connectedList.Clear();
				_lastFlyingBubble = null;
                needUpdateBoard = true;
				needUpdateDrop = true;
            }    // end fire bomb and begin ice bomb
            else if (_lastFlyingBubble.ID == 64)      // ice bomb
            {
				AudioController.Play("lightbomb");
                _connectedList.Clear();
                _lastFlyingBubble.dieDelayCount = 0;
                _lastFlyingBubble.rootDelay = _lastFlyingBubble;
                _connectedList.Add(_lastFlyingBubble);
                // The ice bomb reaches three link hops. Targets (ID 50) are killed, while other
                // hit bubbles drop. The bomb itself is unlinked and killed right away instead of
                // being queued.
                GetConnectedBubble(_lastFlyingBubble, _connectedList, 3, 1);
                foreach (Bubble bubble in _connectedList)
                {
                    if (bubble.ID == 64) continue;
                    if (bubble.ID == 52) {
                        bubble.isIceBubble = true;
                    }
                    else if((bubble.transform.GetChild(0)).tag == "SGreen" || (bubble.transform.GetChild(0)).tag == "SBlue" || (bubble.transform.GetChild(0)).tag == "SPink"){
                        GameManager.currentInstance.CurrentDragon++;
                        UnityEngine.Debug.Log("Skill");
                    } else if ((bubble.transform.GetChild(0)).tag == "Rainbow") {
                        GameManager.currentInstance.EatRainbow += 1;
                    } else if ((bubble.transform.GetChild(0)).tag == "Extend") {
                        GameManager.currentInstance.EatExtend += 1;
                    } else if ((bubble.transform.GetChild(0)).tag == "Pencil") {
                        GameManager.currentInstance.EatPencil += 1;
                    } else if ((bubble.transform.GetChild(0)).tag == "Bomb") {
                        GameManager.currentInstance.EatBomb += 1;
                    }
                    _bubbleList.Remove(bubble);
                    bubble.DisconnectBubbleEach(false);
                    if( bubble.ID == 50 )
                        _gameplayController.AddBubbleToKillList (bubble);
                    else
                        _gameplayController.AddBubbleToDropList(bubble);
                }
                _bubbleList.Remove(_lastFlyingBubble);
                _lastFlyingBubble.DisconnectBubble(false);
                _gameplayController.AddBubbleToKillList(_lastFlyingBubble);
                _connectedList.Clear();
                needUpdateDrop = true;
                needUpdateBoard = true;
                _lastFlyingBubble = null;
            }    // end ice bomb and begin blackhole
            else if(_lastFlyingBubble.ID == 60) {
                // For each neighbour not already queued, that neighbour's same-coloured group is
                // queued if it has at least two members. Bubbles with IDs 51 and 52 are left out.
                foreach (Bubble bubble in _lastFlyingBubble.linkedBubble) {
                    if (_nextProcessList.Contains(bubble)) { }
                    else {

                        _connectedList.Clear();
                        bubble.dieDelayCount = 0;
                        GetConnectedBubble(bubble, _connectedList, -1);
                        if (_connectedList.Count >= 2) {
                            foreach (Bubble connect in _connectedList) {
                                if (connect.ID == 52 || connect.ID == 51)
                                    continue;
                                if (!_nextProcessList.Contains(connect))
                                    _nextProcessList.Add(connect);
                            }
                            delayMoving = GameplayController.timeCount + 2.5f;
                        }
                    }
                }
                _lastFlyingBubble.dieDelayCount = 0;
                _lastFlyingBubble.rootDelay = _lastFlyingBubble;
                _nextProcessList.Add(_lastFlyingBubble);
                _lastFlyingBubble = null;

                needUpdateBoard = true;
            }// end blackhole
		}
		
		// Copying and clearing the queue first lets the loop remove bubbles from the board without
		// changing the list it enumerates.
		List<Bubble> destroyList = new List<Bubble> ();
		foreach(Bubble bubble in _nextProcessList)
		{
			destroyList.Add (bubble);
		}
		_nextProcessList.Clear();
		foreach(Bubble bubble in destroyList)
		{
			if(bubble == null)
			{
				continue;
			}
			_nextProcessList.Remove(bubble);
			bubble.DisconnectBubble(true);
			_bubbleList.Remove(bubble);

			_gameplayController.AddBubbleToKillList(bubble);
		}
		if(destroyList.Count > 0)
		{
			needUpdateDrop = true;
			needUpdateBoard = true;
		}
		destroyList.Clear ();
		
		// Keeps every bubble in row 0 and everything linked to them; all other bubbles are
		// unlinked and dropped. Dropped targets with an S tag count toward CurrentDragon.
		if(needUpdateDrop)
		{
			needUpdateDrop = false;
			List<Bubble> firstColBubble = new List<Bubble>();
			foreach(Bubble bubble in _bubbleList)
			{
				if(bubble._positionY == 0 && bubble != null)
				{
					firstColBubble.Add (bubble);
				}
			}
			
			List<Bubble> stickedList = new List<Bubble>();
			foreach(Bubble bubble in firstColBubble)
			{
				stickedList.Add (bubble);
				GetConnectedBubble(bubble, stickedList, -1, 1);
			}
			
			// gen up down list
			List<Bubble> needDropList = new List<Bubble>();
			foreach(Bubble bubble in _bubbleList)
			{
				if(!stickedList.Contains(bubble))
				{
					needDropList.Add (bubble);
				}
			}
			
			if(needDropList.Count > 0)
			{
				foreach(Bubble bubble in needDropList)
				{
					_bubbleList.Remove(bubble);
					bubble.DisconnectBubble(false);
				if( bubble.ID == 50 ){
						if((bubble.transform.GetChild(0)).tag == "SGreen" || (bubble.transform.GetChild(0)).tag == "SPink" || (bubble.transform.GetChild(0)).tag == "SBlue")
							GameManager.currentInstance.CurrentDragon++;
				}
					_gameplayController.AddBubbleToDropList(bubble);
				}
			}
			_gameplayController._board.needUpdateMoving = true;
			_gameplayController.needUpdateBullet = true;
		}
	}
	
	/// <summary>
	/// Places a new bubble at column x and map row y, where y grows downward. Its stored row is -y,
	/// and its local position is the cell centre. Shifted rows are offset by half a radius.
	/// </summary>
	Bubble CreateBubbleAt(int x, int y, int color, bool run = false, int arg = 0)
	{
		float posX = 0;
		float posY = 0;

		GameObject bubble = Instantiate(BubblePrefabs, gameObject.transform.position, BubblePrefabs.transform.rotation) as GameObject;
		bubble.transform.SetParent (transform.GetChild(0).transform, false);

		// Row parity decides the offset. Because C# keeps the sign in %, rows 2 and -2 both give
		// 0, so positive map rows and their negated stored rows have the same parity.
		posX = (x * Bubble.BUBBLE_RADIUS) + ((CheckLeftDisplacement(y) ? 0 : 1) * Bubble.BUBBLE_RADIUS / 2);
		posY = - y * (Bubble.BUBBLE_RADIUS + reduceY);
		
		Vector3 newPos = new Vector3 (posX,
		                              posY,
		                              -0.05f);
		
		bubble.transform.localPosition = newPos;
		
		Bubble _bubble = bubble.GetComponent<Bubble>();
		if( run == true )
			_bubble.SetBubbleColor(color, true);
		else
			_bubble.SetBubbleColor (color, false, arg);

		_bubble._positionX = x;
		_bubble._positionY = -y;
        // Target bubbles are moved 5 units toward negative z.
        if(color==50)
        bubble.transform.position += new Vector3(0f,0f,-5f);
		
		_bubbleList.Add (_bubble);

		SetBubbleLink (_bubble);
		return _bubble;
	}

	
	/// <summary>
	/// True when the row uses the unshifted layout: even rows when isStartWithLeft is set, odd rows
	/// otherwise.
	/// </summary>
	bool CheckLeftDisplacement(int y)
	{
        return (y%2==0) == global::MapData.isStartWithLeft;
	}
	
	/// <summary>
	/// Links a bubble with its six hex neighbours in both directions. Neighbours in the rows above
	/// and below are at x-1 and x on unshifted rows, and at x and x+1 on shifted rows. Only the
	/// neighbour's side checks for an existing link.
	/// </summary>
	void SetBubbleLink (Bubble bubble){
		int x = bubble._positionX;
		int y = bubble._positionY;
		Bubble neighbor;
		int rx, ry;

		// left of bubble
		rx = x-1;
		ry = y;
		neighbor = GetBubbleAtGrid (rx, ry);
		if (neighbor != null) {
			bubble.linkedBubble.Add (neighbor);
			if(!neighbor.linkedBubble.Contains(bubble))
			{
				neighbor.linkedBubble.Add(bubble);
			}
		}

		// right of bubble
		rx = x+1;
		ry = y;
		neighbor = GetBubbleAtGrid (rx, ry);
		if (neighbor != null) {
			bubble.linkedBubble.Add (neighbor);
			if(!neighbor.linkedBubble.Contains(bubble))
			{
				neighbor.linkedBubble.Add(bubble);
			}
		}
				
		rx = x - (1 - (CheckLeftDisplacement (y) ? 0 : 1));
		ry = y+1;
		neighbor = GetBubbleAtGrid (rx, ry);
        if(neighbor != null)
        {
            bubble.linkedBubble.Add (neighbor);
            if(!neighbor.linkedBubble.Contains(bubble))
            {
                neighbor.linkedBubble.Add(bubble);
            }
        }
        
		rx = x + (CheckLeftDisplacement (y) ? 0 : 1);
		ry = y+1;
		neighbor = GetBubbleAtGrid (rx, ry);
        if(neighbor != null)
        {
            bubble.linkedBubble.Add (neighbor);
            if(!neighbor.linkedBubble.Contains(bubble))
            {
                neighbor.linkedBubble.Add(bubble);
            }
        }
        
		rx = x - (1 - (CheckLeftDisplacement (y) ? 0 : 1));
		ry = y-1;
		neighbor = GetBubbleAtGrid (rx, ry);
        if(neighbor != null)
        {
            bubble.linkedBubble.Add (neighbor);
            if(!neighbor.linkedBubble.Contains(bubble))
            {
                neighbor.linkedBubble.Add(bubble);
            }
        }
        
		rx = x + (CheckLeftDisplacement (y) ? 0 : 1);
		ry = y-1;
		neighbor = GetBubbleAtGrid (rx, ry);
        if(neighbor != null)
        {
            bubble.linkedBubble.Add (neighbor);
            if(!neighbor.linkedBubble.Contains(bubble))
            {
                neighbor.linkedBubble.Add(bubble);
            }
        }
	}
	
	/// <summary>
	/// Linear scan that returns the first bubble found at the cell. With transparentSkip, ID 49 and
	/// 50 bubbles are ignored, so another bubble can dock on their cell.
	/// </summary>
	Bubble GetBubbleAtGrid(int x, int y, bool transparentSkip = false)
	{
		foreach(Bubble bubble in _bubbleList)
		{
			if(bubble == null)
			{
				continue;
			}
			if(bubble._positionX == x && bubble._positionY == y)
			{
				if( transparentSkip ){
					if(bubble.ID == 49 || bubble.ID == 50)
						continue;
					return bubble;
				}
				else
					return bubble;
				
			}
		}
		return null;
	}
	
	public int Moves(){
		return global::MapData.moveData [GlobalData.currentLevel];
	}

	public void InitBubbleBoard()
	{
		isDidFinishLoading = false;
		currentLoadState = 0;
	}
	
	/// <summary>
	/// Scrolls the board toward a target height by movingspeed per frame. When the gap is within
	/// one step it snaps to the target and clears needUpdateMoving. A gap of 0.12 with speed 0.05
	/// takes two steps, then a snap.
	/// </summary>
	public void UpdateMoving()
	{
		if( delayMoving > 0 ){
			delayMoving -= Time.deltaTime;
			return;
		}
		
		float expected;
		
		// If the rows reach past the play area, the lowest row is aligned to botLimit. Boards with
		// fewer than five rows sit at y 2; all others sit at topLimit.
		if((-lowestBubbleY) * Bubble.BUBBLE_RADIUS * GameplayController.scaleRate >= (GameplayController.topLimit - GameplayController.botLimit))
		{
			expected = ((-lowestBubbleY) * (Bubble.BUBBLE_RADIUS + reduceY) * GameplayController.scaleRate + GameplayController.botLimit);
		}
		else if(lowestBubbleY > -5)
		{
            expected = 2f;
		}
		else
		{
			expected = GameplayController.topLimit;
		}
		float distance = transform.position.y - expected;
		
		if (Mathf.Abs (distance) > movingspeed) {
			float speed = distance > 0 ? -movingspeed : movingspeed;
			transform.position = new Vector3(transform.position.x,
			                                 transform.position.y + speed,
			                                 transform.position.z);
		}
		else
		{
			transform.position = new Vector3(transform.position.x,
			                                 expected,
			                                 transform.position.z);
			needUpdateMoving = false;
		}
	}

	/// <summary>
	/// Story-mode scrolling, in priority order: shoot-back raises the board, pull-down lowers it
	/// quickly, normal mode creeps down while above the alert line, and below the line the danger
	/// timer runs toward a loss.
	/// </summary>
	void UpdateMovingStory(){
		if(Help.HelpGame.isHelping)
			return;
		bool LowerThanAlertLine = lowestBubblePos < _gameplayController.AlertLine.transform.position.y + Bubble.BUBBLE_RADIUS/2;

		float position = transform.position.y;
		// shootBack
		if (moveBackTime > 0) {
			position += 0.01f;
			moveBackTime -= Time.deltaTime;

			if(onWarning){
				onWarning = false;
				dangerTimer = DANGER_TIME;
			}
		}
		// Pull Down
		else if (pullDownTime > 0) {
			pullDownTime -= Time.deltaTime;
			position -= 0.02f;
		} 
		// normal
		else if (!LowerThanAlertLine) {
			// When the lowest bubble is still more than three radii above topLimit, a 0.15 s fast
			// pull-down starts on the next frame.
			if( lowestBubblePos - 3*Bubble.BUBBLE_RADIUS > GameplayController.topLimit)
				pullDownTime = PULL_DOWN_TIME;

			// The creep slows from 0.005 to 0.001 per frame once the lowest bubble minus three
			// radii falls below y 1.
			float speed = ( lowestBubblePos - 3*Bubble.BUBBLE_RADIUS < 1f ? 0.001f : 0.005f);
			position -= speed;

			if(onWarning){
				onWarning = false;
				dangerTimer = DANGER_TIME;
				Animator ani = _gameplayController.DragonPosition.GetComponent<Animator>();
				ani.Play("DogNormal");
			}
		} 
		// touch the line
		else {
			Animator _ani = _gameplayController.DragonPosition.GetComponent<Animator>();
			_ani.Play("DogSad");
			dangerTimer -= Time.deltaTime;
			if(dangerTimer <= 0){
				_gameplayController.Lose();
			}
			if(!onWarning){
				onWarning = true;
			}
		}
		transform.position = new Vector3(transform.position.x,
		                                 position,
		                                 transform.position.z);
	}

	/// <summary>
	/// Starts from the board's own y and the bottom wall, so an empty board reports its origin as
	/// the lowest position and row 0.
	/// </summary>
	void UpdateBoardedBubble()
	{
		lowestBubblePos = transform.position.y;
		highestBubblePos = GameplayController.botWall;
		lowestBubbleY = 0;
		foreach(Bubble bubble in _bubbleList)
		{	
			if(bubble == null ) {
				continue;
			}
			if(bubble.transform.position.y < lowestBubblePos)
			{
				lowestBubblePos = bubble.transform.position.y;
				lowestBubbleY = bubble._positionY;
			}
			if(bubble.transform.position.y > highestBubblePos){
				highestBubblePos = bubble.transform.position.y;
			}
		}
		GameplayController.Instance.LowestBubblePos = lowestBubblePos;
	}

	/// <summary>
	/// Samples random board bubbles for an ID between 1 and 6, giving up after 51 draws. The result
	/// falls back to colour 1 when no draw succeeds or the board is empty.
	/// </summary>
	public int GetRandomColor()
	{
		int result = -1;

		if (_bubbleList.Count > 0) {
			int counter = 0;
			while (result <= 0 || result >= 7) {
				result = _bubbleList[UnityEngine.Random.Range(0, _bubbleList.Count)].ID;
				counter++;
				if(counter > 50)
					break;
			}
			if(result <= 0 || result >= 7)
				result = 1;
		} else {
			result = 1;
		}

		return result;
	}

	/// <summary>
	/// Queues a pass-through bubble so the next UpdateProcessList unlinks it and sends it to the
	/// kill list. It also starts its kill coroutine now and requests a drop check.
	/// </summary>
	public void TransKill(Bubble bubble)
	{
		_nextProcessList.Add(bubble);
		bubble.DisconnectBubble ( true );
		StartCoroutine(bubble.Kill ());
		needUpdateDrop = true;
	}

	/// <summary>
	/// Box test against every board bubble: a hit needs a y gap under COLLIDE_RADIUS plus reduceY
	/// and an x gap under COLLIDE_RADIUS. Without transparentCheck the first hit returns true. With
	/// it, ID 49 and 50 bubbles are collected and passed through, and the first solid hit ends the
	/// scan.
	/// </summary>
	public bool MeetAnyBubble(Vector3 pos, bool transparentCheck = false, Bubble root = null)
	{
        List<Bubble> skipList = new List<Bubble>();

        // A point more than a collide radius below the lowest bubble cannot reach any bubble.
        if (pos.y < (lowestBubblePos - (Bubble.BUBBLE_COLLIDE_RADIUS + reduceY))) {
			return false;
		}
		
		bool collide = false;
		foreach(Bubble bubble in _bubbleList)
		{
			if(bubble == null)
			{
				continue;
			}
			Vector3 bubblePos = bubble.transform.position;
			if(Mathf.Abs(bubblePos.y - pos.y) < (Bubble.BUBBLE_COLLIDE_RADIUS + reduceY))
            {
				if(Mathf.Abs(bubblePos.x - pos.x) < Bubble.BUBBLE_COLLIDE_RADIUS)
				{
					if(transparentCheck)
					{
						if(bubble.ID == 49 || bubble.ID == 50)
						{
							AudioController.Play("throught");
							// A pass-through bubble already queued for processing is not counted
							// again.
							if( ! _nextProcessList.Contains(bubble) ){
								if((bubble.transform.GetChild(0)).tag == "SGreen" || (bubble.transform.GetChild(0)).tag == "SBlue" || (bubble.transform.GetChild(0)).tag == "SPink")
								{
									GameManager.currentInstance.CurrentDragon++;
								}else if ((bubble.transform.GetChild (0)).tag == "Rainbow") {
									GameManager.currentInstance.EatRainbow++;
								} else if ((bubble.transform.GetChild (0)).tag == "Extend") {
									GameManager.currentInstance.EatExtend++;
								} else if ((bubble.transform.GetChild (0)).tag == "Pencil") {
									GameManager.currentInstance.EatPencil++;
								} else if ((bubble.transform.GetChild (0)).tag == "Bomb") {
									GameManager.currentInstance.EatBomb++;
								}
								skipList.Add (bubble);
								TransKill(bubble);
			
							}
			
							continue;
						}
						collide = true;
						if(root != null)
						{
							root.touchedBubble = bubble;
						}
						_gameplayController.pencilBubble = bubble;
						break;
					}
					if(root != null)
					{
						root.touchedBubble = bubble;
					}
					_gameplayController.pencilBubble = bubble;
					return true;
				}
			}
		}

        // Pass-through bubbles are removed only after the scan, because removing from _bubbleList
        // during the foreach would throw.
        foreach (var item in skipList)
        {
			_bubbleList.Remove( item );
        }
		
		return collide;
	}	
}
