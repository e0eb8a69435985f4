/*
 * Single-touch dispatcher: each frame, unless locked, it first sends the current touch to the
 * focused list, then point-tests colliders on touchInputMask and hands the phase to InputBase
 * components on the hits until one returns true. It also tracks the touch's world position and its
 * change since the last frame. Instance is set in Awake, and the focus list exists only after
 * Start.
 */
using UnityEngine;
using System.Collections.Generic;

public class InputManager : MonoBehaviour
{
    /// <summary>
    /// Holds the last InputManager whose Awake ran.
    /// </summary>
    public static InputManager Instance;

    public LayerMask touchInputMask;
    private List<InputBase> focused;
    private Vector2 touchPosition;
    private Vector2 prevTouchPosition;
    /// <summary>
    /// Zero on the frame a touch begins and while no touch is down; while locked it keeps its last
    /// value.
    /// </summary>
    private Vector2 deltaPosition;
    /// <summary>
    /// When true, Update skips all dispatch and position tracking.
    /// </summary>
    private bool lockTouchListener;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        focused = new List<InputBase>();
        lockTouchListener = false;
        touchPosition = new Vector2();
        prevTouchPosition = new Vector2();
        deltaPosition = new Vector2();
    }

    public void Release()
    {
        focused.Clear();
        lockTouchListener = false;
    }

    public void LockListener(bool _lock)
    {
        lockTouchListener = _lock;
    }
    
	public bool IsListenerLocked()
	{
		return lockTouchListener;
	}

    public Vector2 GetTouchPosition()
    {
        return touchPosition;
    }

    public Vector2 GetDeltaPosition()
    {
        return deltaPosition;
    }

    public bool HasFocusedObjects()
    {
        return focused.Count > 0;
    }

    public void SetFocus(InputBase _focus)
    {
        // Duplicates are allowed: an object added twice gets each touch twice and needs two
        // RemoveFocus calls.
        focused.Add(_focus);
    }

    public void RemoveFocus(InputBase _focus)
    {
        focused.Remove(_focus);
    }

    public void ClearFocus()
    {
        focused.Clear();
    }

    void CheckTouch(TouchPhase phase, Vector3 position)
    {
        // Uses Camera.main, unlike the GUI-camera lookup in GetScreen.
        Vector3 touchPos = Camera.main.ScreenToWorldPoint(position);

        RaycastHit2D[] hits = Physics2D.RaycastAll(touchPos, Vector2.zero, 20f, touchInputMask);

        foreach (RaycastHit2D hit in hits)
        {
            if (hit.collider != null)
            {
				
                GameObject obj = hit.transform.gameObject;
                InputBase input = obj.GetComponent<InputBase>();
                // Stops at the first handler returning true; later hits get nothing this frame.
                if (input && Touch(input, phase, hit.point))
				{
					break;
				}
            }
        }
    }
    
	bool Touch(InputBase input, TouchPhase phase, Vector2 point, bool focus = false)
	{
		bool res = false;
		// False serves unfocused objects (raycast path) and true serves focused ones, so each path
		// reaches only its own kind of object.
		if (input != null && input.IsFocused() == focus)
        {
            if (phase == TouchPhase.Began)
            {
                res = input.OnTouchDown(point);
            }
            if (phase == TouchPhase.Ended)
            {
                res = input.OnTouchUp(point);
            }
            // A held finger counts as a move, so OnTouchMove is called every frame it is down.
            if (phase == TouchPhase.Moved || phase == TouchPhase.Stationary)
            {
                res = input.OnTouchMove(point);
            }
			if (phase == TouchPhase.Canceled)
			{
				res = input.OnTouchExit(point);
			}
		}
		return res;
	}

	void FocusedItems()
	{
		// Defaults to Began, so with no touch the focused list is skipped; a new touch reaches
		// objects only through the raycast in CheckTouch.
		TouchPhase phase = TouchPhase.Began;
		Vector3 position = new Vector3();
		
		if (Input.touchCount > 0)
		{
			Touch touch = Input.GetTouch(0);
			phase = touch.phase;
			position = touch.position;
		}
		
        Vector3 touchPos = Camera.main.ScreenToWorldPoint(position);

		if (phase != TouchPhase.Began)
		{
			// Backwards, so a handler that calls RemoveFocus on itself causes no skip.
			for (int i = focused.Count - 1; i >= 0; i--)
			{
				InputBase input = focused[i];
				Touch(input, phase, touchPos, true);
			}
		}
	}
	
    void Update()
    {
        prevTouchPosition = touchPosition;

        if (lockTouchListener)
        {
            return;
        }

        // Focused objects go first, so one that drops focus in its handler can get the same touch
        // again from CheckTouch.
        FocusedItems();

        if (Input.touchCount > 0)
        {
            Touch touch = Input.GetTouch(0);

            CheckTouch(touch.phase, touch.position);
            touchPosition = Camera.main.ScreenToWorldPoint(touch.position);
            if (touch.phase == TouchPhase.Began)
            {
                // Resetting here keeps the jump from the previous touch's end out of the delta.
                prevTouchPosition = touchPosition;
            }
        }

        deltaPosition = touchPosition - prevTouchPosition;
    }
}
