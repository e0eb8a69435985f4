/*
 * Base for touchable objects; InputManager calls these handlers, and a true return stops a raycast
 * touch from reaching later hits.
 */
using UnityEngine;

public class InputBase : MonoBehaviour {

	/// <summary>
	/// Set by subclasses; a focused object gets touches only through InputManager's focused list,
	/// never from raycast hits.
	/// </summary>
	protected bool focus = false;
	
	public bool IsFocused()
	{
		return focus;
	}

    public virtual bool OnTouchDown(Vector2 point)
    {
        return false;
    }
    public virtual bool OnTouchUp(Vector2 point)
    {
        return false;
    }
    public virtual bool OnTouchMove(Vector2 point)
    {
        return false;
    }
    public virtual bool OnTouchExit(Vector2 point)
    {
        return false;
    }
	
}
