using UnityEngine;

public class CheckoutTableVisibility : MonoBehaviour {
	public PlaygroundController.GameStates state;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// Hides the small banner only in the Playing and CheckOutAnimatoin states; in any other state
	/// the banner is left as it is.
	/// </summary>
	void OnBecameVisible()
	{
		state = PlaygroundController.Instance.GetGameState;
		switch (state) {
		case PlaygroundController.GameStates.Playing:
		case PlaygroundController.GameStates.CheckOutAnimatoin:
			ManagerGoogle.Instance.HideSmallBanner (true);
			break;
		}
	}
}
