/*
 * Fills a shelf with goods. Awake collects the placeholder children in hierarchy order, and
 * locateGoods creates one good per placeholder from the playground's prefab, parents it there, and
 * registers it on this shelf and in the playground's shared list.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShelveController : MonoBehaviour
{
	public List<Sprite> goodsSpritesList;
	public List<Sprite> goodsHeapsSpritesList;
	public List<GoodController> goodsOnShelve;

	public GameObject placeholderGroup;
	public PlaygroundController.ShelveTypes type;
	public SpriteRenderer spriteRederer;

	private List<GameObject> goodsPlaceHoldersList = new List<GameObject>();

	private void Awake()
	{

		foreach (Transform child in placeholderGroup.transform)
		{
			goodsPlaceHoldersList.Add(child.gameObject);
		}
	}

	public void locateGoods()
	{
		foreach (var goodPlaceholder in goodsPlaceHoldersList)
		{
			GameObject goodGO = Object.Instantiate(PlaygroundController.Instance.goodPrefab, transform.position, transform.rotation) as GameObject;
			GoodController goodController = goodGO.GetComponent<GoodController>();

			goodsOnShelve.Add(goodController);
			goodController.transform.parent = goodPlaceholder.transform;

			goodController.parentShelve = this;
			goodController.init();

			if (goodController.isHeap)
			{
				goodController.isShelvePiece = true;

			}

			// Vector3.back puts the good at its placeholder's origin, one unit toward negative z.
			goodController.transform.localPosition = Vector3.back;
			// The name is read from the sprite after init, so init must already have assigned one.
			goodController.name = goodController.spriteRenderer.sprite.name;
			goodController.adjustColliderSize();
			PlaygroundController.Instance.allGoodsList.Add(goodController);
		}
	}
}
