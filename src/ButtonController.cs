/*
 * Turns touch input on a sprite button into a pressed or released look and, when a touch ends over
 * the button's collider, into an action chosen by `type`. `OnTouchDown` takes input focus and
 * shows the pressed sprite. `OnTouchMove` switches between pressed and released as the finger
 * moves inside or outside the collider. `OnTouchUp` drops focus, restores the released sprite and
 * calls `OnButtonPress` only if the point is still over the collider. Radio buttons pick between
 * an enabled and a disabled sprite pair based on `is_enabled`.
 */
using UnityEngine;
using DG.Tweening;

public class ButtonController : InputBase {
	public enum Button {
		Sounds,
		Music,
		Play,
		Settings,
		Pause,
		Resume,
		Menu,
		Restart,
		Purchase,
		Rate,
		SpeedUp,
		SpeedDown,
		CloseTrolleyUI,
		GoToCheckOut,
		MoreGames,
		ChooseLanguage,
		Flag,
		Store,
		FirePatrol,
		HippoCar,
		HippoMiniGames,
		HippoCafe,
		HippoCarnival,
		ThreePigs,
		Replay,
		WWW
	}

	/// <summary>
	/// OnButtonPress uses this to choose a handler; types missing from its switch only play the
	/// click sound.
	/// </summary>
	public Button type;
	
	/// <summary>
	/// Index 0 is released and 1 is pressed; radio buttons also use 2 for disabled released and 3
	/// for disabled pressed.
	/// </summary>
	public Sprite[] sprites;

	public bool radio = false;
	
	public AudioClip click_sound;

	/// <summary>
	/// Only decides which sprite pair a radio button shows; OnButtonPress does not check it.
	/// </summary>
	public bool is_enabled = true;

	private SpriteRenderer button_renderer;

	/// <summary>
	/// Caches the renderer before Start's Init sets a sprite; ButtonDown and ButtonUp skip sprite
	/// changes when it is missing.
	/// </summary>
	private void Awake()
	{
		button_renderer = gameObject.GetComponent<SpriteRenderer> ();
	}

	void Start() {
		Init ();
	}

	public void Init() {
		// The same type list makes ButtonDown return early, so these buttons never show the
		// pressed sprite.
		if (type == Button.MoreGames || type == Button.ChooseLanguage || type == Button.Store
		    || type == Button.FirePatrol || type == Button.HippoCar || type == Button.HippoMiniGames
		    || type == Button.HippoCafe || type == Button.HippoCarnival || type == Button.ThreePigs 
		    || type == Button.Replay || type == Button.WWW) {
			GetComponent<Collider2D>().enabled = false;
		}
		ButtonUp();
	}

	/// <summary>
	/// Refreshes the sprite at once, so a radio button shows its new pair straight away.
	/// </summary>
	public void SetButtonState(bool enable) {
		is_enabled = enable;
		ButtonUp();
	}

	/// <summary>
	/// Unlike SetButtonState, leaves the sprite alone until the next ButtonUp or ButtonDown.
	/// </summary>
	void SwitchRadio(bool enable)
	{
		is_enabled = enable;
	}

	#region Button Pressed Methods
	public void SoundsButton() {
	}
	
	public void ReplayButton()
	{
		PlayButton ();
	}

	public void MusicButton() {
	}

	public void MoreGamesButton() {
		Application.OpenURL("market://search?q=pub:Sample+Studio");
	}

	public void PlayButton() {
	}
	
	public void GoToCheckOutButton()
	{
		// Sets the flag and hides the button, closes the trolley UI if it is open, then calls
		// GoToCheckOut.
		PlaygroundController.Instance.isCheckOutButtonPressed = true;
		PlaygroundController.Instance.GoToCheckOutbutton.gameObject.SetActive (false);
		if (TrolleyController.Instance.isUiOpened) {
			TrolleyController.Instance.toggleUI();
		}
		PlaygroundController.Instance.GoToCheckOut();
	}
	
	public void SpeedUpButton()
	{
		// Starting from 8 the speed becomes 9; at 9 it stays, so an in-range speed tops out at 9.
		if( PlaygroundController.Instance.gameSpeed <= 8 ) {
			PlaygroundController.Instance.gameSpeed += 1;
		}
	}
	
	public void SpeedDownButton()
	{
		// Starting from 2 the speed becomes 1; at 1 it stays.
		if( PlaygroundController.Instance.gameSpeed >= 2 ) {
			PlaygroundController.Instance.gameSpeed -= 1;
		}
	}

	public void RateButton() {
	}

	public void SettingsButton() {
	}

	public void MenuButton() {
	}

	public void ChooseLanguageButton() {
		// Shrinks the button to zero over 0.1 s; when that finishes, disables its own collider and
		// enables the collider of each flag in MenuController.Instance.flags.
		transform.DOScale( new Vector3(0, 0, 0), 0.1f ).OnComplete( delegate {
			GetComponent<Collider2D>().enabled = false;
			foreach(ButtonController flag in MenuController.Instance.flags) {
				flag.GetComponent<Collider2D>().enabled = true;
			}
		});
	}

