/*
 * Runs a supermarket minigame as a scene-wide singleton, with Update dispatching on gameState.
 * Init builds a random row of shelves, picks five task goods, and shows them on a paper list. Go
 * then starts play: the shop scrolls left until the bounds marker reaches the screen, and control
 * passes to PayingController for checkout. While paying, bills are dragged onto a plate; an exact
 * sum brings back the result paper, which marks each task good found in the trolley. The methods
 * share taskGoodsList, shelves, allGoodsList, lastShelvePosition and
 * TrolleyController.Instance.goodsInTrolley, so Init and Go must run their steps in the order
 * written.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using DG.Tweening;
using DG.Tweening.Plugins.Options;
using FenveFen;


public class PlaygroundController : MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake; other methods and components reach the controller through this field, so
	/// only one instance should be live in a scene.
	/// </summary>
	public static PlaygroundController Instance;

	/// <summary>
	/// Update does per-frame work only in Playing, ShowingTask, ShowingResult and Paying; the other
	/// states leave the frame idle until some callback changes the state.
	/// </summary>
	public enum GameStates
	{
		Idle, 
		ShowingTask, 
		Playing, 
		PlayingOpenUi, 
		Paused,
		GameOver,
		CheckOut,
		ShowingResult,
		CheckOutAnimatoin,
		Paying
	};

	public enum Players
	{
		Hippo,
		George,
		Dad
	}

	public enum ShelveTypes
	{
		Fruits,
		Vegetables,
		Garden,
		Bottles,
		Toys,
		Shoes,
		Other
	}

	/// <summary>
	/// Invoked from updateCameraMovement when the stored game count is exactly 2 at the moment the
	/// shop reaches its end, before that count is incremented.
	/// </summary>
	public static System.Action OnFirsGameComplete;
	public CharactersAnimatorController dadController;
	public CharactersAnimatorController cashierController;
	public CharactersAnimatorController georgeController; 
	public CharactersAnimatorController peppaController; 	
	public George georgeInTrolley;
	public List<Animator> playersAnimators; 
	TweenCallback transitionDelegate;

	bool clickToPaper;

	public List<AudioClip> wellDonePepppaAudioclips;
	public List<AudioClip> FamilyLaughingAudioclips;
	public List<string> music;

	public Transform dadTranasform;
	public Transform georgeTranasform;
	public Transform peppaTranasform;
	public Transform checkoutTranasform;
	public Transform MomTransform;

	public GameObject ShoppingGame;
	public GameObject PayingGame;
	public GameObject payingPlate;
	public GameObject goodPrefab;
	public GameObject playerGUI;
	public GameObject taskGUI;

	public GameObject taskGUIBackground;
	public GameObject backGroundBound;
	public GameObject trolleyUIBackground;
	public GameObject shop;
	public GameObject speedUpButton;
	public GameObject speedDownButton;
	public GameObject playersGroup;
	public GameObject shelvesGroup;
	public GameObject taskPlaceholderGroup;
	public GameObject taskPapreListPlaceholderGroup;
	public GameObject resultPapreListPlaceholderGroup;
	public GameObject taskPapreListCrossesGroup;
	public GameObject taskPapreListDashesGroup;
	public GameObject taskPapreListQuestionMarkGroup;
	public GameObject taskPaperListGameobject;
	public GameObject taskMomGameobject;
	public GameObject resumeButton;
	public GameObject pausebutton;
	public RectTransform GoToCheckOutbutton;
	public RectTransform pauseGUI;
	public RectTransform switchPanelGeorge;
	public GameObject fullGui;
	public GameObject finalGui;
	public GameObject finalMenuBtn;
	public GameObject scaleUIGameObject; 
	public GameObject scalePeppa;
	public GameObject plate;
	public GameObject moneyPrefab;

	public Animator GameScaleAnimator;

	public TextMesh ScreenPriceMesh;
	public MeshRenderer ScreenPriceRenderer;

	/// <summary>
	/// Local copy of the count kept by ProjectInformation; Init uses it to choose between good
	/// George, bad George and the switch panel.
	/// </summary>
	int countOfGameProcesses;
	int countOfOpenGame;

	public int price;

	public Transform gameBounds;

	/*-----------------------------------  Components  ------------------------------------*/

	public ButtonController soundButton;
	public ButtonController musicButton;
	/*-------------------------------------------------------------------------------------*/

	/*-----------------------------------  Properties  ------------------------------------*/

	public List<string> speaches;
	public List<Sprite> allGoodsSpriteNames;
	public List<AudioClip> charactersAudioClips;

	public List<GoodController> allGoodsList;
	public List<GoodController> animatedObjects;

	public List<GoodController> taskGoodsList;

	public List<ShelveController> shelves;

	List<GameObject> taskGoodsPlaceholdersList = new List<GameObject>();

	public List<MoneyController> moneyOnThePlate;

	public List<GameObject> shelvesPrefabs;

	public List<GameObject> taskDashesList;

	public List<GameObject> taskPapreListPlaceholders;
	public List<GameObject> resultPapreListPlaceholders;

	public List<GameObject> taskPapreListCrosses;
	public List<GameObject> taskPapreListDashes;
	public List<GameObject> taskPapreListWritings;
	public List<GameObject> taskPapreListQuestionMarks;


	public AudioSource speach;

	public ResulttList georgeList;
	public ResulttList hippoList;

	/// <summary>
	/// Incremented by ShowResult for each trolley good that is one of the five task goods, across
	/// both owners; MomEndSays compares it against 5.
	/// </summary>
	int countObjectOfTask;
	bool tableShowed;

	bool firstAction;

	public enum fullTrolleyAction
	{
		PopOutFirst,
		PutBack
	}
	public fullTrolleyAction TrolleyControl;

	/*-------------------------------------------------------------------------------------*/

	/*------------------------------  Private Properites ----------------------------------*/

	private List<GoodController> dadTaskList = new List<GoodController>();
	private List<GoodController> georgeTaskList = new List<GoodController>();
	/// <summary>
	/// Indices into shelves; createDadList takes one good from each of these shelves, so shelves
	/// needs at least 13 entries.
	/// </summary>
	private int[] dadTaskIndex = {3,7,12};
	/// <summary>
	/// Indices into shelves used by createGeorgeList; the largest, 9, needs at least 10 shelves.
	/// </summary>
	private int[] georgeTaskIndex = {2,5,6,8,9};

	/// <summary>
	/// Running x at which the next shelf is placed; it advances by each shelf's sprite width minus
	/// an overlap, and then gives the checkout and bounds positions.
	/// </summary>
	float lastShelvePosition;
	float maxScaleDist;
	/// <summary>
	/// Maximum local x of the progress marker; updateGameScale maps the remaining distance onto the
	/// range 0 to this value.
	/// </summary>
	float maxPeppaDist = 12.5f;

	/// <summary>
	/// When true, createGeorgeList gives George random non-task goods to grab and Go swaps in his
	/// bad skin; when false, addExtraShelves gives him task goods from the cloned shelves.
	/// </summary>
	public bool georgeIsBadBoy;

	/*-------------------------------------------------------------------------------------*/

	private Tween autoPlay;

	/*--------------------------------- Properites ----------------------------------------*/
	public MoneyController activeBill { get; set;}
	public int taskGoodsInTrolleyCount { get; set;}
	public int payed { get; set;}
	public bool isBillCaptured { get; set;}
	public bool isTouchEnabled {get;set;}
	public float gameSpeed { get; set;}
	public GameStates gameState {get; set;}
	public bool isCheckOutButtonAppeared { get; set;}
	public bool isCheckOutButtonPressed { get; set;}
	public bool isNewBillCreated {get; set;}

	public GameStates GetGameState{get { return gameState; }}

	private bool taskIsCompeted;
	private int resultGoals;
	private int resultFails;

	private bool isTaskStarted;
	private bool isTaskCompleted;
	private bool isResultStarted;
	private bool isResultCompleted;
	private bool isCheckuotAllowed;

	public SpriteRenderer payingPayedAndPriceBG;

	/*-------------------------------------------------------------------------------------*/

	void Awake()
	{
		Instance = this;
	}

	public bool GetGeorgeIsBadBoy {
		get {
			return georgeIsBadBoy;
		}
	}

	public bool SetGeorgeBad{
		set{
			georgeIsBadBoy = value;
		}
	}
	/*-------------------------------------------------------------------------------------*/

	public void LanguageAudioInit()
	{
		foreach(var a in allGoodsSpriteNames)
		{
			if (a != null) 
			{
			}
		}
			
		foreach(var s in speaches)
		{
			if (s != null) 
			{
			}
		}
	}

	void locateGoods(GameObject shelve)
	{
		shelve.GetComponent<ShelveController>().locateGoods();
	}

	/// <summary>
	/// Fills dadTaskList with one good from each shelf in dadTaskIndex. For the first and third
	/// shelves it rolls a random good and re-rolls while its name is on the task list, but only
	/// once dadTaskList already holds a good, so the first pick may be a task good. For the second
	/// shelf (i == 1) it takes the first good whose name is on the task list. If none matches,
	/// index keeps the value from the previous shelf.
	/// </summary>
	void createDadList()
	{
		int index = 0;

		for(int i = 0; i < dadTaskIndex.Length; i++)
		{
			ShelveController tempShelve = shelves[dadTaskIndex[i]].GetComponent<ShelveController>();

			if(i != 1)
			{
				bool isNew;
				do{
					
					isNew = true;

					// Random.Range with int arguments excludes the upper bound, so index is always
					// a valid position in goodsOnShelve.
					index = UnityEngine.Random.Range(0, tempShelve.goodsOnShelve.Count);

					if(dadTaskList.Count != 0)
					{			
						foreach(var p in taskGoodsList)
						{
							if(tempShelve.goodsOnShelve[index].name == p.name)
							{
								isNew = false;
							}
						}
					}
				} while(!isNew);
			}	
			else
			{
				for(int j = 0; j < tempShelve.goodsOnShelve.Count; j++)
				{
					foreach(var p in taskGoodsList)
					{
						if(p.name == tempShelve.goodsOnShelve[j].name)
						{
							index = j;
							// Setting j past the end and then breaking leaves both the inner
							// foreach and the outer for loop.
							j = tempShelve.goodsOnShelve.Count;
							break;
						}
					}
				}
			}

			dadTaskList.Add(tempShelve.goodsOnShelve[index]);
		}
	}

	/// <summary>
	/// Rolls one good per shelf in georgeTaskIndex, re-rolling while its name is on the task list,
	/// so the chosen goods are never task goods once dadTaskList is non-empty. They are kept only
	/// when George is bad; otherwise the loop still runs but adds nothing.
	/// </summary>
	void createGeorgeList()
	{
		for(int i = 0; i < georgeTaskIndex.Length; i++)
		{
			ShelveController tempShelve = shelves[georgeTaskIndex[i]].GetComponent<ShelveController>();
			int index;
			bool isNew;

			do{
				
				isNew = true;

				index = UnityEngine.Random.Range(0, tempShelve.goodsOnShelve.Count);

				if(dadTaskList.Count != 0)
				{			
					foreach(var p in taskGoodsList)
					{
						if(tempShelve.goodsOnShelve[index].name == p.name)
						{
							isNew = false;
						}
					}
				}
			} while(!isNew);

			if(georgeIsBadBoy){
				georgeTaskList.Add(tempShelve.goodsOnShelve[index]);
			}
		}
	}

	/// <summary>
	/// Pops the head of dadTaskList once Dad's x is within 3 units of that good, or when the good
	/// has been destroyed (Unity's overloaded null check). Called every Playing frame, so it
	/// removes at most one entry per frame.
	/// </summary>
	void updateDad()
	{
		if(dadTaskList.Count > 0)
		{
			if(dadTaskList[0] != null)
			{
				var goodPosition = dadTaskList[0].transform.position;
				if(Mathf.Abs(goodPosition.x - dadTranasform.position.x) < 3.0f )
				{
					dadTaskList.RemoveAt(0);
				}
			}
			else 
			{
				dadTaskList.RemoveAt(0);
			}	
		}
	}

	/// <summary>
	/// When George comes within 0.5 units in x of the next good, he jumps and grabs it as "George".
	/// He tweens up to the good's height over 0.4 s and back to local y 0, and then the entry is
	/// popped. Destroyed goods are skipped by popping them.
	/// </summary>
	void updateGeorge()
	{
		if(georgeTaskList.Count > 0)
		{
			if(georgeTaskList[0] != null)
			{
				var goodPosition = georgeTaskList[0].transform.position;
				if(Mathf.Abs(goodPosition.x - georgeTranasform.position.x) < 0.5f  )
				{
					georgeController.jump();
					georgeTaskList[0].GetComponent<GoodController>().touchAction("George");
					// The target height is read before RemoveAt, and the OnComplete lambda only
					// touches George's transform, so removing the entry right after is harmless.
					georgeTranasform.DOMoveY(georgeTaskList[0].transform.position.y, 0.4f).OnComplete(()=>{
						georgeTranasform.DOLocalMoveY(0, 0.4f);
					});
					georgeTaskList.RemoveAt(0);
				}
			}
			else 
			{
				georgeTaskList.RemoveAt(0);
			}	
		}
	}

	/// <summary>
	/// Linear search by GameObject name, not by reference, so a clone on another shelf that shares
	/// the name counts as a match.
	/// </summary>
	bool CheckTheContents(string name , List<GoodController> listGoods)
	{
		foreach(var good in listGoods)
		{
			if (good.name == name) 
				return true;
		}

		return false;
	}

	/// <summary>
	/// Appends six shelf clones after the current last shelf to lengthen the run. Clones 0 to 4
	/// copy shelves[1], [4], [7], [10] and [13] (index starts at 1 and steps by 3), and clone 5
	/// copies shelves[0]. All clones take shelves[0]'s y, z, rotation and scale. The original row
	/// therefore needs at least 14 shelves, and the clones appended during the loop never shift
	/// those indices.
	/// </summary>
	void addExtraShelves()
	{
		var listCount = shelves.Count;
		int index = 1;

		for(int i = 0; i < 6; i++)
		{
			GameObject instantiatedShelve;

			if(i == 5)
			{
				instantiatedShelve = Instantiate(shelves[0].gameObject ,
					new Vector3(lastShelvePosition, shelves[0].transform.position.y , shelves[0].transform.position.z) , 
					shelves[0].transform.rotation) as GameObject;
			}	
			else
			{
				instantiatedShelve = Instantiate(shelves[index].gameObject ,
					new Vector3(lastShelvePosition, shelves[0].transform.position.y , shelves[0].transform.position.z) , 
					shelves[0].transform.rotation) as GameObject;
			}

			ShelveController shelveCtrl = instantiatedShelve.GetComponent<ShelveController>();
			shelves.Add(shelveCtrl);
			instantiatedShelve.transform.parent = shelvesGroup.transform;

			foreach(var good in shelveCtrl.goodsOnShelve)
			{
				// With a good George, each cloned good whose name is on the task list and not yet
				// queued is added to georgeTaskList, so George grabs task goods on the extra
				// stretch.
				if(!georgeIsBadBoy && CheckTheContents(good.name, taskGoodsList) && !CheckTheContents(good.name, georgeTaskList))
				{
					georgeTaskList.Add(good);
				}
			
				allGoodsList.Add(good);
				// The good's ShelveController is taken from its great-grandparent transform, so
				// this depends on goods sitting three levels below the shelf root.
				good.parentShelve = good.transform.parent.transform.parent.transform.parent.gameObject.GetComponent<ShelveController>();
				good.init();
			}	

			instantiatedShelve.transform.localScale = shelves[0].transform.localScale;
			// Each clone advances the position by its sprite width minus 1.6, so neighbouring
			// shelves overlap slightly.
			lastShelvePosition += instantiatedShelve.GetComponent<SpriteRenderer>().sprite.bounds.size.x - 1.6f;
			index = index + 3;
		}

		// Moving the bounds to the new end lengthens the distance updateCameraMovement must scroll
		// before checkout starts.
		gameBounds.transform.position = new Vector3(lastShelvePosition,0,0);

	}

	/// <summary>
	/// Builds the five-item shopping list by taking one random good from every third shelf,
	/// starting at index 1. With 14 shelves, j runs 1, 4, 7, 10, 13 and gives five goods, matching
	/// the fixed indices 0 to 4 used in showTask and showResult. Goods whose name is already listed
	/// are re-rolled. Each item is a fresh goodPrefab instance placed under the matching HUD
	/// placeholder.
	/// </summary>
	void createTaskList()
	{
		foreach(Transform obj in taskPlaceholderGroup.transform)
		{
			taskGoodsPlaceholdersList.Add(obj.gameObject);
		}

		foreach(var dash in taskDashesList)
		{
			dash.transform.localScale = new Vector3(0, 0, 0);
		}
		
		var isNew = true;
		// This first random value is always overwritten inside the loop before it is read.
		var randomGoodIndex = UnityEngine.Random.Range(0, allGoodsList.Count);
		int goodIndex = 0;

		for (int j = 1; j < shelves.Count; j = j + 3)
		{
			var shelveController = shelves[ j].GetComponent<ShelveController>();


			do{

				isNew = true;

				randomGoodIndex = UnityEngine.Random.Range(0, shelveController.goodsOnShelve.Count);
				if(taskGoodsList.Count != 0)
				{			
					foreach(var p in taskGoodsList)
					{
						if(shelveController.goodsOnShelve[randomGoodIndex].name == p.name)
						{
							isNew = false;
						}
					}
				}
			} while(!isNew);

			// Heap goods take their icon from the shelf's sprite list by matching names; ordinary
			// goods copy the sprite straight from the shelf good.
			if(shelveController.goodsOnShelve[randomGoodIndex].isHeap)
			{
				taskGoodsList.Add(Instantiate(goodPrefab).GetComponent<GoodController>());
				taskGoodsList[goodIndex].transform.parent = taskGoodsPlaceholdersList[goodIndex].transform;
				taskGoodsList[goodIndex].transform.localPosition = new Vector3(0,0,0);
				taskGoodsList[goodIndex].name = shelveController.goodsOnShelve[randomGoodIndex].name;
				foreach(var sprite in shelveController.goodsSpritesList)
				{
					if(taskGoodsList[goodIndex].name == sprite.name)
					{
						taskGoodsList[goodIndex].spriteRenderer.sprite = sprite;
					}
				}
			}
			else
			{
				taskGoodsList.Add(Instantiate(goodPrefab).GetComponent<GoodController>());
				taskGoodsList[goodIndex].name = shelveController.goodsOnShelve[randomGoodIndex].name;
				taskGoodsList[goodIndex].transform.parent = taskGoodsPlaceholdersList[goodIndex].transform;
				taskGoodsList[goodIndex].transform.localPosition = new Vector3(0,0,0);
				taskGoodsList[goodIndex].spriteRenderer.sprite = shelveController.goodsOnShelve[randomGoodIndex].spriteRenderer.sprite;
			}

			goodIndex++;
		}

		// List copies are display-only: colliders off, drawn on the "interface" sorting layer, and
		// scaled to 1.4 with z 0.
		foreach(var good in taskGoodsList)
		{
			good.GetComponent<Collider2D>().enabled = false;
			good.spriteRenderer.sortingLayerName = "interface";

			good.transform.localScale = new Vector3(1.4f, 1.4f, 0);
		}
	}

	/// <summary>
	/// Removes only the first element equal to item and then stops; a missing item leaves the list
	/// unchanged.
	/// </summary>
	public void removeObjectFromList(GoodController item , System.Collections.IList list)
	{
		for(int i = 0; i < list.Count; i++)
		{	
			if(list[i].Equals(item))
			{
				list.RemoveAt(i);
				return;
			}
		}
	}

	public void setGameState(GameStates state)
	{
		gameState = state;
	}

	/// <summary>
	/// Slides the checkout button back to local x 0 over 0.5 s and clears the flag, so
	/// checkIfTaskComplete may show it again.
	/// </summary>
	public void hideGoToChekOutButton()
	{
		isCheckOutButtonAppeared = false;
		GoToCheckOutbutton.DOLocalMoveX(0, 0.5f).SetEase(Ease.InFlash).OnComplete(() =>{});
	}

	/// <summary>
	/// The button appears only when exactly 5 task goods are in the trolley and hides again on any
	/// other count. taskGoodsInTrolleyCount is reset in Init and changed by code outside this
	/// class.
	/// </summary>
	public void checkIfTaskComplete()
	{
		if(taskGoodsInTrolleyCount == 5)
		{
			if(!isCheckOutButtonAppeared)
			{
				initGoToCheckOutButton();
			}
		}
		else if (isCheckOutButtonAppeared)
		{
			hideGoToChekOutButton();
		}
	}

	/// <summary>
	/// Slides the button to local x -210. Once the button has been pressed it never reappears, even
	/// if the count returns to 5.
	/// </summary>
	void initGoToCheckOutButton()
	{
		if(!isCheckOutButtonPressed)
		{
			GoToCheckOutbutton.DOLocalMoveX(-210, 0.5f).SetEase(Ease.InFlash);
			GoToCheckOutbutton.gameObject.SetActive(true);
			isCheckOutButtonAppeared = true;
		}
	}

	/// <summary>
	/// Shifts the shop left by the checkout's current x minus 20. For example, with the checkout at
	/// x 150 the shop moves 130 units left, and the speed is reset to 2.
	/// </summary>
	public void GoToCheckOut()
	{	
		scaleUIGameObject.SetActive(false);
		shop.transform.position = new Vector3 (shop.transform.position.x - checkoutTranasform.position.x + 20, shop.transform.position.y, shop.transform.position.z);
		gameSpeed = 2.0f;
	}

	/// <summary>
	/// Besides freezing goods and animators, the state change to Paused makes Update skip scrolling
	/// and the Dad and George updates.
	/// </summary>
	public void pause()
	{
		gameState = GameStates.Paused;
		freezeWorld();
		TrolleyController.Instance.freeze();
		pausebutton.transform.DOScale(Vector3.zero, 0.2f).OnComplete(()=> { resumeButton.transform.DOScale(Vector3.one, 0.2f) ; });
		pauseGUI.transform.DOLocalMoveY(300, 0.4f);

		
		speedUpButton.SetActive(false);
		speedDownButton.SetActive(false);
	}

	/// <summary>
	/// Always returns to Playing, whatever the state was before pause.
	/// </summary>
	public void resume()
	{
		gameState = GameStates.Playing;
		defrostWorld();
		
		TrolleyController.Instance.defrost();
		resumeButton.transform.DOScale(Vector3.zero, 0.1f).OnComplete(()=> { pausebutton.transform.DOScale(Vector3.one, 0.1f); });
		
		pauseGUI.transform.DOLocalMoveY(0, 0.2f);
		

		
		speedUpButton.SetActive(true);
		speedDownButton.SetActive(true);
	}

	public bool taskContainsItem(GoodController obj)
	{
		foreach(var item in taskGoodsList)
		{
			if(item != null)
				if(item.name == obj.name) 
					return true;
		}

		return false;
	}

	/// <summary>
	/// Walks backwards so that RemoveAt does not shift unvisited elements. Unity's null check also
	/// removes goods that were destroyed.
	/// </summary>
	public static void clearListGaps(List<GoodController> list)
	{
		if(list.Count > 0)
		{
			for(int i = list.Count - 1; i >= 0; i--)
			{
				if(list[i] == null)
				{
					list.RemoveAt(i);
				}
			}
		}
	}

	/// <summary>
	/// Disables colliders on moving goods and all shop goods, and stops player animators.
	/// DOTogglePause flips the play state of tweens on goods that are not parked under a
	/// "placeholder"-tagged parent.
	/// </summary>
	public void freezeWorld()
	{
		clearListGaps(animatedObjects);

		foreach(var obj in animatedObjects)
		{
			if(obj != null) 
			{
				obj.GetComponent<Collider2D>().enabled = false;

				if(obj.transform.parent.tag != "placeholder")
				{
					obj.transform.DOTogglePause();
				}
			}
		}
			
		foreach(var animator in playersAnimators)
		{
			animator.enabled = false;
		}
			
		foreach(var good in allGoodsList)
		{
			if(good != null)
			{
				good.GetComponent<Collider2D>().enabled = false;
			}
		}

		hideGoToChekOutButton();
	}

	/// <summary>
	/// Scales task goods back to 1 and sends loose moving goods that have an origin placeholder
	/// back to their shelf. It then re-enables animators and colliders and re-runs
	/// checkIfTaskComplete so the checkout button returns if five task goods are held.
	/// </summary>
	public void defrostWorld()
	{
		clearListGaps(animatedObjects);

		foreach(var obj in Instance.taskGoodsList)
		{
			if(obj != null)
			{
				obj.transform.DOScale(new Vector3(1 ,1 ,1), 0.3f);
			}
		}

		foreach(var obj in animatedObjects)
		{
			if(obj != null && obj.transform.parent.tag != "placeholder" && obj.originPlaceHolder != null) 
			{
				obj.moveBackOnShelve(obj);
			}
		}

		foreach(var animator in playersAnimators)
		{
			animator.enabled = true;
		}
			
		foreach(var good in allGoodsList)
		{
			if(good != null)
			{
				good.GetComponent<Collider2D>().enabled = true;
			}
		}

		checkIfTaskComplete();
	}

	/// <summary>
	/// maxScaleDist records the starting distance from Peppa to the bounds, so it must be taken
	/// after addExtraShelves has placed the bounds, as Go does.
	/// </summary>
	void InitScalePeppa()
	{
		scalePeppa.transform.localPosition = new Vector3(0, 0, -0.01f);
		scalePeppa.transform.localScale = new Vector3(-0.7f, 0.7f, 1);
		maxScaleDist = gameBounds.transform.position.x - peppaTranasform.position.x;
	}

	/// <summary>
	/// Resets price and payment and hides pause, speed, trolley, dash and final UI. The speed
	/// buttons end up inactive because they are switched off again after being switched on, and
	/// stay that way until Go enables them.
	/// </summary>
	void initGUI()
	{			
		price = 0;
		ScreenPriceMesh.text = "0";
		ScreenPriceRenderer.sortingOrder = 3;
		payed = 0;
		isCheckuotAllowed = true;
		isCheckOutButtonPressed = false;

		speedDownButton.SetActive(true);
		speedUpButton.SetActive(true);

		pauseGUI.transform.localPosition = Vector3.zero;
		GoToCheckOutbutton.transform.localPosition = Vector3.zero;
		speedUpButton.SetActive(false);
		speedDownButton.SetActive(false);

		GameScaleAnimator.enabled = false;

		pauseGUI.gameObject.SetActive(false);
		isCheckOutButtonAppeared = false;
		scaleUIGameObject.SetActive(true);
		GoToCheckOutbutton.gameObject.SetActive(true);

		soundButton.Init();
		musicButton.Init();

		finalGui.SetActive (false);
		trolleyUIBackground.transform.localScale = new Vector3(0, 0, 0);

		foreach(var dash in taskDashesList)
		{
			dash.transform.localScale = new Vector3(0, 0, 0);
		}

		fullGui.transform.localScale = new Vector3(0, 0, 0);

		resumeButton.transform.localScale = Vector3.zero;


		pausebutton.transform.localScale = Vector3.one;
	}

	/// <summary>
	/// Clears the pressed flag, realigns the task HUD and hides the trolley background and the
	/// dashes.
	/// </summary>
	void releaseGUI()
	{		
		isCheckOutButtonPressed = false;
		taskGUI.GetComponent<Alignment> ().SetAlignment ();

		trolleyUIBackground.transform.localScale = new Vector3(0, 0, 0);

		foreach(var dash in taskDashesList)
		{
			dash.transform.localScale = new Vector3(0, 0, 0);
		}
	}

	/// <summary>
	/// Places two copies of each shelf prefab in random order. The do-while loop re-rolls any
	/// prefab already used twice, so with 7 prefabs exactly 14 shelves are created. Shelves start
	/// at the screen's left edge at y 0.75, and the bounds marker follows one unit before the
	/// running end.
	/// </summary>
	void locateShelvesRandomly()
	{
		/*----------------Shelves placement----------------*/
		lastShelvePosition = GetScreen.left;
		var randomShopDistrPlace = 0;
		int[] shelvesPlaceLastIndex = new int[shelvesPrefabs.Count]; 

		for(int i = 0; i < shelvesPlaceLastIndex.Length; i++)
		{
			shelvesPlaceLastIndex[i] = 0;
		}

		for (int i = 0; i < shelvesPrefabs.Count * 2; i++)
		{
			do {
				randomShopDistrPlace = UnityEngine.Random.Range (0, shelvesPlaceLastIndex.Length);
			} while(shelvesPlaceLastIndex [randomShopDistrPlace] >= 2);

			shelvesPlaceLastIndex [randomShopDistrPlace]++;

			GameObject tempGameObject = GameObject.Instantiate(shelvesPrefabs[randomShopDistrPlace]);
			var controllerTempGameObject = tempGameObject.GetComponent<ShelveController>();

			shelves.Add(controllerTempGameObject);

			tempGameObject.transform.position = new Vector3(lastShelvePosition, 0.75f, 0);
			tempGameObject.transform.parent = Instance.shelvesGroup.transform;
			lastShelvePosition += tempGameObject.GetComponent<SpriteRenderer>().sprite.bounds.size.x - 1.65f;
			gameBounds.transform.position = new Vector3(lastShelvePosition - 1, 0,0);
		}
		/*-------------------------------------------------*/
	}

	/// <summary>
	/// Goods are laid out only after every shelf exists, because each ShelveController fills its
	/// own shelf.
	/// </summary>
	void initShelves()
	{
		locateShelvesRandomly();

		foreach(var shelve in shelves)
		{
			shelve.locateGoods ();
		}
	}

	/// <summary>
	/// Puts the checkout at the final lastShelvePosition; Go calls it after addExtraShelves so it
	/// sits past the cloned shelves.
	/// </summary>
	void locateCheckOut()
	{
		checkoutTranasform.transform.position = new Vector3(lastShelvePosition, checkoutTranasform.transform.position.y, checkoutTranasform.transform.position.z);
	}

	/// <summary>
	/// Needs at least four entries in playersAnimators, because entries 3 and 1 are enabled
	/// directly.
	/// </summary>
	void initPlayersAnimators()
	{				

		dadController.animator.enabled = true;
		peppaController.animator.enabled = true;
		georgeController.animator.enabled = true;

		playersAnimators[3].enabled = true;
		playersAnimators[1].enabled = true;
	}

	void releasePlayersAnimators()
	{
		dadController.animator.enabled = false;
		peppaController.animator.enabled = false;
		georgeController.animator.enabled = false;
		cashierController.animator.enabled = false;
	}

	/*--------------------- Interface functions ------------------------- */

	void updateCameraMovement()
	{
		// While the bounds marker is right of the viewport (x > 1), the shop slides left by
		// gameSpeed units per second; at speed 2 that is 2 units per second. Once it is visible,
		// the state leaves Playing, so the else branch runs only once.
		if(Camera.main.WorldToViewportPoint(gameBounds.transform.position).x > 1)
		{
			shop.transform.position -= new Vector3(Time.deltaTime * gameSpeed , 0, 0);
		}
		else
		{
			gameState = GameStates.CheckOutAnimatoin;
			PayingController.Instance.initCheckoutAnimationScene();

			// Checked before the increment below, so the event fires on the run where the stored
			// count is 2.
			if (ProjectInformation.Instance.GetCountOfGameProcesses() == 2) {

				OnFirsGameComplete ();
			}

			countOfGameProcesses = ProjectInformation.Instance.GetCountOfGameProcesses ();

			countOfGameProcesses +=1;

			ProjectInformation.Instance.SetCountOfGameProcesses (countOfGameProcesses);

			print("end"); 	// End of game
		}
	}

	public void hideGUI()
	{
		speedDownButton.SetActive(false);
		speedUpButton.SetActive(false);
		pauseGUI.gameObject.SetActive(false);
	}

	/// <summary>
	/// Prepares the task paper off-screen: Mom at local x 20 and the paper at x 200. Task goods are
	/// parented into the paper slots at scale 0 so showTask can pop them in. Shop goods lose their
	/// colliders until ClikListTask, and the dash, question-mark and cross children are gathered
	/// and hidden.
	/// </summary>
	void initTaskScene()
	{		
		foreach(var writing in taskPapreListWritings)
		{
			writing.transform.localScale = Vector3.zero;
		}

		MomTransform.gameObject.SetActive(true);
		taskMomGameobject.transform.localPosition = new Vector3(20, 0, 0);
		taskPaperListGameobject.transform.localPosition = new Vector3(200, -12, 0);

		foreach(Transform obj in taskPapreListPlaceholderGroup.transform)
		{
			taskPapreListPlaceholders.Add(obj.gameObject);
		}

		for(int i = 0; i < taskGoodsList.Count; i++)
		{
			taskGoodsList[i].transform.parent = taskPapreListPlaceholders[i].transform;
			taskGoodsList[i].transform.localPosition = Vector3.zero;
			taskGoodsList[i].transform.Rotate(Vector3.zero);
			taskGoodsList[i].transform.localScale = Vector3.zero;
		}

		isTaskCompleted = false;



		foreach(var good in allGoodsList)
		{
			if(good != null)
			{
				good.GetComponent<Collider2D>().enabled = false;
			}
		}


		foreach(Transform obj in taskPapreListDashesGroup.transform)
		{
			taskPapreListDashes.Add(obj.gameObject);
		}	
		foreach(Transform obj in taskPapreListQuestionMarkGroup.transform)
		{
			taskPapreListQuestionMarks.Add(obj.gameObject);
		}
		foreach(Transform obj in taskPapreListCrossesGroup.transform)
		{
			taskPapreListCrosses.Add(obj.gameObject);
		}

		foreach(var task in taskPapreListDashes)
		{
			task.transform.localScale = new Vector3(0, 0, 0);
		}

		foreach(var task in taskPapreListQuestionMarks)
		{
			task.transform.localScale = new Vector3(0, 0, 0);
		}

		foreach(var task in taskPapreListCrosses)
		{
			task.transform.localScale = new Vector3(0, 0, 0);
		}
	}

	/// <summary>
	/// Flies the task goods back to their HUD placeholders and slides the paper and Mom down to y
	/// -20. Only the first call, guarded by clickToPaper, starts the scene transition that switches
	/// to Idle and calls Go. Shop goods get their colliders back.
	/// </summary>
	void ClikListTask()
	{
		
		for(int i = 0; i < taskGoodsList.Count; i++)
		{
			taskGoodsList[i].transform.parent = taskGoodsPlaceholdersList[i].transform;
			taskGoodsList[i].transform.DOLocalMove(new Vector3(0, 0, 0), 0.5f);
			taskGoodsList[i].transform.DORotate(new Vector3(0, 0, 0), 0.5f);
			taskGoodsList[i].transform.DOScale(new Vector3(1, 1, 1), 0.5f).OnComplete(()  =>  {});
		}

		print("ClikListTask");
		if(!clickToPaper)
		{
			clickToPaper = true;
			SceneLoader.Instance.OverrideBannerSettings (true);
			SceneLoader.Instance.SimulateTransition(()  => {
				setGameState(GameStates.Idle);
				Go();
			});
		}

		foreach(var good in Instance.allGoodsList)
		{
			if(good != null)
			{
				good.GetComponent<Collider2D>().enabled = true;
			}
		}


		taskPaperListGameobject.transform.DOMoveY (-20, 0.3f);
		taskMomGameobject.transform.DOMoveY (-20, 0.3f);
	}

	/// <summary>
	/// On the first call it chains five 0.4 s pops, one per task good, each with its written label,
	/// and plays the list voice line after the second. After the fifth pop, isTaskCompleted is set
	/// and a 2-second delayed call closes the paper unless play has begun. Later frames close it on
	/// a mouse press once all pops are done.
	/// </summary>
	public void showTask()
	{
		if(!isTaskStarted)
		{	
			isTaskStarted = true;

			taskPaperListGameobject.transform.localPosition = new Vector3(0, 0, 0);
			taskMomGameobject.transform.DOLocalMove (Vector2.zero, 0.5f);
			 
			AudioController.PlaySound("buublePop");
			taskGoodsList[0].transform.DOScale(new Vector3(1.8f, 1.8f, 1.8f), 0.4f).SetEase(Ease.InFlash).OnComplete(() => {
				AudioController.PlaySound("buublePop");
				taskPapreListWritings[0].transform.DOScale(new Vector3(1.6f, 1.6f, 1), 0.2f);

				taskGoodsList[1].transform.DOScale(new Vector3(1.8f, 1.8f, 1.8f), 0.4f).SetEase(Ease.InFlash).OnComplete(() => {
					AudioController.PlaySound("buublePop");
					AudioController.PlaySound("We have 5 things on the list");
					taskPapreListWritings[1].transform.DOScale(new Vector3(1.6f, 1.6f, 1), 0.2f);

					taskGoodsList[2].transform.DOScale(new Vector3(1.8f, 1.8f, 1.8f), 0.4f).SetEase(Ease.InFlash).OnComplete(() => {
						AudioController.PlaySound("buublePop");
						taskPapreListWritings[2].transform.DOScale(new Vector3(1.6f, 1.6f, 1), 0.2f);

						taskGoodsList[3].transform.DOScale(new Vector3(1.8f, 1.8f, 1.8f), 0.4f).SetEase(Ease.InFlash).OnComplete(() => {
							AudioController.PlaySound("buublePop");
							taskPapreListWritings[3].transform.DOScale(new Vector3(1.6f, 1.6f, 1), 0.2f);

							taskGoodsList[4].transform.DOScale(new Vector3(1.8f, 1.8f, 1.8f), 0.4f).SetEase(Ease.InFlash).OnComplete(() => {

								taskPapreListWritings[4].transform.DOScale(new Vector3(1.6f, 1.6f, 1), 0.2f);
								isTaskCompleted = true;

								TweenCallback callFunc = delegate() {
									if(gameState != GameStates.Playing && gameState != GameStates.Idle)
									{
										ClikListTask();
									}
								};
								// Kept in autoPlay so Go can kill it; otherwise a manual click
								// followed by this delay could call ClikListTask a second time.
								autoPlay = DOVirtual.DelayedCall(2 , callFunc);
							});
						});
					});
				});
			});
		}
		else
		{
			if(isTaskCompleted && Input.GetMouseButtonDown(0) && 
				gameState != GameStates.Idle && gameState != GameStates.Playing)
			{		
				ClikListTask();
			}
		}
	}

	/// <summary>
	/// Moves the task goods into the result slots at scale 0 and appends at most one extra: the
	/// first trolley good whose name is not on the list, making six entries. It then locks the
	/// trolley and goods, brings the paper and Mom back, and after the task HUD rises moves every
	/// trolley good into the result slot at the same index. There must be as many result slots as
	/// trolley goods.
	/// </summary>
	public void initResult()
	{
		foreach(Transform obj in resultPapreListPlaceholderGroup.transform)
		{
			resultPapreListPlaceholders.Add(obj.gameObject);
		}

		for(int i = 0; i < taskGoodsList.Count; i++)
		{
			taskGoodsList[i].transform.parent = resultPapreListPlaceholders[i].transform;
			taskGoodsList[i].transform.localPosition = new Vector3(0, 0, 0);
			taskGoodsList[i].transform.Rotate(new Vector3(0, 0, 0));
			taskGoodsList[i].transform.localScale = new Vector3(0, 0, 0);
		}


		GoodController addGood;

		for(int i = 0; i < TrolleyController.Instance.goodsInTrolley.Count; i++)
		{
			addGood = TrolleyController.Instance.goodsInTrolley[i];
			foreach(var task in taskGoodsList)
			{
				if(task.name == TrolleyController.Instance.goodsInTrolley[i].name)
				{
					addGood = null;
					break;
				}
			}

			if(addGood != null)
			{
				taskGoodsList.Add(addGood);
				// Breaking here caps the list at six entries, which showResult's
				// taskGoodsList.Count == 6 branch expects.
				break;
			}
		}
		hideGoToChekOutButton();
		MomTransform.gameObject.SetActive(false);

		foreach(var writings in taskPapreListWritings)
		{
			writings.transform.localScale = new Vector3(0, 0, 0);
		}

		pauseGUI.gameObject.SetActive(false);
		TrolleyController.Instance.GetComponent<Collider2D>().enabled = false;
		playersAnimators[3].enabled = false;

		foreach(var good in allGoodsList)
		{
			if(good != null)
			{
				good.GetComponent<Collider2D>().enabled = false;
			}
		}

		taskPaperListGameobject.transform.DOLocalMove(Vector3.zero, 0.4f);
		taskMomGameobject.transform.DOLocalMove(Vector3.zero, 0.4f);

		taskGUI.transform.DOMoveY(10, 0.3f).OnComplete(() => {

			for(int i = 0; i < TrolleyController.Instance.goodsInTrolley.Count; i++)
			{
				TrolleyController.Instance.goodsInTrolley[i].transform.parent = resultPapreListPlaceholders[i].transform;
				TrolleyController.Instance.goodsInTrolley[i].transform.localPosition = new Vector3(0, 0, 0);
				TrolleyController.Instance.goodsInTrolley[i].transform.Rotate(0, 0, 0);
				TrolleyController.Instance.goodsInTrolley[i].transform.localScale = new Vector3(0, 0, 0);
				TrolleyController.Instance.goodsInTrolley[i].GetComponent<SpriteRenderer>().sortingLayerName = "interface";
				TrolleyController.Instance.goodsInTrolley[i].GetComponent<SpriteRenderer>().sortingOrder = 4;
			}
		});

		PayingController.Instance.MoneyGUI.transform.DOLocalMoveY (PayingController.Instance.MoneyGUI.transform.localPosition.y-3, 0.8f).SetEase(Ease.InFlash);
		dadController.stand();
		peppaController.stand();
		georgeController.stand();
		speedUpButton.SetActive (false);
		speedDownButton.SetActive (false);
	}

	/// <summary>
	/// The first call reveals results 0 to 4 in sequence, adding a dash and a goal when that item's
	/// name is in the trolley, or a cross and a fail otherwise. A sixth (extra) entry always adds a
	/// cross and a fail. Once isResultCompleted is set, the next frame moves to GameOver, so the
	/// final branch runs once. Applause plays only for 5 goals and no fails.
	/// </summary>
	void showResult()
	{
		if(!isResultStarted)
		{				
			isResultStarted = true;

			finalGui.SetActive (false);
			taskGoodsList[0].transform.DOScale(new Vector3(1.8f, 1.8f, 1.8f), 0.4f).SetEase(Ease.InFlash).OnComplete(() => {
				if(isCompleteTask(0))
				{

					taskPapreListDashes[0].transform.DOScale(new Vector3(2.0f, 2.0f, 2.0f), 0.3f);
					resultGoals ++;
				}
				else
				{					
					taskPapreListCrosses[0].transform.DOScale(new Vector3(2.0f, 2.0f, 2.0f), 0.3f);
					resultFails ++;
				}

				taskGoodsList[1].transform.DOScale(new Vector3(1.8f, 1.8f, 1.8f), 0.4f).SetEase(Ease.InFlash).OnComplete(() => {
					if(isCompleteTask(1))
					{
						taskPapreListDashes[1].transform.DOScale(new Vector3(2.0f, 2.0f, 2.0f), 0.3f);
						resultGoals ++;
					}
					else
					{
						taskPapreListCrosses[1].transform.DOScale(new Vector3(2.0f, 2.0f, 2.0f), 0.3f);
						resultFails ++;
					}

					taskGoodsList[2].transform.DOScale(new Vector3(1.8f, 1.8f, 1.8f), 0.4f).SetEase(Ease.InFlash).OnComplete(() => {
						if(isCompleteTask(2))
						{
							taskPapreListDashes[2].transform.DOScale(new Vector3(2.0f, 2.0f, 2.0f), 0.3f);
							resultGoals ++;
						}
						else
						{
							taskPapreListCrosses[2].transform.DOScale(new Vector3(2.0f, 2.0f, 2.0f), 0.3f);
							resultFails ++;
						}

						taskGoodsList[3].transform.DOScale(new Vector3(1.8f, 1.8f, 1.8f), 0.4f).SetEase(Ease.InFlash).OnComplete(() => {
							if(isCompleteTask(3))
							{
								taskPapreListDashes[3].transform.DOScale(new Vector3(2.0f, 2.0f, 2.0f), 0.3f);
								resultGoals ++;
							}
							else
							{
								taskPapreListCrosses[3].transform.DOScale(new Vector3(2.0f, 2.0f, 2.0f), 0.3f);
								resultFails ++;
							}

							taskGoodsList[4].transform.DOScale(new Vector3(1.8f, 1.8f, 1.8f), 0.4f).SetEase(Ease.InFlash).OnComplete(() => {
								if(isCompleteTask(4))
								{
									taskPapreListDashes[4].transform.DOScale(new Vector3(2.0f, 2.0f, 2.0f), 0.3f);
									resultGoals ++;
								}
								else
								{
									taskPapreListCrosses[4].transform.DOScale(new Vector3(2.0f, 2.0f, 2.0f), 0.3f);
									resultFails ++;
								}

								if(taskGoodsList.Count == 6)
								{
									if(taskGoodsList[5] != null)
									{
										taskGoodsList[5].transform.parent = resultPapreListPlaceholders[5].transform;
										taskGoodsList[5].transform.localPosition = new Vector3(0, 0, 0);
										taskGoodsList[5].transform.localScale = new Vector3(0, 0, 0);
										taskGoodsList[5].transform.Rotate(new Vector3(0, 0, 0));

										taskGoodsList[5].transform.DOScale(new Vector3(1.8f, 1.8f, 1.8f), 0.4f).SetEase(Ease.InFlash).OnComplete(() => {
											taskPapreListCrosses[5].transform.DOScale(new Vector3(2.0f, 2.0f, 2.0f), 0.3f).SetEase(Ease.InFlash).OnComplete(() => {});
											resultFails ++;
											isResultCompleted = true;
										});
									}
								}
								else
								{
									isResultCompleted = true;
								}
							});
						});
					});
				});
			});
		}
		else
		{
			if(isResultCompleted)
			{
				gameState = GameStates.GameOver;
				if(resultGoals == 5 && resultFails == 0)
				{
					AudioController.PlaySound("applause");
				}
				finalGui.SetActive (true);
				finalMenuBtn.SetActive (true);
			}
		}
	}

	/*-------------------------------------------------------------------------------------*/

	float dist()
	{
		// Positive while the bounds marker is ahead of Peppa; it shrinks toward 0 as the shop
		// scrolls left.
		return gameBounds.transform.position.x - peppaTranasform.position.x;
	}

	void CheckOutScene()
	{
		
	}

	/// <summary>
	/// Matches by name, so any trolley good with the same name as the listed item counts.
	/// </summary>
	bool isCompleteTask (int taskIndex)
	{		
		foreach(var good in TrolleyController.Instance.goodsInTrolley)
		{
			if(taskGoodsList[taskIndex].name == good.name)
			{
				return true;
			}
		}

		return false;
	}

	/*----------------------------------- StateMachine functions ------------------------------------------*/

	void updateGameScale()
	{
		// x = maxPeppaDist * (1 - dist / maxScaleDist). At the start dist equals maxScaleDist,
		// giving 0; at half the distance x is 6.25. Above 9.0, when less than 28% of the run
		// remains, the scale animator starts.
		scalePeppa.transform.localPosition = new Vector3(maxPeppaDist - (dist()/maxScaleDist) * maxPeppaDist, 0 , -0.01f);
		if(scalePeppa.transform.localPosition.x > 9.0f)
		{
			GameScaleAnimator.enabled = true;
		}
	}
		
	/// <summary>
	/// Clears the collected paper marks and the four task and result flags, so showTask and
	/// showResult can run their first-call branches again.
	/// </summary>
	void releaseTaskResultScene()
	{
		taskPapreListDashes.Clear();
		taskPapreListQuestionMarks.Clear();
		taskPapreListCrosses.Clear();
		isTaskCompleted = false;
		isTaskStarted = false;
		isResultCompleted = false;
		isResultStarted = false;
	}

	void createCheckOutBeep()
	{
		// Invoked by method name every 2 s after a 2 s delay; the beep plays only near the end of
		// the run while Playing.
		InvokeRepeating("playCheckoutBeep",2,2);
	}

	/*---------------------------- Scene and gameplay functions ---------------------------------*/
	public void updateCheckOutPayed()
	{
		PayingController.Instance.payingGUIPayedMesh.text = payed.ToString();
		// An exact payment locks all money. After the transition and a 1-second delay, the result
		// paper returns and Hippo's picks are shown; ContinueResult shows George's once ResulttList
		// signals the end.
		if(payed == price)
		{			
			foreach(var money in PayingController.Instance.allMoney)
			{
				money.GetComponent<Collider2D>().enabled = false;
			}
			AudioController.PlaySound("applause");
			PayingController.Instance.payingPayedAndPriceBG.color = Color.green;
			PayingController.Instance.payingSignMesh.text = "=";
			PayingGame.SetActive(false);
			Camera.main.backgroundColor = new Color(0, 0, 0, 1.0f);
			setGameState(GameStates.Idle);
			SceneLoader.Instance.SimulateTransition(()  => {
				Camera.main.backgroundColor = new Color(0, 1, 1, 1);
				ShoppingGame.SetActive(true);
				finalGui.SetActive (false);

				DOVirtual.DelayedCall(1,() => {
					setGameState(GameStates.ShowingResult);		
					initResult();

					hippoList.ShowList();
					georgeList.ShowList();

					ShowResult("Hippo", hippoList, true);

				});
				
			});
		}
		else if(payed < price)
		{
			// Underpayment shows yellow with "<", and overpayment shows red with ">".
			payingPayedAndPriceBG.color = Color.yellow;
			PayingController.Instance.payingSignMesh.text = "<";
		}
		else if(payed > price)
		{
			payingPayedAndPriceBG.color = Color.red;
			PayingController.Instance.payingSignMesh.text = ">";
		}
	}

	/// <summary>
	/// While a bill is captured it follows the touch. Release is detected by a touch count of 0 or
	/// more than 1, and the bill's collider comes back on. If the bill is released off the plate,
	/// it moves back and its value is subtracted if it had been counted. If it is dropped on the
	/// plate, it is added only when the total stays within price. For example, with price 7 and 5
	/// paid, a 5 is rejected and a 2 brings the total to exactly 7.
	/// </summary>
	void updateActiveBill()
	{		
		if(isBillCaptured )
		{	
			if(activeBill != null)
			{
				activeBill.gameObject.transform.position = new Vector3(InputManager.Instance.GetTouchPosition().x ,
					InputManager.Instance.GetTouchPosition().y , 0);
			}

			if(Input.touchCount == 0 || Input.touchCount > 1)
			{	
				isBillCaptured = false;
				activeBill.GetComponent<Collider2D>().enabled = true;

				if(!payingPlate.GetComponent<Collider2D>().OverlapPoint(InputManager.Instance.GetTouchPosition()))
				{
					activeBill.moveBack();
					if(isBillOnThePlate(activeBill))
					{
						payed -= activeBill.value;
						PayingController.Instance.payingGUIPayedMesh.text = payed.ToString();
						moneyOnThePlate.Remove (activeBill);
					}
					activeBill = null;
				}
				else
				{
					if(activeBill.value == 1 || activeBill.value == 2)
					{
						// Values 1 and 2 use coin sounds and others use bill sounds; the int
						// Random.Range(1, 4) picks variant 1, 2 or 3.
						AudioController.PlaySound("CoinDrop_"+UnityEngine.Random.Range(1, 4).ToString());
					}
					else
					{
						AudioController.PlaySound("BillCount_"+UnityEngine.Random.Range(1, 4).ToString());
					}
					// A bill already on the plate is not counted twice when it is dropped there
					// again.
					if(!isBillOnThePlate(activeBill))
					{	
						if(payed + activeBill.value <= price)
						{
							payed += activeBill.value;
							PayingController.Instance.payingGUIPayedMesh.text = payed.ToString();
							moneyOnThePlate.Add(activeBill);
						}
						else
						{
							AudioController.ReleaseStreams();
							AudioController.PlaySound("hp");
							activeBill.moveBack();
						}
					}
					activeBill = null;
				}
				updateCheckOutPayed();
			}
		}
	}
		
	/// <summary>
	/// After a 2 s delay, plays Mom's closing line only if at least five task goods were found
	/// across both owners' lists.
	/// </summary>
	public void MomEndSays()
	{	
		if(countObjectOfTask >= 5)
		{
			TweenCallback callFunc = delegate()
			{		
				AudioController.ReleaseStreams();
				AudioController.PlaySound("mp_add_18");
			};

			DOVirtual.DelayedCall(2,callFunc);
		}
	}

	bool isBillOnThePlate(MoneyController bill)
	{
		foreach(var account in moneyOnThePlate)
		{
			if(account.Equals(bill))
			{
				return true;
			}
		}

		return false;
	}

	void playCheckoutBeep()
	{
		if(scalePeppa.transform.localPosition.x > 9.0f && gameState == GameStates.Playing)
		{
			AudioController.PlaySound("CheckoutCasa");
		}
	}


	public void SwitchGoerge(bool georgeBad)
	{
		georgeIsBadBoy = georgeBad;
	}

	public void ShowTaskState()
	{
		gameState = GameStates.ShowingTask;
	}


	/// <summary>
	/// Kills the pending autoplay before starting. Order matters: George's list uses the fixed
	/// shelves before clones are added, the checkout goes after the clones, and the progress
	/// marker's scale is measured from the final bounds. The voice lines play only for a good
	/// George.
	/// </summary>
	public void Go()
	{
		autoPlay.Kill();

		if(georgeIsBadBoy)
		{
			georgeInTrolley.BadSkin();
		}
		
		createGeorgeList();
		addExtraShelves();
		locateCheckOut();
		createCheckOutBeep();
		InitScalePeppa();
		initPlayersAnimators();

		pauseGUI.gameObject.SetActive(true);
		speedUpButton.SetActive(true);
		speedDownButton.SetActive(true);

		gameState = GameStates.Playing;
		AudioController.ReleaseStreams();
		if (!georgeIsBadBoy) {
			string[] audioPaths = {"mp_add_7", "mp_add_8"};
			AudioController.PlaySound(audioPaths, 0);
		}
	}

	// Use this for initialization
	public void Start () {
		// Init's case choice is based on ProjectInformation's game-process count, not on this open
		// count.
		countOfOpenGame = ProjectInformation.Instance.GetCountOfOpenGame ();
		tableShowed = false;

		Init ();

	}

	public void ShowResult(string personage,  ResulttList list, bool first = false){
		List<int> listResult = new List<int>();
		List<Sprite> sprites = new List<Sprite>();

		for(int i = 0 ; i < TrolleyController.Instance.goodsInTrolley.Count; i++)
		{
			// Each owner's picks are listed separately, with 1 marking a task item (one of the five,
			// not the extra that initResult appends). countObjectOfTask accumulates across both owners.
			if(TrolleyController.Instance.GetOwners[TrolleyController.Instance.goodsInTrolley[i]] == personage){
				sprites.Add(TrolleyController.Instance.goodsInTrolley[i].spriteRenderer.sprite);
				// GetRange(0, 5) leaves out the extra good that initResult appends, and it needs
				// at least five task goods.
				if(CheckTheContents(TrolleyController.Instance.goodsInTrolley[i].name, taskGoodsList.GetRange(0, 5))){
					listResult.Add(1);
					countObjectOfTask ++;
				}else
					listResult.Add(0);}}
		// sprites and listResult stay parallel: one entry per owned good, in trolley order.
		list.ShowResult(sprites, listResult, first);
	}



	/// <summary>
	/// Subscribed in OnEnable; acts only on the first good click after the object is created.
	/// </summary>
	void ClickGood(){
		if (!firstAction) {
			firstAction = true;
			// Никакой речи в первом дейстии в магазине.
			AudioController.ReleaseStreams();
		}
	}


	/// <summary>
	/// true scales the George switch panel in and initialises it; false goes straight to
	/// ShowingTask, skipping the choice.
	/// </summary>
	void ShowSwitchJeorge(bool showTable){
		if (showTable) {
			switchPanelGeorge.DOScale (Vector3.one,0.5f).OnComplete(() => {
				tableShowed = true;
				switchPanelGeorge.GetComponent<SwitchPersonge>().Init();
			});
		}else{			
			ShowTaskState();
		}
	}

	/// <summary>
	/// A stored count of 0 is treated as the first run and saved as 1. Unless free mode is
	/// complete, run 1 forces a good George, run 2 forces a bad one, and later runs show the switch
	/// panel. Shelves must exist before the task list, and the task list before the Dad list and
	/// task scene. Because Update only runs after Start returns, ShowingTask set here still sees a
	/// full task list.
	/// </summary>
	void Init(){		
		finalMenuBtn.SetActive(false);

		countObjectOfTask = 0;
		LanguageAudioInit();

		ShoppingGame.SetActive(true);
		PayingGame.SetActive(false);

		isBillCaptured = false;
		moneyOnThePlate.Clear();

		gameSpeed = 2.0f;

		resultGoals = 0;
		resultFails = 0;
		taskGoodsInTrolleyCount = 0;

		// The game-process count drives which George mode and panel Init chooses below.
		if (ProjectInformation.Instance.GetCountOfGameProcesses () == 0) {
			countOfGameProcesses = 1;
			ProjectInformation.Instance.SetCountOfGameProcesses (1);

		} else {
			countOfGameProcesses = ProjectInformation.Instance.GetCountOfGameProcesses ();

		}


		if (!SwitchPersonge.Instance.FreeModeIsComplate ()) {
			switch (countOfGameProcesses) {
			case 1:
				
				georgeIsBadBoy = false;
				ShowSwitchJeorge(false);
				// First Geargeis Good

				break;
			case 2:
				georgeIsBadBoy = true;
				ShowSwitchJeorge(false);

				break;
			default :
				// Show Switch
				ShowSwitchJeorge(true);

				break;
			}
		} else {


			ShowSwitchJeorge(true);
				}

		shop.transform.position = new Vector3 (0, 0, 0);

		AudioController.SetMusicVolume (0.3f);

		TrolleyController.Instance.init();

		initShelves();
		createTaskList();
		createDadList();
		initGUI();
		initTaskScene();

		AudioController.PlayMusic("Loop4song", null);

		cashierController.animator.SetBool("GameOver", false);
		cashierController.animator.enabled = true;
	}

	// Update is called once per frame
	public void Update () {
		// Only four states do work each frame; the others wait for a callback such as a
		// transition, delayed call or event to change gameState.
		switch (gameState) {
		case GameStates.Playing:

			updateCameraMovement();
			updateDad();
			updateGeorge();
			updateGameScale();

			break;
		case GameStates.Paused:
		
			break;
		case GameStates.ShowingTask:

			showTask();

			break;
		case GameStates.ShowingResult:

			showResult();

			break;
		case GameStates.CheckOutAnimatoin:

		
			break;
		case GameStates.GameOver:


			break;
		case GameStates.Paying:

			updateActiveBill();

			break;
		case GameStates.Idle:

			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Fired by ResulttList.EndResultShow after Hippo's list has been shown, to present George's
	/// picks in their own list.
	/// </summary>
	void ContinueResult(){
		ShowResult("George", georgeList, false);
	}

	/// <summary>
	/// Subscriptions to static events are paired with OnDisable so a disabled controller stops
	/// receiving good clicks and result-list events.
	/// </summary>
	public void OnEnable(){
		GoodController.ClickGood += ClickGood;
		ResulttList.EndResultShow += ContinueResult;
	}

	public void OnDisable(){
		GoodController.ClickGood -= ClickGood;
		ResulttList.EndResultShow -= ContinueResult;
	}
}
