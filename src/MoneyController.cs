/*
 * A touchable money item. A touch makes it the playground's active bill, plays a sound and flags a
 * bill as captured. moveBack tweens it to its origin in 0.2 seconds.
 */
using UnityEngine;
using DG.Tweening;

public class MoneyController : InputBase
{
    public int value;
    public Transform origin;
    public SpriteRenderer spriteRenderer { get; private set; }

    private void Awake()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    public override bool OnTouchDown(Vector2 point)
    {
        PlaygroundController.Instance.activeBill = this;

        // Values 5 and 10 play BillCount_1 to BillCount_3, because the int Random.Range excludes
        // its upper bound of 4. Any other value plays a coin sound.
        if (value == 5 || value == 10)
        {
            AudioController.PlaySound("BillCount_" + Random.Range(1, 4));
        }
        else
        {
            AudioController.PlaySound("CoinDrop_" + Random.Range(1, 4));
        }

        PlaygroundController.Instance.isBillCaptured = true;
        return true;
    }

    public void moveBack()
    {
        transform.DOMove(origin.position, 0.2f);
    }
}
