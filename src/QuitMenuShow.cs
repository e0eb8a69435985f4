using DG.Tweening;
using UnityEngine;

public partial class QuitMenu {

	/// <summary>
	/// Each call flips the menu: the panel slides in from MenuShift to zero while the back panel
	/// fades to TargetAlpha, or back out. A call while moving replaces the running animation.
	/// SetUpdate(true) keeps it running while the game is paused.
	/// </summary>
	public void ShowMenu()
	{
		if (seq != null && isMoving)
			seq.Kill();

		menuShown = !menuShown;
		isMoving = true;

		if (menuShown)
			BackObject.SetActive(true);
		PanelRaycaster.enabled = menuShown;

		seq = DOTween.Sequence();
		seq.Join(QuitMenuPanel.DOLocalMove(menuShown ? Vector2.zero : MenuShift, AnimationDuration));
		seq.Join(BackPanel.DOFade(menuShown ? TargetAlpha : 0, AnimationDuration));
		seq.AppendCallback(onAnimFinished);
		seq.SetUpdate(true);
	}
}
