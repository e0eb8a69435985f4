/*
 * Buys the configured product when clicked and stays visible only while that product is
 * unpurchased: Start hides it if the product is already bought, a successful non-consumable
 * purchase hides it, and a cancelled one shows it again. Subscriptions last until destroy, so the
 * handlers still run while the object is inactive.
 */
using UnityEngine;

namespace FenveFen {
/// <summary>
/// на данный момент разрешена покупка ТОЛЬКО BILLABLE товаров. Консумабл не обработается.
/// </summary>
public class PurchaseButton : ButtonClickHandler {
		public BillingManager.Products product = BillingManager.Products.SKU_ADMOB;

		// Use this for initialization
		void Start () {
			bool show = true;
			show = !BillingManager.IsProductPurchased (product);
			gameObject.SetActive (show);
			BillingManager.OnPurchaseSucceded += OnPurchaseSucceded;
			BillingManager.OnPurchaseCancelled += OnPurchaseCancelled;
		}

		void OnDestroy()
		{
			BillingManager.OnPurchaseSucceded -= OnPurchaseSucceded;
			BillingManager.OnPurchaseCancelled -= OnPurchaseCancelled;
		}

		private void Action()
		{
				BillingManager.Instance.Purchase (product);
		}

		private void OnPurchaseSucceded(BillingManager.Products _product, bool consumable)
		{
			// Events for other products or for consumables are ignored.
			if (_product == product && !consumable) {
				gameObject.SetActive (false);
			}
		}

		private void OnPurchaseCancelled(BillingManager.Products _product, bool consumable)
		{
			if (_product == product && !consumable) {
				gameObject.SetActive (true);
			}
		}

		protected override void OnButtonClick()
		{
			Action ();
		}
	}
}
