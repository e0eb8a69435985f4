/*
 * Hides itself in Start, and its click action does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

namespace FenveFen {
public class RestorePurchaseButton : ButtonClickHandler {

	void Start()
		{
			gameObject.SetActive (false);
		}

		private void Action()
		{
		}

	protected override void OnButtonClick() {
		Action();
	} 
}
}
