/*
 * Shows and hides a dialogue panel with a DOTween scale tween together with its blocker object,
 * and closes the panel when the canvas blocker is clicked. Each show or hide also registers or
 * removes the panel with the external links manager when contains_external_links is set. Enabling
 * starts the panel hidden without a tween, and subclasses override the virtual steps to change
 * animation or behaviour.
 */
using DG.Tweening;
using UnityEngine;

namespace FenveFen {
	public class DialoguePanel : MonoBehaviour,IExternalLink,IExternalLinkBuilder,IExternalLinkView {
		public bool contains_external_links = false;
		public RectTransform pannel;
		public GameObject blocker;
		protected bool pannel_shown = false;
		public float anim_duration = .2f;
		public Ease easing = Ease.InCubic;

		protected virtual void OnEnable() {
			ShowPannel(false,false);
			CanvasBlocker.OnClick += OnBlockerClick;
		}

		protected virtual void OnDisable() {
			CanvasBlocker.OnClick -= OnBlockerClick;
			if (pannel_shown) {
				DestroyLink ();
			}
		}

		protected virtual void OnBlockerClick() {
			ShowPannel(false);
		}

		protected virtual void ShowPannel(bool param, bool use_tween = true) {
			pannel_shown = param;
			AnimatePanel(param, use_tween);
			if (pannel_shown) {
				CreateLink ();
			} else {
				DestroyLink ();
			}
		}

		protected virtual void AnimatePanel(bool show, bool use_tween) {
			if (use_tween) {
				// On show, the objects are activated before the tween so the scale-up is visible;
				// on hide, deactivation waits for OnComplete so the shrink can play.
				if (show) {
					ActivatePanelObjects(show);
				}
				// SetUpdate(true) makes the tween run on unscaled time, so it still plays while
				// timeScale is 0.
				TweenParams tParams = new TweenParams().SetEase (easing).SetUpdate(true).OnComplete(() =>
					{
						if(!show) {
							ActivatePanelObjects(show);
						}
					});
				TweenAnimation(show,tParams);
			} else {
				NoTweenAction(show);
				ActivatePanelObjects(show);
			}
		}

		protected virtual Tweener TweenAnimation(bool show,TweenParams tParams) {
			return pannel.DOScale(show? 1:0,anim_duration).SetAs(tParams);
		}

		protected virtual void NoTweenAction(bool show) {
			pannel.localScale = show? Vector3.one:Vector3.zero;
		}

		protected virtual void ActivatePanelObjects(bool param) {
			//Setting active
		pannel.gameObject.SetActive(param);
			blocker.SetActive(param);
		}

		#region IExternalLink
		public bool IsStatic {
			get { return false; }
		}

		/// <summary>
		/// Only hiding is handled here, without a tween; a true argument does nothing.
		/// </summary>
		public void Show(bool param) {
			if (!param) {
				ShowPannel (param, false);
			}
		}

		public void CreateLink() {
			if (contains_external_links) {
				ExternalLinksManager.Instance.AddLink (this);
			}
		}

		public void DestroyLink() {
			if (contains_external_links) {
				ExternalLinksManager.Instance.DeleteLink (this);
			}
		}
		#endregion
	}
}
