/*
 * Holds the state and scene references for a quit confirmation menu that Escape opens. Start hides
 * the backdrop, turns off panel raycasts, makes the backdrop transparent and moves the panel off
 * by MenuShift. OK quits the application and Cancel calls ShowMenu again. When an animation
 * finishes, the backdrop object is hidden if the menu ended closed.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public partial class QuitMenu : MonoBehaviour {

	private bool isMoving				= false;
	private bool menuShown				= false;

	public GraphicRaycaster PanelRaycaster;

	public GameObject BackObject;
	public RectTransform QuitMenuPanel;

	public Image BackPanel;

	private Vector2 MenuShift = new Vector2(0, 1000);
	private float TargetAlpha = 0.8f;
	private float AnimationDuration = 0.25f;
	
	private Sequence seq;

	public void ProcessKey(KeyCode key)
	{
		if (key == KeyCode.Escape)
			ShowMenu();
	}

	void Awake()
	{

	}

	// Use this for initialization
	void Start () {
		BackObject.SetActive(false);
		PanelRaycaster.enabled = false;
		BackPanel.color = new Color(0, 0, 0, 0);
		QuitMenuPanel.localPosition = MenuShift;

		isMoving = menuShown = false;
	}

	void OnEnable()
	{
		KeyListener.OnKeyPressed += ProcessKey;
	}

	void OnDisable()
	{
		KeyListener.OnKeyPressed -= ProcessKey;
	}

	public void OkPressed()
	{
		Application.Quit();
	}

	public void CancelPressed()
	{
		ShowMenu();
	}

	void onAnimFinished()
	{
		isMoving = false;
		if (!menuShown)
			BackObject.SetActive(false);
	}
}
