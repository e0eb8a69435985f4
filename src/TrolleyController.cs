/*
 * Manages a shopping trolley of up to six goods: each new good gets a random free placeholder slot
 * and is recorded with an owner string, and removed or evicted goods fly off with DOTween moves
 * that end in destruction. Three slot lists share state: TrolleyPlaceHolders holds every slot from
 * placeholdersGroup, while freePlaceHolders and filledPlaceHolders split those slots as goods
 * arrive and leave. Tapping the trolley toggles a UI view that moves goods onto
 * trolleyUIPlaceholders by index and freezes the playground. Closing the view puts goods back onto
 * filled slots and rebuilds the slot lists if the counts drift. init must run before use, and
 * release empties the lists.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using DG.Tweening.Plugins.Options;
using Random = UnityEngine.Random;

public class TrolleyController : InputBase
{
    /// <summary>
    /// Set in Awake, so the most recently awakened trolley is the one reachable here.
    /// </summary>
    public static TrolleyController Instance;

    /// <summary>
    /// Upper bound checked by isHasRoom, so a seventh good finds no room.
    /// </summary>
    private int maxCapacity = 6;
    /// <summary>
    /// Slots that getFreePlaceHolder can hand out; init fills this list from the children of
    /// placeholdersGroup.
    /// </summary>
    private List<GameObject> freePlaceHolders = new List<GameObject>();

    /// <summary>
    /// Slots that hold a good; moveGoodsFromUIToTrolley pairs them with goodsInTrolley by list
    /// index.
    /// </summary>
    private List<GameObject> filledPlaceHolders = new List<GameObject>();

    /// <summary>
    /// Every trolley slot in child order, used as the reference set when the slot lists are
    /// rebuilt.
    /// </summary>
    private List<GameObject> TrolleyPlaceHolders = new List<GameObject>();
    public List<GoodController> goodsInTrolley;
    /// <summary>
    /// Maps each good to the owner string passed to addToTrolley; it stays null until init runs.
    /// </summary>
    private Dictionary<GoodController, string> goodsAndOwner;
    public GameObject placeholdersGroup;
    public GameObject trolleyUIPlaceholdersGroup;
    public List<GameObject> trolleyUIPlaceholders;
    /// <summary>
    /// Overflow parent returned when the trolley is full or already holds a good of the same name;
    /// release destroys its children.
    /// </summary>
    public Transform extraPlaceholder;
    /// <summary>
    /// A tap inside this area leaves the open UI alone, while a tap outside it closes the UI in
    /// Update.
    /// </summary>
    public BoxCollider2D closeUIZone;

    public bool isNoRoomInTrolley { get; set; } = false;

    public Dictionary<GoodController, string> GetOwners => goodsAndOwner;
    public bool isUiOpened { get; private set; }

    private void Awake()
    {
        Instance = this;
    }


    /// <summary>
    /// Pauses the tweens of every good and disables the trolley collider so taps are ignored.
    /// </summary>
    public void freeze()
    {
        foreach (GoodController item in goodsInTrolley)
            if (item != null)
                item.transform.DOPause();
        GetComponent<Collider2D>().enabled = false;
    }

    /// <summary>
    /// Kills the paused tweens instead of resuming them, then snaps the goods back into their slots
    /// and re-enables tapping.
    /// </summary>
    public void defrost()
    {
        foreach (GoodController item in goodsInTrolley)
            if (item != null)
                item.transform.DOKill();

        moveGoodsFromUIToTrolley();
        GetComponent<Collider2D>().enabled = true;
    }

    /// <summary>
    /// Removes a good and hands back the placeholder that held it.
    /// </summary>
    public void freePlaceHolder(GoodController item)
    {
        if (item == null) return;
        // The slot is read here because the good is reparented further down.
        var holder = item.transform.parent.gameObject;

        // RemoveAt inside this forward loop shifts later items down, and the bounds check guards
        // the index after a removal.
        for (int i = 0; i < goodsInTrolley.Count; i++)
            if (i < goodsInTrolley.Count && goodsInTrolley[i] != null && goodsInTrolley[i].Equals(item))
            {
                goodsAndOwner.Remove(goodsInTrolley[i]);
                goodsInTrolley.RemoveAt(i);
            }

        // Detaching the good empties the slot, and the fly-out then happens in playground space.
        item.transform.parent = PlaygroundController.Instance.gameObject.transform;

        // A slot returns to the free list only if it was listed as filled, so a good parented to
        // extraPlaceholder does not add that parent to the list.
        if (filledPlaceHolders.Remove(holder)) freePlaceHolders.Add(holder);


        // Both axes tween for 0.1 s toward local (-10, 10); completion of the Y tween destroys the
        // good, and SetLink ties both tweens to the trolley's lifetime.
        item.transform.DOLocalMoveX(-10, .1f).SetLink(gameObject);
        item.transform.DOLocalMoveY(10, .1f).SetLink(gameObject).OnComplete(() =>
        {
            if (item == null) return;
            Destroy(item.gameObject);
            item.boxCollder2d.enabled = true;
        });
        // For the first task entry with the same name, the dash is hidden, the in-trolley count
        // drops by one and completion is rechecked.
        for (int i = 0; i < PlaygroundController.Instance.taskGoodsList.Count; i++)
            if (PlaygroundController.Instance.taskGoodsList[i].name == item.name)
            {
                PlaygroundController.Instance.taskDashesList[i].transform.localScale = new Vector3(0, 0, 0);
                PlaygroundController.Instance.taskGoodsInTrolleyCount -= 1;
                PlaygroundController.Instance.checkIfTaskComplete();

                break;
            }

        // toggleUI flips the current state, so with the UI open an emptied trolley closes it.
        if (goodsInTrolley.Count == 0)
            toggleUI();
    }

    /// <summary>
    /// Picks a parent for a new good: a full trolley follows the playground's fullTrolleyAction, a
    /// duplicate name gets extraPlaceholder, and otherwise a random free slot moves to the filled
    /// list.
    /// </summary>
    public GameObject getFreePlaceHolder(GoodController similar)
    {
        if (!isHasRoom())
        {
            switch (PlaygroundController.Instance.TrolleyControl)
            {
                case PlaygroundController.fullTrolleyAction.PopOutFirst:
                {
                    // PopOutFirst evicts the oldest good and hands its slot to the caller; the
                    // slot stays in filledPlaceHolders for the new good.
                    var firstHolder = goodsInTrolley[0].transform.parent.gameObject;
                    goodsInTrolley[0].transform.parent = transform;
                    var firstGood = goodsInTrolley[0];
                    goodsAndOwner.Remove(firstGood);


                    // The evicted good moves in world space to x -5 and y 10 over 0.5 s and is
                    // destroyed when the move ends.
                    firstGood.transform.DOMoveX(-5, .5f).SetLink(gameObject);
                    firstGood.transform.DOMoveY(10, .5f).SetLink(gameObject).OnComplete(() =>
                    {
                        Destroy(firstGood.gameObject);
                    });
                    goodsInTrolley.RemoveAt(0);
                    return firstHolder;
                }
                // PutBack and every other action send the good to the overflow spot.
                case PlaygroundController.fullTrolleyAction.PutBack:
                    return extraPlaceholder.gameObject;
                default:
                    return extraPlaceholder.gameObject;
            }
        }

        // A good with the same name already inside keeps a second copy out of the slots.
        foreach (GoodController item in goodsInTrolley)
            if (item != null && similar.name == item.name)
                return extraPlaceholder.gameObject;
        // Integer Random.Range excludes its upper bound, so with 4 free slots the index is 0 to 3.
        var randomIndex = Random.Range(0, freePlaceHolders.Count);
        filledPlaceHolders.Add(freePlaceHolders[randomIndex]);
        var holder = freePlaceHolders[randomIndex];
        freePlaceHolders.RemoveAt(randomIndex);
        return holder;
    }

    /// <summary>
    /// Records the good and its owner only while the trolley is below capacity; Dictionary.Add
    /// throws if the good is already a key.
    /// </summary>
    public void addToTrolley(GoodController obj, string owner)
    {
        if (isHasRoom())
        {
            goodsInTrolley.Add(obj);
            goodsAndOwner.Add(obj, owner);
        }
    }

    public bool isHasRoom()
    {
        return goodsInTrolley.Count < maxCapacity;
    }

    /// <summary>
    /// Kills earlier tweens first so they don't fight the new ones, then tweens each good for 0.3 s
    /// to the UI slot with the same index.
    /// </summary>
    public void moveGoodsFromTrolleyToUI()
    {
        foreach (GoodController item in goodsInTrolley)
            if (item != null)
                item.transform.DOKill();
        for (int i = 0; i < goodsInTrolley.Count; i++)
            if (goodsInTrolley[i] != null)
            {
                // The interface layer set here is switched back to Default by
                // moveGoodsFromUIToTrolley.
                goodsInTrolley[i].GetComponent<SpriteRenderer>().sortingLayerName = "interface";
                goodsInTrolley[i].transform.DORotate(Vector3.zero, .3f);
                goodsInTrolley[i].transform.DOMove(
                    new Vector3(trolleyUIPlaceholders[i].transform.position.x,
                        trolleyUIPlaceholders[i].transform.position.y, 0), .3f);
            }
    }

    /// <summary>
    /// Goods return to slots by list index, so good i goes to filled slot i, and goods beyond the
    /// filled count stay where they are.
    /// </summary>
    public void moveGoodsFromUIToTrolley()
    {
        for (int i = 0; i < goodsInTrolley.Count; i++)
            if (goodsInTrolley[i] != null && i < filledPlaceHolders.Count && i < goodsInTrolley.Count &&
                filledPlaceHolders[i] != null)
            {
                goodsInTrolley[i].transform.parent = filledPlaceHolders[i].transform;
                goodsInTrolley[i].transform.DOLocalMove(Vector3.zero, .3f);
                // Integer Range gives each good a tilt of 0 to 69 degrees.
                goodsInTrolley[i].transform.DORotate(new Vector3(0, 0, Random.Range(0, 70)), .3f);
                goodsInTrolley[i].GetComponent<SpriteRenderer>().sortingLayerName = "Default";
            }
    }

    public void setTouchGoodsInTrolley(bool state)
    {
        foreach (GoodController item in goodsInTrolley)
            if (item != null)
                item.GetComponent<Collider2D>().enabled = state;
    }

    /// <summary>
    /// Affects every good in the playground, not only the goods in the trolley.
    /// </summary>
    public void setTouchAllGoods(bool state)
    {
        foreach (GoodController item in PlaygroundController.Instance.allGoodsList)
            if (item != null)
                item.GetComponent<Collider2D>().enabled = state;
    }

    /// <summary>
    /// Walks backward so RemoveAt skips no entry, keeping only the animated objects still in the
    /// trolley.
    /// </summary>
    private void updateAnimatedList()
    {
        for (int i = PlaygroundController.Instance.animatedObjects.Count - 1; i >= 0; i--)
            if (!goodsInTrolley.Contains(PlaygroundController.Instance.animatedObjects[i]))
                PlaygroundController.Instance.animatedObjects.RemoveAt(i);
    }

    private void updateTaskList()
    {
        if (goodsInTrolley.Count == 0)
            foreach (GameObject item in PlaygroundController.Instance.taskDashesList) item.transform.localScale = Vector3.zero;
    }

    /// <summary>
    /// Resyncs slot bookkeeping: it first frees filled slots that have no child, then reparents
    /// goods to the first slots in order if the good count and filled-slot count still differ.
    /// </summary>
    private void CheckIfGoodsCountNotEqualPlacehldrs()
    {
        //Fixing free Placeholders
        for (int i = filledPlaceHolders.Count - 1; i >= 0; i--)
            if (filledPlaceHolders[i].transform.childCount == 0)
            {
                freePlaceHolders.Add(filledPlaceHolders[i]);
                filledPlaceHolders.RemoveAt(i);
            }

        // Example with 3 goods and 2 filled slots: the lists reset, goods 0 to 2 go to slots 0 to
        // 2, and at the last good indices 2, 1 and 0 are removed from the free list.
        if (goodsInTrolley.Count != filledPlaceHolders.Count)
        {
            filledPlaceHolders.Clear();
            freePlaceHolders.Clear();

            foreach (GameObject item in TrolleyPlaceHolders) freePlaceHolders.Add(item);
            for (int i = 0; i < goodsInTrolley.Count; i++)
            {
                print("i=" + i);

                if (goodsInTrolley[i] != null)
                {
                    goodsInTrolley[i].transform.parent = TrolleyPlaceHolders[i].transform;
                    goodsInTrolley[i].transform.DOLocalMove(new Vector3(0, 0, 0), .3f);
                    goodsInTrolley[i].transform.DORotate(new Vector3(0, 0, Random.Range(0, 70)), .3f);
                    goodsInTrolley[i].GetComponent<SpriteRenderer>().sortingLayerName = "Default";
                    filledPlaceHolders.Add(freePlaceHolders[i]);
                    if (i == goodsInTrolley.Count - 1)
                        for (int j = i; j >= 0; j--)
                            if (j < freePlaceHolders.Count)
                                freePlaceHolders.RemoveAt(j);
                }
            }
        }
    }

    /// <summary>
    /// Opens or closes the trolley UI, turning off collider and touch first and turning them back
    /// on after a 0.4 s delayed call so taps during the 0.3 s tweens are ignored.
    /// </summary>
    public void toggleUI()
    {
        GetComponent<Collider2D>().enabled = false;
        PlaygroundController.Instance.fullGui.transform.localScale = new Vector3(0, 0, 0);

        //Checks for destoyed objects in trolley
        for (int i = goodsInTrolley.Count - 1; i >= 0; i--)
            if (goodsInTrolley[i] == null)
                goodsInTrolley.RemoveAt(i);

        switch (isUiOpened)
        {
            // Opening counts as done only after 0.4 s and only if goods remain; until then
            // isUiOpened stays false.
            case false:
                PlaygroundController.Instance.isTouchEnabled = false;
                DOVirtual.DelayedCall(.4f, () =>
                {
                    if (goodsInTrolley.Count != 0) //Fix in playtests
                    {
                        isUiOpened = true;
                        GetComponent<Collider2D>().enabled = true;
                        PlaygroundController.Instance.isTouchEnabled = true;
                    }

                    setTouchGoodsInTrolley(true);
                }).SetLink(gameObject);

                PlaygroundController.Instance.fullGui.SetActive(false);
                PlaygroundController.Instance.pauseGUI.gameObject.SetActive(false);
                setTouchAllGoods(false);
                updateTaskList();

                PlaygroundController.Instance.checkIfTaskComplete();

                moveGoodsFromTrolleyToUI();

                AudioController.PlaySound("buublePop");

                // The background pops to scale (0.9, 0.7) with an OutBack ease, and goods become
                // tappable again when it completes.
                PlaygroundController.Instance.trolleyUIBackground.transform
                    .DOScale(new Vector3(0.9f, 0.7f, 0), 0.3f).SetEase(Ease.OutBack).OnComplete(() =>
                    {
                        setTouchGoodsInTrolley(true);
                    }).SetLink(gameObject);

                PlaygroundController.Instance.setGameState(PlaygroundController.GameStates.PlayingOpenUi);
                PlaygroundController.Instance.freezeWorld();
                PlaygroundController.Instance.hideGoToChekOutButton();
                break;
            // Closing marks the UI closed at once, so an Update tap during the tweens cannot
            // toggle it again.
            case true:
            {
                isUiOpened = false;
                PlaygroundController.Instance.isTouchEnabled = false;
                DOVirtual.DelayedCall(.4f, () =>
                {
                    if (goodsInTrolley.Count != 0) GetComponent<Collider2D>().enabled = true; //Fix in playtests
                    PlaygroundController.Instance.isTouchEnabled = true;
                });

                // Runs just before touch returns at 0.4 s and drops animated entries whose goods
                // have left the trolley.
                DOVirtual.DelayedCall(.35f, () => { updateAnimatedList(); });
                setTouchGoodsInTrolley(false);
                PlaygroundController.Instance.pauseGUI.gameObject.SetActive(true);

                PlaygroundController.Instance.defrostWorld();
                // Order matters: goods return to filled slots by index first, and the rebuild that
                // follows corrects any count mismatch.
                moveGoodsFromUIToTrolley();
                CheckIfGoodsCountNotEqualPlacehldrs();
                updateTaskList();

                PlaygroundController.Instance.checkIfTaskComplete();

                PlaygroundController.Instance.trolleyUIBackground.transform.DOScale(new Vector3(0, 0, 0), .3f).SetLink(gameObject)
                    .OnComplete(() =>
                    {
                        PlaygroundController.Instance.fullGui.SetActive(false);
                        setTouchAllGoods(true);
                    });

                // The two character transforms slide back to local y 0, and any exception is
                // caught and logged so closing continues.
                try
                {
                    PlaygroundController.Instance.dadTranasform.DOLocalMoveY(0, .2f).SetLink(gameObject);
                    PlaygroundController.Instance.georgeTranasform.DOLocalMoveY(0, .2f).SetLink(gameObject);
                }
                catch
                {
                    print("dad and George transforms Motherfuckerss!!");
                }

                PlaygroundController.Instance.setGameState(PlaygroundController.GameStates.Playing);
                break;
            }
        }
    }

    /// <summary>
    /// A tap toggles the UI only when the trolley holds goods, and true is returned either way.
    /// </summary>
    public override bool OnTouchDown(Vector2 point)
    {
        if (goodsInTrolley.Count > 0) toggleUI();
        return true;
    }

    /// <summary>
    /// Builds the owner dictionary and collects UI and trolley slots from the children of the two
    /// groups, leaving the trolley collider disabled.
    /// </summary>
    public void init()
    {
        goodsAndOwner = new Dictionary<GoodController, string>();
        foreach (Transform item in trolleyUIPlaceholdersGroup.transform) trolleyUIPlaceholders.Add(item.gameObject);

        foreach (Transform item in placeholdersGroup.transform)
        {
            freePlaceHolders.Add(item.gameObject);
            TrolleyPlaceHolders.Add(item.gameObject);
        }

        GetComponent<Collider2D>().enabled = false;
        isUiOpened = false;
        isNoRoomInTrolley = false;
        PlaygroundController.Instance.isTouchEnabled = true;
    }

    /// <summary>
    /// Destroys goods in the trolley and in the overflow spot and empties the slot lists, so init
    /// must run again before reuse.
    /// </summary>
    public void release()
    {
        foreach (GoodController item in goodsInTrolley) Destroy(item.gameObject);
        foreach (Transform item in extraPlaceholder.gameObject.transform) Destroy(item.gameObject);

        goodsInTrolley.Clear();
        freePlaceHolders.Clear();
        filledPlaceHolders.Clear();
        TrolleyPlaceHolders.Clear();
    }

    /// <summary>
    /// While the UI is open, any touch or mouse click whose pointer lies outside closeUIZone closes
    /// it.
    /// </summary>
    private void Update()
    {
        if ((Input.touchCount > 0 || Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1)) &&
            !closeUIZone.OverlapPoint(Camera.main.ScreenToWorldPoint(Input.mousePosition)) && isUiOpened)
        {
            toggleUI();
        }
    }
}
