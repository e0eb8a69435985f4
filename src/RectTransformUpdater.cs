/*
 * Forwards Unity's resize callback for this object's RectTransform to listeners of a configurable
 * UnityEvent.
 */
using UnityEngine;
using UnityEngine.Events;

public class RectTransformUpdater : MonoBehaviour
{

	public UnityEvent OnDimensionsChanged;


	private void OnRectTransformDimensionsChange()
	{
		if (OnDimensionsChanged != null) OnDimensionsChanged.Invoke();
	}
}
