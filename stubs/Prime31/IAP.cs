// Plain stand-in of Prime31's IAP combo billing plug-in: product requests answer from its own small catalogue, and every purchase answers unpaid unless a test pays for it.
using System;
using System.Collections.Generic;
using UnityEngine;

public class IAPProduct
{
	public string productId { get; private set; }
	public string title { get; private set; }
	public string price { get; private set; }
	public string description { get; private set; }
	public string currencyCode { get; private set; }

	public IAPProduct(string pProductId, string pTitle, string pPrice, string pDescription, string pCurrencyCode)
	{
		productId = pProductId;
		title = pTitle;
		price = pPrice;
		description = pDescription;
		currencyCode = pCurrencyCode;
	}
}

public class GooglePurchase
{
	public string productId { get; private set; }

	public GooglePurchase(string pProductId)
	{
		productId = pProductId;
	}
}

public static class IAP
{
	// Test hooks: the SKUs a test's own call pays for, and the purchases a test's own call says are owned. Nothing else fills them.
	public static List<string> TestPaidSkus = new List<string>();
	public static List<GooglePurchase> androidPurchasedItems = new List<GooglePurchase>();

	static string[][] ms_Catalogue =
	{
		new string[] { "area_unlock_1", "Area Unlock 1", "1.99" },
		new string[] { "area_unlock_2", "Area Unlock 2", "1.99" },
		new string[] { "area_unlock_3", "Area Unlock 3", "1.99" },
		new string[] { "lives_5", "5 Extra Lives", "1.99" },
		new string[] { "bombbooster_4", "3 Bombs", "0.99" },
		new string[] { "gyrobooster_8", "8 Flips", "0.99" },
		new string[] { "jumpbooster_6", "3 Jumpers", "0.99" },
		new string[] { "laserbooster_6", "3 Lasers", "0.99" },
		new string[] { "prelevellaserbomb_6", "3 Level Bombs", "0.99" },
		new string[] { "prelevellaserlaser_6", "3 Level Lasers", "0.99" },
		new string[] { "preleveltesla_6", "3 Level Teslas", "0.99" },
		new string[] { "movesbooster_6", "10 Moves", "0.99" },
		new string[] { "popbooster_6", "3 Poppers", "0.99" },
		new string[] { "shufflebooster_6", "3 Super Shuffles", "0.99" },
		new string[] { "teslabooster_6", "3 Teslas", "0.99" },
		new string[] { "timebooster_30", "30 seconds", "0.99" }
	};

	public static void requestProductData(string[] pIosProductIdentifiers, string[] pAndroidSkus, Action<List<IAPProduct>> pCompletionHandler)
	{
		string[] skus = Application.platform == RuntimePlatform.IPhonePlayer ? pIosProductIdentifiers : pAndroidSkus;
		List<IAPProduct> products = new List<IAPProduct>();
		foreach (string[] item in ms_Catalogue)
		{
			if (Array.IndexOf(skus, item[0]) >= 0)
			{
				// The description repeats the title and the currency is always USD, where the
				// plug-in passes on the store's own values.
				products.Add(new IAPProduct(item[0], item[1], item[2], item[1], "USD"));
			}
		}
		Engine.Print("Store: products " + products.Count + " of " + skus.Length + " found");
		pCompletionHandler(products);
	}

	public static void purchaseConsumableProduct(string pProductId, Action<bool, string> pCompletionHandler)
	{
		Purchase(pProductId, pCompletionHandler);
	}

	public static void purchaseNonconsumableProduct(string pProductId, Action<bool, string> pCompletionHandler)
	{
		Purchase(pProductId, pCompletionHandler);
	}

	static void Purchase(string pProductId, Action<bool, string> pCompletionHandler)
	{
		Engine.Print("Store: purchase " + pProductId);
		new GameObject("StoreDialog").AddComponent<StoreDialog>().Open(pProductId, pCompletionHandler);
	}
}

// The store's own purchase screen: it answers a second (game time) later.
class StoreDialog : MonoBehaviour
{
	string _ProductId;
	Action<bool, string> _CompletionHandler;
	float _AnswerTime;

	public void Open(string pProductId, Action<bool, string> pCompletionHandler)
	{
		_ProductId = pProductId;
		_CompletionHandler = pCompletionHandler;
		_AnswerTime = Time.time + 1;
	}

	void Update()
	{
		if (Time.time < _AnswerTime)
		{
			return;
		}
		bool paid = IAP.TestPaidSkus.Contains(_ProductId);
		Engine.Print("Store: " + _ProductId + (paid ? " paid" : " unpaid"));
		Destroy(gameObject);
		_CompletionHandler(paid, paid ? string.Empty : "unpaid");
	}
}

namespace P31RestKit
{
	static class RestKit
	{
	}
}
