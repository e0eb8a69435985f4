/*
 * Handles a tapped shop good, which flies in a DOTween arc into a free trolley slot, is counted
 * against the task list, and can fly back to the shelf. init must run after parentShelve is set
 * and while the good still sits under its shelf placeholder, since it records that parent as the
 * return spot. OnTouchDown gates input by game state and calls touchAction. touchAction either
 * removes a good while the trolley UI is open or sends this good, or a spawned copy for a heap,
 * through moveToFreePlacHolder. The shared lists live in the PlaygroundController and
 * TrolleyController singletons.
 */
using DG.Tweening;
using UnityEngine;

public class GoodController : InputBase
{
	/// <summary>
	/// True for fruit, vegetable and bottle shelves, set by init; a heap is never sent itself, only
	/// a spawned single copy.
	/// </summary>
	public bool isHeap { get; private set; }
	public ShelveController parentShelve { get; set; }
	/// <summary>
	/// This is the parent at the time init ran; moveBackOnShelve returns the good here.
	/// </summary>
	public Transform originPlaceHolder { get; private set; }
	public SpriteRenderer spriteRenderer { get; private set; }
	public BoxCollider2D boxCollder2d { get; private set; }
	public bool isShelvePiece;
	/// <summary>
	/// Invoked by OnTouchDown without a null check, so a handler has to be attached before goods
	/// are touched during play.
	/// </summary>
	public static System.Action ClickGood;
	private PlaygroundController.Players owner;
	public PlaygroundController.Players Owner {
		get {
			return this.owner;
		}
	}

	void Awake() {
		spriteRenderer = GetComponent<SpriteRenderer> ();
	}

	/// <summary>
	/// Only when a shelf is set does init choose isHeap and a random sprite for an unassigned
	/// renderer. Integer Random.Range excludes the upper bound, so a list of 4 gives indices 0 to
	/// 3, and an empty list gives an out-of-range index.
	/// </summary>
	public void init()
	{
		spriteRenderer = GetComponent<SpriteRenderer> ();
		boxCollder2d = GetComponent<BoxCollider2D> ();
		originPlaceHolder = this.transform.parent;
		if (this.parentShelve != null) {
			switch (this.parentShelve.type) {
				
			case PlaygroundController.ShelveTypes.Fruits:
			case PlaygroundController.ShelveTypes.Vegetables:
				isHeap = true;
				if (this.spriteRenderer.sprite == null) {
					this.spriteRenderer.sprite = this.parentShelve.goodsHeapsSpritesList [Random.Range (0, this.parentShelve.goodsHeapsSpritesList.Count)];
				}
					// Fruit and vegetable heaps draw at sorting order 0, below returned goods at 2
					// and flying goods at 5.
					this.spriteRenderer.sortingOrder = 0;

				break;
			case PlaygroundController.ShelveTypes.Bottles:
				{
					isHeap = true;
					if (this.spriteRenderer.sprite == null)
						this.spriteRenderer.sprite = this.parentShelve.goodsHeapsSpritesList [Random.Range (0, this.parentShelve.goodsHeapsSpritesList.Count)];
				}
				break;
				
				
			case PlaygroundController.ShelveTypes.Garden:
			case PlaygroundController.ShelveTypes.Toys:
			case PlaygroundController.ShelveTypes.Shoes:
			case PlaygroundController.ShelveTypes.Other:
				{
					isHeap = false;
					if (this.spriteRenderer.sprite == null)
						this.spriteRenderer.sprite = this.parentShelve.goodsSpritesList [Random.Range (0, this.parentShelve.goodsSpritesList.Count)];
				}
            	break;
            default:
                break;
            
			}

		}

	}

	/// <summary>
	/// freeze, defrost and killTweens act on every DOTween tween whose target is this transform.
	/// </summary>
	public void freeze()
	{
		DOTween.Pause (transform);
	}

	public void defrost()
	{
		DOTween.Play (transform);
	}

