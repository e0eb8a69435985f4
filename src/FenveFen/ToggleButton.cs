/*
 * Base for toggle controls. Awake caches the RectTransform, the Toggle and an optional
 * ButtonClickSound, and routes value changes to the overridable OnValueChanged. It runs any
 * Animator on unscaled time, so it keeps playing when the time scale is zero.
 */
using UnityEngine;using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;

namespace FenveFen{
    public class ToggleButton : MonoBehaviour
    {
        protected ButtonClickSound clicker;
        protected Toggle toggle;
        protected RectTransform rectTransform;

        public bool center_pivot = true;

        protected virtual void Awake() {
            
            rectTransform = GetComponent<RectTransform>();
            toggle = GetComponent<Toggle>();
            toggle.onValueChanged.AddListener(OnValueChanged);
            clicker = GetComponent<ButtonClickSound>();
            Animator anim = GetComponent<Animator>();
            if (anim != null) {
                    anim.updateMode = AnimatorUpdateMode.UnscaledTime;
            }

            if(center_pivot)
                rectTransform.CenterPivot();
        }
        
        protected virtual void OnValueChanged(bool val){}

        /// <summary>
        /// Sets the state from code with the click sound component disabled around the change;
        /// onValueChanged still fires.
        /// </summary>
        protected void SetToggle(bool param){
                EnableClicker(false);
                toggle.isOn = param;
                EnableClicker(true);
        }

        void EnableClicker(bool param){
            if(clicker != null)  
                clicker.enabled = param;
        }
    }
}
