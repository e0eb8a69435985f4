/*
 * Runs the character-selection panel. Init plays intro speech and arms a 15s auto-pick. Switch
 * isolates the tapped GeorgeButton and either animates it or shows the buy and back buttons, Back
 * restores the row, and ChoiceIsMade shrinks the panel and hands control to the task display.
 * OnEnable and OnDisable subscribe and unsubscribe handlers for back presses, first-game
 * completion and ad-status changes.
 */
using UnityEngine;

using DG.Tweening;

public class SwitchPersonge : MonoBehaviour
{
    public static SwitchPersonge Instance;
    public GeorgeButton[] personageButtons;
    private GeorgeButton selectB;
    private GeorgeButton selectButton;

    private Vector2 oldPosition;

    public GameObject blocker;
    public AudioSource speach;

    private Tween autoPlay;

    public GameObject buyBtn;
    public GameObject backBtn;

    

    private string ppKey = "firstFreeMode";


    public bool FreeModeIsComplate()
    {

        return true;
    }

    bool ShowPurchase()
    {
        return false;
    }

    public void Init()
    {
        buyBtn.SetActive(false);
        backBtn.SetActive(false);

        AudioController.ReleaseStreams();
        AudioController.PlaySound(new string[] { "mp_add_1", "mp_add_2" }, 0);



        // After 15s, if the game is not yet Playing, this calls SwitchGoerge(true) and closes the
        // panel as though a choice had been made.
        autoPlay = DOVirtual.DelayedCall(15.0f, () =>
        {
            if (PlaygroundController.Instance.GetGameState != PlaygroundController.GameStates.Playing)
            {
                PlaygroundController.Instance.SwitchGoerge(true);
                ChoiceIsMade();
            }
        });
    }

    public void Switch(GeorgeButton selectBtn)
    {
        // Killing the pending auto-pick needs Init to have run first, so that autoPlay holds a
        // tween.
        autoPlay.Kill();
        selectButton = selectBtn;

        blocker.SetActive(true);
        for (int i = 0; i < personageButtons.Length; i++)
        {

            // Every other button is hidden, and the chosen one and its position are kept so that
            // Back can return it.
            if (personageButtons[i] != selectBtn)
            {
                personageButtons[i].gameObject.SetActive(false);
            }
            else
            {
                selectB = personageButtons[i];
                oldPosition = personageButtons[i].transform.position;
            }
        }

        // badGeorge buttons always animate; the others show the buy and back buttons only when
        // ShowPurchase allows, and here it returns false.
        if (selectBtn.badGeorge)
        {
            selectBtn.ClickAnimation(this);
        }
        else
        {
            if (ShowPurchase())
            {
                AudioController.ReleaseStreams();
                AudioController.PlaySound("buy_full_male");
                buyBtn.SetActive(true);
                backBtn.SetActive(true);

            }
            else
            {
                selectBtn.ClickAnimation(this);
            }
        }

        selectBtn.transform.DOMoveX(0f, 0.5f).OnComplete(() =>
        {

        });
    }

    public void Back()
    {
        buyBtn.SetActive(false);
        backBtn.SetActive(false);

        // A back press can arrive before any selection, while selectB is still null, and then
        // nothing moves.
        if (selectB != null)
        {
            AudioController.ReleaseStreams();
            AudioController.StopStream(speach);
            // The row reappears only after the chosen button has tweened back over 0.5s.
            selectB.transform.DOMove(oldPosition, 0.5f).OnComplete(() =>
            {
                selectB.isEnable = true;
                for (int i = 0; i < personageButtons.Length; i++)
                {
                    if (personageButtons[i] != selectB)
                    {
                        personageButtons[i].gameObject.SetActive(true);
                    }
                }
            });
        }
    }

    /// <summary>
    /// После выбора человека. Скрываем панель
    /// </summary>
    public void ChoiceIsMade()
    {
        // The blocker drops at once, while the panel shrinks after 1s over 0.2s, and only then
        // does ShowTaskState run.
        transform.DOScale(Vector2.zero, 0.2f).SetDelay(1).OnComplete(() =>
        {
            PlaygroundController.Instance.ShowTaskState();
            AudioController.ReleaseStreams();
        });

        blocker.SetActive(false);
    }

    public void Buy()
    {
        BillingManager.Instance.Purchase(BillingManager.Products.SKU_ADMOB);
    }

    void OnFirsGameComplete()
    {
        PlayerPrefs.SetInt(ppKey, 1);
    }

    public void OnEnable()
    {
        // Each subscription here has a matching removal in OnDisable, so a disabled panel stops
        // reacting.
        ConfirmButtons.Back += Back;
        PlaygroundController.OnFirsGameComplete += OnFirsGameComplete;
        ManagerGoogle.OnAdsEnabled+=OnAdsEnabledAction;

    }

    void OnAdsEnabledAction (bool value)
    {
        // When ads are enabled the row is restored; otherwise the last chosen button's animation
        // is replayed.
        if (value)
        {
            Back ();
        }
        else
        {
            if (selectButton != null)
            {
                selectButton.ClickAnimation (this);
            }
        }
    }

    public void OnDisable()
    {
        ConfirmButtons.Back -= Back;
        PlaygroundController.OnFirsGameComplete -= OnFirsGameComplete;
        ManagerGoogle.OnAdsEnabled-=OnAdsEnabledAction;

    }

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        for (int i = 0; i < personageButtons.Length; i++)
        {
            personageButtons[i].gameObject.SetActive(true);
        }
    }

    void Update()
    {

    }
}
