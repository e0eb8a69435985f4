using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using FenveFen;

/// <summary>
/// переходим на <see cref="Scene"/> по нажатию на данную кнопку.
/// </summary>
[RequireComponent(typeof(Button))]
public class GoToSceneButton : ButtonClickHandler
{
	public Scenes target;

	/// <summary>
	/// переопределенное событие <see cref="ButtonClickHandler.OnButtonClick"/>.
	/// </summary>
	protected override void OnButtonClick()
	{
		// -1 is passed as the duration together with the default transition.
		SceneLoader.Instance.SwitchToScene(target, SceneLoader.TransitionMethod.Default, -1f, LoadSceneMode.Single);
	}
}
