/*
 * Persistent component that raises OnKeyPressed for each listed key pressed down this frame, with
 * Escape and F12 checked by default.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class KeyListener : MonoBehaviour
{
    public delegate void Callback(KeyCode key);
    public static event Callback OnKeyPressed;

    public KeyCode[] keys_to_check = new KeyCode[] { KeyCode.Escape, KeyCode.F12 };

    void Awake ()
    {
        // Keeps this object alive across scene loads.
        DontDestroyOnLoad(this);
    }

    void Update()
    {
        // Keys are polled only while there is a subscriber; two keys going down in one frame raise
        // two events.
        if (OnKeyPressed != null)
            for (int i = 0; i < keys_to_check.Length; i++)
                if (Input.GetKeyDown(keys_to_check[i]))
                    OnKeyPressed(keys_to_check[i]);
    }

}
