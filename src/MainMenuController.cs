using UnityEngine;
using DG.Tweening;

/// <summary>
/// Holds only a music clip name; the menu animation and music start in MenuController.Init.
/// </summary>
public class MainMenuController : MonoBehaviour {

    string BackMusic = "GameBackground";

	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	
	}

}
