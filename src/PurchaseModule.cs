/*
 * Purchase hook whose OfferBuy reports false without touching any state.
 */
using UnityEngine;


public class PurchaseModule : MonoBehaviour
{
    public bool OfferBuy()
    {
        return false;
    }



}
