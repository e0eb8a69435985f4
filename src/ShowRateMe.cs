using UnityEngine;

/// <summary>
/// UI hook that opens the rating dialogue, RateMeDialog.
/// </summary>
public class ShowRateMe : MonoBehaviour
{
    public void Action()
    {
        RateMeDialog.Instance.EnableDialog(true);
    }
}
