/*
 * Character choice button: a click while enabled hands itself to the SwitchPersonge controller,
 * disables itself and tells PlaygroundController which character was chosen; Start enables it.
 */
using UnityEngine;
using Spine.Unity;
using Spine;

public class GeorgeButton: MonoBehaviour
{
    public SwitchPersonge controller;
    public int numAnimation;
    public SkeletonAnimation george;
    public bool badGeorge;
	public bool isEnable { get; set;}

	
    public void BtnClick()
    {
		if (isEnable) {
			
        controller.Switch(this);
            isEnable = false;
            PlaygroundController.Instance.SwitchGoerge(badGeorge);
        }
    }

    public void ClickAnimation(SwitchPersonge switchController)
    {
        AudioController.ReleaseStreams();
        // Plays "<n>_click" once, e.g. "2_click" for 2, and calls ChoiceIsMade when it ends, then
        // loops "<n>".
        george.state.SetAnimation(0, numAnimation.ToString()+"_click", false).End+=delegate {
            switchController.ChoiceIsMade();
        };
        george.state.AddAnimation(0, numAnimation.ToString(), true, 0);
    }

	private void Start () {

		isEnable = true;

	}


	private void Update () {
		
	}
}
