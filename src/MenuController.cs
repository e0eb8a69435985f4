/*
 * Main menu behaviour that exposes itself as a static Instance from Awake. On Start it plays menu
 * music, slides the logo in from above and plays a pop sound.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class MenuController : MonoBehaviour 
{
    public static MenuController Instance;

    public List<ButtonController> flags;

    public GameObject car;

    public GameObject peppaLogo;

    private bool isPlayBtnPressed;

	void Awake () 
    {
        Instance = this;
	}

    void Start()
    {
		Init();
	}

    /// <summary>
    /// Walks the transform tree depth-first and sets each BoxCollider2D's enabled flag. The empty
    /// catch skips objects that have no collider.
    /// </summary>
    void RecursiveButonEnable(Transform tr, bool enable)
    {
        try
        {
            tr.GetComponent<BoxCollider2D>().enabled = enable;
        }
        catch { }

        for (int i = 0; i < tr.childCount; i++)
        {
            RecursiveButonEnable(tr.GetChild(i), enable);
        }
    }
    void Init ()
    {
        isPlayBtnPressed = false;

        AudioController.PlayMusic("Loop4song", null);
        // The logo starts off-screen at y 9 and tweens down to y 3 over two seconds.
        peppaLogo.transform.position = new Vector3(0, 9, 0);
        peppaLogo.transform.DOMoveY(3, 2f);
        AudioController.PlaySound("buublePop");
        // A zero-length tween to the current position after a one-second delay, so the object does
        // not move.
        transform.DOMove(transform.position, 0).SetDelay(1f);

    }

    void f_ShowPush()
    {

    }

    public void Update()
    {
    }
}
