/*
 * Turns the blocker layer's enable, disable and pointer clicks into static events: enabling raises
 * the lock event with true, disabling raises it with false, and each click invokes the click
 * subscribers.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// слой , блокирующий UI.
/// </summary>
public class CanvasBlocker : MonoBehaviour, IPointerClickHandler
{
	public delegate void ActionCallback();

	public delegate void Callback(bool locked);

	/// <summary>
	/// This is static, so all blocker instances share one subscriber list; the event accessors only
	/// add handlers to it or remove them.
	/// </summary>
	private static Callback OnCanvasLock;

	public static event Callback OnCanvasLocked
	{
		add { OnCanvasLock += value; }
		remove { OnCanvasLock -= value; }
	}

	private static ActionCallback OnClickCallback;

	public static event ActionCallback OnClick
	{
		add { OnClickCallback += value; }
		remove { OnClickCallback -= value; }
	}

	private void OnEnable()
	{
		if (OnCanvasLock != null)
		{
			OnCanvasLock(true);
		}
	}

	private void OnDisable()
	{
		if (OnCanvasLock != null)
		{
			OnCanvasLock(false);
		}
	}

	private void Action()
	{
		if (OnClickCallback != null)
		{
			OnClickCallback ();
		}
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		Action ();
	}
}
