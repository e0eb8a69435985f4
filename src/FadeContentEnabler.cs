/*
 * Hides all direct children when enabled and shows them again once the scene loader reports
 * progress above zero; the child list is captured in Awake, so children added later are not
 * toggled.
 */
using UnityEngine;

public class FadeContentEnabler : MonoBehaviour {
	GameObject[] children;	
	void Awake () {
		children = new GameObject[transform.childCount];
		for (int i = 0; i < children.Length; i++) {
			children[i] = transform.GetChild(i).gameObject;
		}
	}
	
	void OnEnable () {
		EnableChildren(false);
		FenveFen.SceneLoader.OnLoadProgressChange += OnLoadProgressChange;
	}

	void OnDisable() {
		FenveFen.SceneLoader.OnLoadProgressChange -= OnLoadProgressChange;
	}

	void OnLoadProgressChange(float progress) {
		if (progress > 0) {
			EnableChildren(true);
		}
	}

	void EnableChildren(bool param) {
		for (int i = 0; i < children.Length; i++) {
			children[i].SetActive(param);
		}
	}
}
