// Stand-in for Unity IAP (codeless IAP button): there is no billing here, so a purchase answers
// unpaid after the store sheet's short wait. Only a test's own call (TestCompletePurchase) pays.
using System;
using System.Collections;
using UnityEngine.Events;

namespace UnityEngine.Purchasing
{
	public enum PurchaseFailureReason
	{
		PaymentDeclined
	}

	public class ProductDefinition
	{
		public string id { get; private set; }
		public string storeSpecificId { get; private set; }

		public ProductDefinition(string _id, string _storeSpecificId)
		{
			id = _id;
			storeSpecificId = _storeSpecificId;
		}
	}

	public class Product
	{
		public ProductDefinition definition { get; private set; }

		public Product(ProductDefinition _definition)
		{
			definition = _definition;
		}
	}

	public class IAPButton : MonoBehaviour
	{
		[Serializable]
		public class OnPurchaseCompletedEvent : UnityEvent<Product> { }

		[Serializable]
		public class OnPurchaseFailedEvent : UnityEvent<Product, PurchaseFailureReason> { }

		public string productId;
		public OnPurchaseCompletedEvent onPurchaseComplete = new OnPurchaseCompletedEvent();
		public OnPurchaseFailedEvent onPurchaseFailed = new OnPurchaseFailedEvent();

		/// <summary>
		/// What the button's click calls. The failure comes after a wait, as a store sheet's would:
		/// the pages' press handlers, run by the same click, disable their buttons first.
		/// </summary>
		public void PurchaseProduct()
		{
			StartCoroutine(AnswerUnpaid(productId));
		}

		/// <summary>
		/// For tests only: the store reports this button's product as paid, at once.
		/// </summary>
		internal void TestCompletePurchase()
		{
			SdkLog.Write("[billing] " + productId + " paid (test)");
			onPurchaseComplete.Invoke(new Product(new ProductDefinition(productId, productId)));
		}

		private IEnumerator AnswerUnpaid(string _productId)
		{
			yield return new WaitForSeconds(2f);
			SdkLog.Write("[billing] " + _productId + " not paid: " + PurchaseFailureReason.PaymentDeclined);
			onPurchaseFailed.Invoke(new Product(new ProductDefinition(_productId, _productId)), PurchaseFailureReason.PaymentDeclined);
		}
	}
}
