/*
 * Fills the attached image with scene-loading progress: it resets the fill to zero on enable and
 * then follows each progress value the scene loader reports until disabled.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent (typeof(Image))]
public class LoadingIndicator : MonoBehaviour {
	/// <summary>
	/// <see cref="Image"/> индикатора прелоадера.
	/// </summary>
	private Image indicator;

	void Awake () {
		indicator = GetComponent<Image>();
	}

	private void UpdateIndicator(float progress) {
		if (indicator != null) {
			indicator.fillAmount = progress;
		}
	}
	
	void OnEnable () {
		UpdateIndicator(0);
		FenveFen.SceneLoader.OnLoadProgressChange += UpdateIndicator;
	}
	void OnDisable() {
		FenveFen.SceneLoader.OnLoadProgressChange -= UpdateIndicator;
	}
}