	public void PauseButton() {
		PlaygroundController.Instance.pause ();
	}

	public void ResumeButton() {
		PlaygroundController.Instance.resume ();
	}
	public void RestartButton() {
	}

	public void PurchaseButton() {
	}

	public void StoreButton() {
	}

	public void FirePatrol() {
	}

	public void HippoCar() {
	}

	public void HippoMinigames() {
	}

	public void HippoCafe() {
	}

	public void HippoCarnival() {
	}

	public void SkateButton() {
	}

	public void GoodNightButton() {
	}

	public void FishingButton() {
	}

	public void MinigamesButton() {
	}

	public void AirportButton() {
	}

	public void ThreePigsButton() {
	}
	#endregion

	public void OnButtonPress() {
		// The click sound plays before the switch, whatever the type; if no clip is set, only a
		// warning is printed.
		if (click_sound != null) {
			AudioController.PlaySound(click_sound, Vector3.zero);
		} else {
			print ("WARNING: Click sound is not attached to button '" + gameObject.name + "'");
		}

		switch( type ) {
		case Button.Sounds:
			SoundsButton();
			break;
			
		case Button.Music:
			MusicButton();
			break;
			
		case Button.Play:
			PlayButton();
			break;
			
		case Button.Settings:
			SettingsButton();
			break;

		case Button.Pause:
			PauseButton();
			break;

		case Button.Resume:
			ResumeButton();
			break;

		case Button.Menu:
			MenuButton();
			break;

		case Button.Restart:
			RestartButton();
			break;

		case Button.Purchase:
			PurchaseButton();
			break;

		case Button.Rate:
		    RateButton();
		    break;

		case Button.SpeedUp:
			SpeedUpButton();
			break;

		case Button.SpeedDown:
			SpeedDownButton();
			break;

		case Button.CloseTrolleyUI:
			CloseTrolleyUIButton();
			break;

		case Button.GoToCheckOut:
			GoToCheckOutButton();
			break;

		case Button.FirePatrol:
			FirePatrol();
			break;

		case Button.Replay:
			ReplayButton();
			break;
		}
	}

	public void OpenWWW() {
	}

	public void ButtonDown() {
		if (type == Button.MoreGames || type == Button.ChooseLanguage || type == Button.Store
		    || type == Button.FirePatrol || type == Button.HippoCar || type == Button.HippoMiniGames
		    || type == Button.HippoCafe || type == Button.HippoCarnival || type == Button.ThreePigs 
		    || type == Button.Replay || type == Button.WWW) {
			return;
		}
		if (button_renderer) {
			if (radio) {
				button_renderer.sprite = (!is_enabled) ? sprites [3] : sprites [1];
			} else {
				button_renderer.sprite = sprites [1];
			}
		}
	}
	
	public void CloseTrolleyUIButton()
	{
		TrolleyController.Instance.toggleUI ();
	}

	public void ButtonUp() {

		if (button_renderer) {
			if (radio) {
				button_renderer.sprite = (!is_enabled) ? sprites [2] : sprites [0];
			} else {
				button_renderer.sprite = sprites [0];
			}
		}
	}
	
	public override bool OnTouchDown(Vector2 point) {
		focus = true;
		// Registers focus so that later move and up events reach this button.
		InputManager.Instance.SetFocus(GetComponent<InputBase>());
		ButtonDown();
		return true;
	}
	
	public override bool OnTouchUp(Vector2 point) {
		if (focus) {
			focus = false;
			InputManager.Instance.RemoveFocus(GetComponent<InputBase>());
			
			ButtonUp();
			
			// Lifting the finger outside the collider cancels the press; the sprite is already
			// restored.
			if (gameObject.GetComponent<Collider2D>().OverlapPoint(point) == true) {
				OnButtonPress();
			}
		}
		return true;
	}
	
	public override bool OnTouchMove(Vector2 point) {
		if (focus) {
			if (gameObject.GetComponent<Collider2D>().OverlapPoint(point) == true) {
				ButtonDown();
			} else {
				ButtonUp();
			}
		}
		return true;	
	}
	
	/// <summary>
	/// Clears focus and the pressed look without calling RemoveFocus or firing the action.
	/// </summary>
	public override bool OnTouchExit(Vector2 point) {
		focus = false;
		ButtonUp();

		return true;
	}
	
	/// <summary>
	/// Does the same as ChooseLanguageButton's completion callback, but with no scale animation.
	/// </summary>
	void EnableFlags()
	{
		GetComponent<Collider2D>().enabled = false;
		foreach(ButtonController flag in MenuController.Instance.flags) {
			flag.GetComponent<Collider2D>().enabled = true;
		}

	}
}
