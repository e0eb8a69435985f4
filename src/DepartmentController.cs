using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Empty component with no fields or logic.
/// </summary>
public class DepartmentController : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

}