	public void killTweens()
	{
		DOTween.Kill (transform);
	}
	public void desrtoy()
	{
		Destroy (this.gameObject);
	}
	/// <summary>
	/// Fits the collider to the sprite's local bounds, centred; e.g. a 1.2 by 0.8 sprite gives a
	/// 1.2 by 0.8 box. Needs init first for the collider reference.
	/// </summary>
	public void adjustColliderSize()
	{
		Vector2 newSize = spriteRenderer.sprite.bounds.size;
		boxCollder2d.size = newSize;
		boxCollder2d.offset = Vector2.zero;
	}

	/// <summary>
	/// Reparents obj to its recorded placeholder and tweens it to local zero and zero rotation over
	/// 0.5 s; on arrival the first matching entry leaves animatedObjects.
	/// </summary>
	public void moveBackOnShelve(GoodController obj)
	{
		if (obj != null) {
			obj.transform.parent = obj.originPlaceHolder.transform;
			try {
				obj.transform.DORotate (Vector3.zero, 0.5f);
			} catch { 
				print ("DoTween error!!!!");
			}

			// Copies tagged heap in touchAction are destroyed on arrival, since the heap itself
			// never left the shelf.
			if (obj.tag == "heap") {
				obj.transform.DOLocalMove (Vector3.zero, 0.5f).OnComplete (delegate() {
					for (int i = 0; i < PlaygroundController.Instance.animatedObjects.Count; i++) {
						if (PlaygroundController.Instance.animatedObjects [i].Equals (obj)) {
							PlaygroundController.Instance.animatedObjects.RemoveAt (i);
							break;
						}
					}
					Destroy (obj.gameObject);
				});
			} else {
				obj.transform.DOLocalMove (Vector3.zero, 0.5f).OnComplete (delegate() {
					for (int i = 0; i < PlaygroundController.Instance.animatedObjects.Count; i++) {
						if (PlaygroundController.Instance.animatedObjects [i].Equals (obj)) {
							PlaygroundController.Instance.animatedObjects.RemoveAt (i);
							break;
						}
					}
					obj.spriteRenderer.sortingOrder = 2;
					obj.boxCollder2d.enabled = true;
				});
			
				// Added back to the tappable list at once, while the collider is only re-enabled
				// when the move ends.
				PlaygroundController.Instance.allGoodsList.Add (obj);
			}
		}

	}
	/// <summary>
	/// Sends obj to a trolley slot: the collider is off for the flight, the good joins
	/// animatedObjects and is drawn at sorting order 5.
	/// </summary>
	public void moveToFreePlacHolder(GoodController obj, string owner)
	{
		
		obj.boxCollder2d.enabled = false;

		Transform place = TrolleyController.Instance.getFreePlaceHolder (obj).transform;
		obj.transform.parent = place.transform;
		// addToTrolley is skipped for a slot named EXTRA, and after the landing bounce such a good
		// is sent back to the shelf.
		if (place.name != "EXTRA") {
			TrolleyController.Instance.addToTrolley (obj, owner);
		}
		PlaygroundController.Instance.animatedObjects.Add (obj);
		obj.transform.DORotate (new Vector3 (0, 0, Random.Range (-180, 180)), 1f);
		// Only z snaps to the slot. x moves over 1 s while y rises to one unit above this good for
		// 0.5 s, then drops with InBack for 0.5 s, so both finish together.
		obj.transform.position = new Vector3 (obj.transform.position.x, obj.transform.position.y,place.transform.position.z);
		obj.transform.DOMoveX (place.position.x, 1f);
		obj.transform.DOMoveY (this.transform.position.y+1, 0.5f).OnComplete(delegate() {
			obj.transform.DOMoveY (place.position.y, 0.5f).SetEase(Ease.InBack).OnComplete(delegate() {
				// On landing the trolley dips 0.1 down and back in 0.04 s each, with the hit sound
				// between.
				TrolleyController.Instance.transform.DOLocalMoveY(-0.1f,0.04f).OnComplete(delegate() {	
					AudioController.PlaySound ("GoodHitsTheTrolley");
					TrolleyController.Instance.transform.DOLocalMoveY(0,0.04f).OnComplete(delegate() {
						if(obj.transform.parent.gameObject.name=="EXTRA")
							moveBackOnShelve(obj);
					});
				});
			});
		});
			
		obj.GetComponent<SpriteRenderer> ().sortingOrder = 5;
	}

