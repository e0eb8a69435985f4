/*
 * Shows a row of goods beside result marks, popping each pair in on a timed schedule with sounds,
 * then signals the end through EndResultShow or the playground controller. Init collects the
 * paired sprite renderers and scales them to zero, and ShowResult later fills them and grows them
 * in index order. The tween callbacks share counters captured in one closure, so the order they
 * finish in matters.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

using DG.Tweening;


public class ResulttList : MonoBehaviour
{
    public static Action EndResultShow;
    public static Action EndScene;
    [HideInInspector]
    public float posX;

    public Transform setPointsOb;
    public Transform setPointsVal;
    public List<Sprite> spritesVal;
    public GameObject personage;
    public Transform List;
    private List<SpriteRenderer> setOb;
    private List<SpriteRenderer> setVal;

    public SpriteRenderer[] skinsElements;
    public Sprite[] skins;


    public void Start()
    {
        Init();
    }


    public void Init()
    {
        setOb = new List<SpriteRenderer>();
        setVal = new List<SpriteRenderer>();

        // Index i reads the same child position under both parents, so setPointsVal needs at least
        // as many children as setPointsOb; zero scale hides every slot until ShowResult grows it.
        for (int i = 0; i < setPointsOb.childCount; i++)
        {
            setOb.Add(setPointsOb.GetChild(i).GetComponent<SpriteRenderer>());
            setOb[i].transform.localScale = Vector2.zero;

            setVal.Add(setPointsVal.GetChild(i).GetComponent<SpriteRenderer>());
            setVal[i].transform.localScale = Vector2.zero;
        }
    }

    public void ShowList()
    {
        // Only a george-tagged list swaps its first two skin elements, and only when the
        // playground reports the bad-boy state.
        if (PlaygroundController.Instance.GetGeorgeIsBadBoy && gameObject.tag == "george")
        {
            skinsElements[0].sprite = skins[0];
            skinsElements[1].sprite = skins[1];
        }
    }

    /// <summary>
    /// Показ списка против ассортимента
    /// </summary>
    /// <param name="goods">Ассортимент</param>
    /// <param name="val">Результаты сравнения</param>
    public void ShowResult(List<Sprite> goods, List<int> val, bool first = false)
    {
        // With first set and no goods, this waits 2s, plays a sound, then waits for the value
        // PlaySound returns, ignoring time scale, before raising EndResultShow.
        if (first && goods.Count == 0)
        {
            DOVirtual.DelayedCall(2f, () =>
                {
                    DOVirtual.DelayedCall(AudioController.PlaySound("mp_add_16"), () =>
                       {
                           EndResultShow.Invoke();
                       }, true);
                });
        }
        else if (goods.Count != 0)
            transform.DOMoveX(posX, 0.5f).OnComplete(() =>
            {
                // This runs after the list slides to posX over 0.5s; goods must not outnumber the
                // slots from Init, and val needs one entry per good that indexes spritesVal.
                float timeProcess = 0.3f;
                float delay = 1.5f;
                int k = 0;
                int j = 0;
                int numS = 1;
                float timeCount = 0;

                AudioController.ReleaseStreams();

                // Any match (value 1) keeps the 1.5s spacing and picks a tag-dependent sound;
                // otherwise the spacing drops to 0.3s.
                if (val.Contains(1))
                {

                    if (gameObject.tag == "george")
                    {
                        timeCount = AudioController.PlaySound("mp_add_10");
                    }
                    else
                    {
                        timeCount = AudioController.PlaySound("mp_add_9");
                    }
                }
                else
                {
                    delay = 0.3f;
                    if (gameObject.tag == "george")
                    {
                        timeCount = AudioController.PlaySound("mp_add_17");
                    }
                    else
                    {

                        timeCount = AudioController.PlaySound("mp_add_16");
                    }
                }

                for (int i = 0; i < goods.Count; i++)
                {
                    setOb[i].sprite = goods[i];
                    setVal[i].sprite = spritesVal[val[i]];

                    // Pair i starts at delay + (delay + timeProcess) * i, so with delay 1.5 pairs
                    // start at 1.5s, 3.3s and 5.1s, and with 0.3 at 0.3s, 0.9s and 1.5s.
                    setVal[i].transform.DOScale(Vector2.one, timeProcess).SetDelay(delay + (delay + timeProcess) * i).OnComplete(() =>
                                  {
                                      // j, not i, indexes val, which relies on these callbacks
                                      // finishing in index order; each match plays mp_add_1
                                      // followed by a running number, so the first match plays
                                      // mp_add_11.
                                      if (val[j] == 1)
                                      {

                                          AudioController.PlaySound("mp_add_1" + numS.ToString());
                                          numS++;
                                      }
                                      else
                                      {
                                          AudioController.PlaySound("buublePop");
                                      }

                                      j++;
                                  });

                    setOb[i].transform.DOScale(Vector2.one * 2, timeProcess).SetDelay(delay + (delay + timeProcess) * i).OnComplete(() =>
                  {

                      // k counts finished goods tweens; once all have grown, a 2s wait leads to
                      // EndResultShow on the first pass or to MomEndSays otherwise.
                      k++;
                      if (k >= goods.Count)
                      {

                          if (first)
                          {
                              DOVirtual.DelayedCall(2f, () =>
                              {
                                  EndResultShow.Invoke();
                              });
                          }
                          else
                          {
                              DOVirtual.DelayedCall(2f, () =>
                             {
                                 PlaygroundController.Instance.MomEndSays();
                             });

                          }


                      }
                  });
                }
            });
        else if (gameObject.tag == "george")
        {
            // An empty list on a later pass plays this sound only for george and raises no end
            // event.
            AudioController.PlaySound("mp_add_17");
        }
    }

}
