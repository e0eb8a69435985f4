using System;
using UnityEngine;

public class ConfirmButtons : MonoBehaviour {
	public static Action Back;
	public void ClickNo()
	{
		// Back is a static Action with no default, so this throws when nothing is subscribed.
		Back ();
	}
	public void ClickYes()
	{
	}

	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
