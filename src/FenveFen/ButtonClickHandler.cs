using UnityEngine;
using UnityEngine.UI;

namespace FenveFen {
	/// <summary>
	/// Subclasses overriding Awake must call base.Awake, or the click listener is never attached.
	/// </summary>
	[RequireComponent (typeof(Button))]
	public class ButtonClickHandler : MonoBehaviour
	{
		/// <summary>
		/// Регистрация обработчиков.
		/// </summary>
		protected Button button;
		/// <summary>
		/// Трансформ.
		/// </summary>
		protected RectTransform rectTransform;
		/// <summary>
		/// <c>true</c> если pivot будет установлен в (0.5, 0.5).
		/// </summary>
		public bool center_pivot = true;

		/// <summary>
		/// виртуальное событие. регистрируем кнопку. В дальнейшем её можно использовать в качестве <see cref="System.Action"/>(делегат).
		/// </summary>
		protected virtual void Awake ()
		{
			rectTransform = GetComponent<RectTransform> ();
			button = GetComponent<Button> ();
			button.onClick.AddListener (OnButtonClick);
			var animator = GetComponent<Animator> ();
			if (animator != null) {
					// Unscaled time keeps button animations running while timeScale is 0 during
					// pause.
					animator.updateMode = AnimatorUpdateMode.UnscaledTime;
			}
			if (center_pivot) {
				// Runs after rectTransform is fetched; repositions the element so it does not move
				// on screen.
				RectTransformUtils.CenterPivot (rectTransform);
			}
		}

		/// <summary>
		/// виртуальная функция. Для дальнейшего построения сложных скриптов кнопок, наследуюемых от данного.
		/// </summary>
		protected virtual void OnButtonClick ()
		{
		}
	}
}