	public void touchAction(string owner)
	{
		
		// A full trolley pops the full popup to 1.5 in 0.2 s and back to 0 after a 0.3 s delay;
		// the method still goes on.
		if (!TrolleyController.Instance.isHasRoom () && !TrolleyController.Instance.isUiOpened) {
			PlaygroundController.Instance.fullGui.SetActive (true);
			PlaygroundController.Instance.fullGui.transform.DOScale (new Vector3(1.5f,1.5f,1), 0.2f).SetEase(Ease.OutBack).OnComplete(delegate() {
				PlaygroundController.Instance.fullGui.transform.DOScale (new Vector3(0,0,1),0.2f).SetDelay(0.3f);
			});	

		}
		// While the trolley UI is open, a tap removes this good from the trolley instead of
		// sending it.
		if (TrolleyController.Instance.isUiOpened) {
			TrolleyController.Instance.freePlaceHolder (this);
			AudioController.PlaySound ("Throw_1");
			return;
		
		}

		if (TrolleyController.Instance.goodsInTrolley.Count == 0) {
			DOVirtual.DelayedCall (0.4f, () => {
				TrolleyController.Instance.GetComponent<Collider2D>().enabled = true;
			});
		
		}
        // Heaps stay on the shelf; a single good sprite named like the heap sprite is spawned and
        // sent instead. If no name matches, nothing is sent and the spawned copy is destroyed.
        if (isHeap)
        {
            // instantiate half-empty GroceryGO
            GameObject go = Instantiate(PlaygroundController.Instance.goodPrefab, this.transform.position, this.transform.rotation) as GameObject;
            GoodController good = go.GetComponent<GoodController>();
            go.transform.parent = gameObject.transform;
            // The copy has no parentShelve, so init only caches components and isHeap stays false
            // for it.
            good.init();
            foreach (Sprite sprite in parentShelve.GetComponent<ShelveController>().goodsSpritesList)
            {
                // The heap sprite and the single good sprite are paired by equal names.
                if (spriteRenderer.sprite.name == sprite.name)
                {

                    good.spriteRenderer.sprite = sprite;
                    good.adjustColliderSize();
                    go.name = good.spriteRenderer.sprite.name;
                    go.tag = "heap";
                    // taskGoodsList and taskDashesList are read with the same index, so they must
                    // stay aligned; the matching dash scales in to 1.
                    for (int i = 0; i < PlaygroundController.Instance.taskGoodsList.Count; i++)
                    {
                        if (go.name == PlaygroundController.Instance.taskGoodsList[i].name)
                        {
                            if (TrolleyController.Instance.isHasRoom())
                            {
                                // The task count rises only when there is room and no trolley good
                                // has this name yet; the check runs before moveToFreePlacHolder is
                                // called.
                                bool alreadyInTruckHas = false;
                                PlaygroundController.Instance.taskDashesList[i].transform.DOScale(Vector3.one, 0.4f).SetEase(Ease.OutBack);

                                foreach (GoodController item in TrolleyController.Instance.goodsInTrolley)
                                {
                                    if (item != null && go.name == item.name)
                                        alreadyInTruckHas = true;
                                }

                                if (!alreadyInTruckHas)
                                {
                                    DOVirtual.DelayedCall(1, () => {
                                        
                                    });
                                    // Every task entry with this name counts once, so a name
                                    // listed twice in the task adds 2.
                                    foreach (GoodController item in PlaygroundController.Instance.taskGoodsList)
                                    {
                                        if (item != null && item.name == go.name)
                                        {
                                            PlaygroundController.Instance.taskGoodsInTrolleyCount += 1;
                                            PlaygroundController.Instance.checkIfTaskComplete();
                                        }
                                    }

                                }
                            }
                            // The task icon pulses to 3 and back to 1 over 0.5 s each, even when
                            // the trolley is full. The callback reads i when it runs, and the
                            // break keeps i at this index.
                            PlaygroundController.Instance.taskGoodsList[i].transform.DOScale(new Vector3(3, 3, 0), 0.5f).OnComplete(delegate ()
                            {
                                PlaygroundController.Instance.taskGoodsList[i].transform.DOScale(new Vector3(1, 1, 0), 0.5f);
                            });
                            break;
                        }
                    }
                    moveToFreePlacHolder(good, owner);
                    return;

                }
            }
            // Reached only when no single good sprite matches the heap's sprite name.
            Destroy(go);

        }
        else
        {
            
            for (int i = 0; i < PlaygroundController.Instance.taskGoodsList.Count; i++)
            {
                if (gameObject.name == PlaygroundController.Instance.taskGoodsList[i].name)
                {
                    
                    if (TrolleyController.Instance.isHasRoom())
                    {
                        bool alreadyInTruckHas = false;
                        PlaygroundController.Instance.taskDashesList[i].transform.DOScale(Vector3.one, 0.4f).SetEase(Ease.OutBack);
                        foreach (GoodController item in TrolleyController.Instance.goodsInTrolley)
                        {
                            if (item != null && gameObject.name == item.name)
                            {
                                alreadyInTruckHas = true;
                                break;
                            }
                        }
                        if (!alreadyInTruckHas)
                        {
                            DOVirtual.DelayedCall (1f, () =>{
							});
                            foreach (GoodController item in PlaygroundController.Instance.taskGoodsList)
                            {
                                if (item.name == name)
                                {
                                    PlaygroundController.Instance.taskGoodsInTrolleyCount += 1;
                                    PlaygroundController.Instance.checkIfTaskComplete();
                                }
                            }


                        }
                    }
                    PlaygroundController.Instance.taskGoodsList[i].transform.DOScale(new Vector3(3, 3, 0), 0.5f).OnComplete(delegate() {
                        PlaygroundController.Instance.taskGoodsList[i].transform.DOScale(new Vector3(1, 1, 0), 0.5f);
                    });


                    break;
                }
            }
            // The good leaves allGoodsList before flying; moveBackOnShelve adds it back if it
            // returns.
            PlaygroundController.Instance.removeObjectFromList (this,PlaygroundController.Instance.allGoodsList);
            moveToFreePlacHolder(this,owner);
            return;
        }
	}

	/// <summary>
	/// During Playing, and only if this good is not already in the trolley, it fires ClickGood and
	/// speaks the good's name. The tap action runs in Playing or PlayingOpenUi when touch is
	/// enabled, with owner Hippo. The touch is always reported as handled.
	/// </summary>
	public override bool OnTouchDown(Vector2 point)
	{
		bool alreadyInTruckHas = false;
		foreach (GoodController item in TrolleyController.Instance.goodsInTrolley) {
			if (this.Equals (item))
				alreadyInTruckHas = true;
		}
		if(PlaygroundController.Instance.gameState == PlaygroundController.GameStates.Playing && !alreadyInTruckHas){
			ClickGood();
			AudioController.PlayStream(PlaygroundController.Instance.speach,  LanguageAudio.GetSoundByName(gameObject.name, true),  false);
		}
		if (PlaygroundController.Instance.gameState == PlaygroundController.GameStates.Playing || PlaygroundController.Instance.gameState == PlaygroundController.GameStates.PlayingOpenUi) {

			if (PlaygroundController.Instance.isTouchEnabled)
				touchAction ("Hippo");
			
		}
		
		return true;

	}
  

}
