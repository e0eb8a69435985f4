/*
 * Runs the checkout sequence. It turns off shopping interactions, sends each good in the trolley
 * along the conveyor and into the bags with staggered tweens, and, once the last good lands, moves
 * on to paying. From there, control passes through delayed callbacks: initPayingScene re-enables
 * the money, OnTransitionHasPassedMiddlePoint resets the paying display and asks the scene loader
 * for a transition, and OnTransitionPassed shows the paying game. State is shared through the
 * static Instance and the PlaygroundController and TrolleyController singletons.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using FenveFen;
using static FenveFen.AdsInterop;
using UnityEngine;

public class PayingController : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so it must have run before initCheckoutAnimationScene, which calls
    /// release through it.
    /// </summary>
    public static PayingController Instance;

    public SpriteRenderer payingPayedAndPriceBG;

    public TextMesh payingGUIPayedMesh;

    public TextMesh payingGUIPriceMesh;

    public TextMesh payingSignMesh;

    public GameObject MoneyGUI;

    public Animator ConvayerLane;

    public Transform bagsTransform;

    private TweenCallback transitionDelegate;

    /// <summary>
    /// Money items that release puts back on their origin transforms and whose colliders
    /// initPayingScene turns back on.
    /// </summary>
    public List<MoneyController> allMoney;

    private void Awake()
    {
        Instance = this;
    }

    private void OnEnable()
    {
    }

    private void OnDisable()
    {
    }

    private void beep()
    {
        // Called once per good, 1.3 seconds after that good reaches the start of the conveyor.
        PlaygroundController.Instance.cashierController.animator.SetBool("ButtonPress", true);
    }

    private void initPayingScene()
    {
        foreach (MoneyController mc in allMoney)
        {
            mc.GetComponent<Collider2D>().enabled = true;
        }

        PlaygroundController.Instance.setGameState(PlaygroundController.GameStates.Idle);

        // Waits one second before handing over to the transition step.
        DOVirtual.DelayedCall(1, () =>
        {
            OnTransitionHasPassedMiddlePoint();
        });
    }

    public void initCheckoutAnimationScene()
    {
        PlaygroundController.Instance.hideGoToChekOutButton();
        
        Instance.release();
        PlaygroundController.Instance.hideGUI();
        ConvayerLane.enabled = true;
        TrolleyController.Instance.GetComponent<Collider2D>().enabled = false;
        PlaygroundController.Instance.isCheckOutButtonAppeared = true;
        foreach (GoodController p in PlaygroundController.Instance.animatedObjects)
        {
            if (p != null)
                p.GetComponent<Collider2D>().enabled = false;
        }

        foreach (GoodController g in PlaygroundController.Instance.allGoodsList)
        {
            if (g != null)
                g.GetComponent<Collider2D>().enabled = false;
        }

        PlaygroundController.Instance.dadController.stand();
        PlaygroundController.Instance.peppaController.stand();
        // Indexing with 3 requires playersAnimators to have at least four entries.
        PlaygroundController.Instance.playersAnimators[3].GetComponent<Animator>().enabled = false;
        PlaygroundController.Instance.taskGUI.transform.DOMoveY(10, .3f);
        PlaygroundController.Instance.cashierController.animator.SetBool("GetReady", true);
        // Each good starts 0.5 seconds, then 1 second more per good, after the previous: with
        // three goods they start at 0.5, 1.5 and 2.5 seconds.
        var delay = .5f;
        // With an empty trolley the result screen starts at once, and the loop below has nothing
        // to run, so initPayingScene is not reached from here.
        if(TrolleyController.Instance.goodsInTrolley.Count == 0)
        {
            PlaygroundController.Instance.setGameState(PlaygroundController.GameStates.ShowingResult);
            PlaygroundController.Instance.initResult();
        }

        // Shared by every callback below; it counts goods that have reached the bags, and when it
        // equals the trolley count paying starts one second later.
        int count = 0;

        foreach (GoodController NewGood in TrolleyController.Instance.goodsInTrolley)
        {
            // Moves the good to the conveyor's depth while keeping its x and y.
            NewGood.transform.position = new Vector3(NewGood.transform.position.x, NewGood.transform.position.y, ConvayerLane.transform.position.z);
            NewGood.transform.DORotate(new Vector3(0, 0, 0), 1).SetDelay(delay);
            NewGood.transform.DOMoveX(ConvayerLane.transform.position.x - 3, 1).SetDelay(delay)
                                    .OnComplete(() =>
                                    {
                                        DOVirtual.DelayedCall(1.3f, () =>
                                        {
                                            beep();
                                        });
                                        // Lifts the good onto the lane, at 0.3 of its sprite
                                        // height above the lane's y.
                                        NewGood.transform.DOMoveY(ConvayerLane.transform.position.y + NewGood.spriteRenderer.sprite.bounds.size.y * 0.3f, 0.5f)
                                              .SetEase(Ease.InOutBack).OnComplete(() =>
                                              {
                                                  // Slides the good 7 units across the lane at
                                                  // constant speed over 1.8 seconds.
                                                  NewGood.transform.DOMoveX(NewGood.transform.position.x + 7, 1.8f).SetEase(Ease.Linear).OnComplete(() =>
                                                  {

                                                      NewGood.transform.DOMoveX(bagsTransform.transform.position.x, .5f);
                                                      // X moves to the bags over 0.5 seconds while y rises
                                                      // 4 units above the bags in 0.25 seconds and then
                                                      // falls back in 0.25 seconds, so both tweens end
                                                      // together and trace an arc.
                                                      NewGood.transform.DOMoveY(bagsTransform.transform.position.y + 4, .25f).SetEase(Ease.InOutBack).OnComplete(() =>
                                                      {
                                                          NewGood.transform.DOMoveY(bagsTransform.transform.position.y, .25f).SetEase(Ease.InOutBack);
                                                          count++;
                                                          if (count == TrolleyController.Instance.goodsInTrolley.Count)
                                                          {
                                                              DOVirtual.DelayedCall(1, () => {
                                                                  PayingController.Instance.initPayingScene();
                                                              });
                                                          }
                                                      });
                                                  });
                                              });
                                    });
            delay += 1;
        }
    
    }

    public void release()
    {
        foreach (MoneyController money in allMoney)
        {
            // Every entry needs an assigned origin.
            money.transform.position = money.origin.position;
        }
    }

    private void OnTransitionHasPassedMiddlePoint()
    {
        Camera.main.backgroundColor = new Color(0f, 0f, 0f, 1);
        PlaygroundController.Instance.ShoppingGame.SetActive(false);
        PlaygroundController.Instance.GoToCheckOutbutton.gameObject.SetActive(false);
        payingPayedAndPriceBG.color = Color.yellow;
        // The paid amount starts at "0" against the current price.
        payingGUIPayedMesh.text = "0";
        payingGUIPriceMesh.text = PlaygroundController.Instance.price.ToString();
        payingSignMesh.text = "<";
        TrolleyController.Instance.GetComponent<Collider2D>().enabled = false;
        ConvayerLane.GetComponent<Animator>().enabled = false;
        PlaygroundController.Instance.cashierController.animator.SetBool("PlateOut", true);
        PlaygroundController.Instance.isCheckOutButtonPressed = true;

        FenveFen.SceneLoader.Instance.OverrideBannerSettings(false, AdPosition.Undefined);
        // OnTransitionPassed is passed as the callback for when the simulated transition
        // completes.
        SceneLoader.Instance.SimulateTransition(OnTransitionPassed, true);
    }

    private void OnTransitionPassed()
    {
        Camera.main.backgroundColor = new Color(0f, 1f, 1f, 1);
        PlaygroundController.Instance.setGameState(PlaygroundController.GameStates.Paying);
        PlaygroundController.Instance.PayingGame.SetActive(true);
        PlaygroundController.Instance.finalGui.SetActive(true);
        PlaygroundController.Instance.peppaController.animator.SetBool("isStand", true);
        PlaygroundController.Instance.dadController.animator.SetBool("isStand", true);

        // Raises the money GUI by 3 units over 0.5 seconds and then plays the spoken prompt to
        // pay.
        MoneyGUI.transform.DOMoveY(MoneyGUI.transform.position.y+3, 0.5f).SetEase(Ease.Linear).OnComplete(() => AudioController.PlaySound("Please pay the money"));

        // The characters' isStand flags are set above, before their animators are turned off here.
        PlaygroundController.Instance.cashierController.animator.enabled = true;
        PlaygroundController.Instance.peppaController.animator.enabled = false;
        PlaygroundController.Instance.dadController.animator.enabled = false;
    }
}
