/*
 * Slides a panel in and out with DOTween and, for a language list, scrolls to the current
 * language's entry. Awake caches the panel's own RectTransform and the first child ScrollRect.
 * Start calls Init to reset the panel to its hidden state. Each ShowMenu call flips between shown
 * and hidden. ShowMenu reads the toggles Init collected, so Init must run first for the scroll
 * step to happen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace FenveFen{
    public class SlidingPanel:MonoBehaviour{
        public float sliderDeuration = 0.5f;

        protected bool sliderShown = false;
        protected bool isMoving = false;

        protected RectTransform Slider;
        public RectTransform Rotator;
        
        ScrollRect scroller;

        [Tooltip("Set y = 1 to slide up or y = -1 to slide down")]
        public Vector2 slide_direction;

        /// <summary>
        /// Holds the Rotator tween and the callback that clears isMoving; the slide tween is
        /// started on its own and is not part of it.
        /// </summary>
        Sequence seq;

        public LangToggle[] children;
        public float scroll_pos;

        private void Update()
        {
            if(scroller)
                scroll_pos = scroller.verticalNormalizedPosition;
        }
        

        private void Awake() {
            Slider = GetComponent<RectTransform>();
            scroller = GetComponentInChildren<ScrollRect>();
        }

        public virtual void Init(){
            if(scroller != null)
                children = scroller.content.GetComponentsInChildren<LangToggle>();
            else
                Debug.Log("Scroller is null, not lang panel");
            isMoving = sliderShown = false;
            if(Rotator != null)
                Rotator.localRotation = Quaternion.identity;
            if(Slider != null)
                Slider.localPosition = Vector3.zero;
        }

        private void Start() {
            Init();
        }
        public void ShowMenu()
        {
            // A call during an unfinished move kills the old sequence, so the Rotator restarts
            // from its current angle toward the new target.
            if(seq != null && isMoving)
                seq.Kill();
            
            sliderShown = !sliderShown;

            if(sliderShown && scroller != null && children != null && children.Length > 0)
            {
                var lang = Languages.GetLanguage();
                int num = -1;
                for (int i = 0; i < children.Length; i++)
                {
                    if (children[i].lang == lang)
                    {
                        num = i;
                        break;
                    }
                }

                if(num >= 0)
                    StartCoroutine(ScrollToActive(GetScrollPos(num)));
            }

            isMoving = true;
            seq = DOTween.Sequence();
            
            if(Rotator != null)
                seq.Join(Rotator.DOLocalRotate(!sliderShown ? new Vector3(0,0,0) : new Vector3(0,0,180f), sliderDeuration));
            
            // The shown target is the panel size times slide_direction, e.g. height 300 with y =
            // -1 moves it to (0, -300); hidden returns to the origin. Snapping is on.
            if(Slider != null)
                Slider.DOLocalMove(new Vector2(!sliderShown ? 0 : Slider.rect.width*this.slide_direction.x, 
                                               !sliderShown ? 0 : Slider.rect.height*this.slide_direction.y), 
                                   sliderDeuration, 
                                   true).SetEase(Ease.OutSine);

            seq.AppendCallback(()=>{
                isMoving = false;
            });
        }

        float GetScrollPos(int active_item)
        {
            float pos;
            // The first item maps to 1 (top) and the last to 0; others use 1 - index/count, e.g.
            // index 2 of 5 gives 0.6.
            if (active_item == 0)
                pos = 1;
            else if (active_item == children.Length - 1)
                pos = 0;
            else
                pos = 1 - ((float)active_item) / children.Length;
            return pos;
        }

        IEnumerator ScrollToActive(float pos)
        {
            // The position is applied at the end of the frame, and the same normalized value is
            // used for whichever axes scroll.
            yield return new WaitForEndOfFrame();
            if (scroller.vertical) {
                scroller.verticalNormalizedPosition = pos;
            }
            if (scroller.horizontal) {
                scroller.horizontalNormalizedPosition = pos; 
            }
        }
    }
}
