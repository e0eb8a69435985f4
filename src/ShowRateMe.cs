using UnityEngine;

using RateMePlugin;

/// <summary>
/// UI hook that opens the rating dialogue through RateMeModule.
/// </summary>
public class ShowRateMe : MonoBehaviour
{
    public void Action()
    {
        RateMeModule.Instance.ShowDialogue(true, false);
    }
}
