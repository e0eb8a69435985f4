using System;
using UnityEngine;

		
/// <summary>
/// Saves a screenshot of the game view when F12 arrives through KeyListener.
/// </summary>
public class ScreenShotTaker : MonoBehaviour 
{
	public const KeyCode CaptureButton = KeyCode.F12; //THE BUTTON THAT CAPTURES A SCREENSHOT
	
	/// <summary>
	/// Size of picture multiplier, 1=Original Size, 2=x2, ...
	/// </summary>
	[Header("Use F12 to save screenshot in Assets folder")]
	public int ScreenshotSize = 2;
		
	/// <summary>
	/// This component can't be destroyed
	/// </summary>
	void Awake() 
	{
		// Kept across scene loads so F12 works in every scene.
		DontDestroyOnLoad(gameObject);
	}
	
	void Start () 
	{
	}

    void OnEnable()
    {
        // Paired with the removal in OnDisable so a disabled or destroyed object leaves no handler
        // on the static event.
        KeyListener.OnKeyPressed += TakeScreenShot;
    }

    void OnDisable()
    {
        KeyListener.OnKeyPressed -= TakeScreenShot;
    }

    public void TakeScreenShot(KeyCode key)
    {
        if (key == CaptureButton)
        {
            print("Screenshot taken");
            // ScreenshotSize multiplies resolution; 2 on a 1280x720 screen saves 2560x1440.
            Application.CaptureScreenshot("Sccreenshot_" + DateTime.Now.Hour + "-" + DateTime.Now.Minute + "-" + DateTime.Now.Second + ".png", ScreenshotSize);
        }
    }
}
