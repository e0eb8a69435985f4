/*
 * Drives one character's Animator through named bool parameters and plays that character's sounds,
 * choosing by characterType. The random action methods first reset the character to idle and then
 * may start a laugh on a dice roll. beep also adds a random amount to the playground's running
 * price and shows it on the price text. The Animator is read in Awake, which must run before any
 * call that touches the animator.
 */
using System;
using UnityEngine;

public class CharactersAnimatorController : MonoBehaviour
{
	public Character characterType;
	public Animator animator { get; set;}
	public AudioClip CheckOutAudioclip;
	public AudioClip laughterAudioclip;
	public AudioClip gruntingAudioclip;
	public AudioClip thisWayAudioclip;


	void Awake () {
		animator = GetComponent<Animator> ();
	}

	public enum Character
	{
		Peppa,
		Dad,
		George,
		Mom,
		Cashier,
		CgeckOut,
		PayedGUI
	}

	public void beep()
	{
		AudioController.PlaySound ("CheckoutBeep");
		// Random.Range with ints excludes the upper bound, so each beep adds 3 to 9 to the price
		// before the text is refreshed from the total.
		PlaygroundController.Instance.price += UnityEngine.Random.Range (3, 10);
		PlaygroundController.Instance.ScreenPriceMesh.text = PlaygroundController.Instance.price + "";
	}

	public void peppaThisWay()
	{
		AudioController.PlaySound ("PeppaThisWay");
	}

	public void randomObligatoryAction()
	{
		backToIdle ();
		switch (characterType) {
		case Character.Peppa:
			break;
		case Character.Dad:
			// Range(0, 2) yields 0 or 1, so Dad and George laugh with one chance in two; other
			// character types only get the idle reset.
			int obligatoryAction = UnityEngine.Random.Range (0, 2);
			switch (obligatoryAction) {
			case 0:
				break;
			case 1:
				animator.SetBool ("isLaughing", true);
				break;
			}
			break;
		case Character.George:
			// George reuses Dad's roll through goto case.
			goto case Character.Dad;
		}
	}

	public void randomAction ()
	{
		backToIdle ();
		int action;
		switch (characterType) {
		case Character.Peppa:
			// Range(0, 12) gives 0 to 11; only 7 turns on laughing (1 in 12), and 5 just repeats
			// the idle reset.
			action = UnityEngine.Random.Range (0, 12);
			if (action == 5) {
				animator.SetBool ("isGrunting", false);
				animator.SetBool ("isLaughing", false);
			}
			if (action == 7) {
				animator.SetBool ("isGrunting", false);
				animator.SetBool ("isLaughing", true);
			}
			break;
		case Character.Dad:
		case Character.George:
			// Range(0, 15) gives 0 to 14, so only a roll of 1 starts a laugh, one chance in
			// fifteen per call.
			action = UnityEngine.Random.Range (0, 15);
			switch (action) {
			case 0:
				break;
			case 1:
				animator.SetBool ("isLaughing", true);
				break;
			}
			break;
		}

	}

	public void grunt()
	{
		switch (characterType) {
		case Character.Dad:
			AudioController.PlaySound ("DadGruning");
			break;
		case Character.Peppa:
			AudioController.PlaySound ("PeppaGrunting");
			break;
		case Character.George:
			AudioController.PlaySound ("GeorgeGrunting");
			break;
		}
	}
		

	/// <summary>
	/// Clears the bools that each character type uses; types not listed here, such as Mom, leave
	/// the animator untouched.
	/// </summary>
	public void backToIdle()
	{
		switch (characterType) {
		case Character.Peppa:
			animator.SetBool ("isGrunting", false);
			animator.SetBool ("isLaughing", false);
			break;
		case Character.Dad:
			animator.SetBool ("isLaughing", false);
			animator.SetBool ("isGrunting", false);
			animator.SetBool ("isJumping", false);
			break;
		case Character.George:
			animator.SetBool ("isGrunting", false);
			animator.SetBool ("isLaughing", false);
			animator.SetBool ("isJumping", false);
			break;
		case Character.Cashier:
			animator.SetBool ("ButtonPress", false);
			animator.SetBool ("PlateOut", false);
			break;
		case Character.PayedGUI:
			animator.SetBool("TooMuch", false);
			break;
		}
	}



	public void plateOut()
	{
		animator.SetBool ("PlateOut", true);
		animator.SetBool ("GetReady", false);
	}

	public void stand()
	{
		animator.SetBool ("isStand", true);
		animator.SetBool ("isGrunting", false);
		animator.SetBool ("isLaughing", false);
		animator.SetBool ("isJumping", false);
	}

	public void laughter()
	{
		switch (characterType) {
		case Character.Dad:
			AudioController.PlaySound ("DadLaughing");
			break;
		case Character.Peppa:
			AudioController.PlaySound ("PeppaLaughing");
			break;
		case Character.George:
			AudioController.PlaySound ("GeorgeLaughing");
			break;
		}
	}

	public void jump()
	{
		animator.SetBool ("isJumping", true);
	}

}
