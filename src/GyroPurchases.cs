/*
 * Singleton component that runs in-app purchases through IAP. It shows the waiting screen and
 * picks the iOS SKU on iPhone and the Android one elsewhere. When IAP calls back, it shows success
 * or failure and passes the SKU and result to the main menu.
 */
using UnityEngine;
using System.Collections.Generic;

public class GyroPurchases : MonoBehaviour 
{
	private static GyroPurchases ms_Instance;
	
	public static GyroPurchases Instance
	{
		get
		{
			if (ms_Instance == null)
			{
				ms_Instance = FindObjectOfType(typeof(GyroPurchases)) as GyroPurchases;    

				if (ms_Instance == null)
				{
					GameObject instanceObject = new GameObject();
					ms_Instance = instanceObject.AddComponent<GyroPurchases>();
					instanceObject.name = "GyroPurchases";
				}
			}

			return ms_Instance;
		}
	}
	
	public void RequestProductData(string[] pAndroidSkus, string[] pIOSSkus, out List<IAPProduct> pProducts)
	{
		List<IAPProduct> products = new List<IAPProduct>();
		// The list is returned empty and filled later when the callback runs AddRange, so callers
		// read it only after the product data arrives.
		pProducts = products;
		
		// IAP takes the iOS SKUs first, the reverse of this method's parameter order.
		IAP.requestProductData(pIOSSkus, pAndroidSkus, products.AddRange);
	}
	
	public void PurchaseConsumable(string pAndroidSku, string pIOSSku)
	{
		string sku = StartPurchase(pAndroidSku, pIOSSku);
		
		IAP.purchaseConsumableProduct(sku, delegate(bool pSucceeded, string pError)
		{
			ShowResult(pSucceeded);
			(FindObjectOfType(typeof(MainMenuManager3D)) as MainMenuManager3D).HandleConsumableProductPurchase(sku, pSucceeded);
		});
	}
	
	public void PurchaseNonConsumable(string pAndroidSku, string pIOSSku)
	{
		string sku = StartPurchase(pAndroidSku, pIOSSku);
		
		IAP.purchaseNonconsumableProduct(sku, delegate(bool pSucceeded, string pError)
		{
			ShowResult(pSucceeded);
			(FindObjectOfType(typeof(MainMenuManager3D)) as MainMenuManager3D).HandleNonConsumableProductPurchase(sku, pSucceeded);
		});
	}
	
	/// <summary>
	/// Every platform other than IPhonePlayer, the editor included, gets the Android SKU.
	/// </summary>
	string StartPurchase(string pAndroidSku, string pIOSSku)
	{
		PurchaseWaitingScreen.Instance.Toggle(true);
		PurchaseWaitingScreen.Instance.SetWaiting();
		
		if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			return pIOSSku;
		}
		return pAndroidSku;
	}
	
	void ShowResult(bool pSucceeded)
	{
		if(pSucceeded)
		{
			PurchaseWaitingScreen.Instance.SetResult(Translator.GetTranslation("#purchase_succeeded"));
		}
		else
		{
			PurchaseWaitingScreen.Instance.SetResult(Translator.GetTranslation("#purchase_failed"));
		}
		PurchaseWaitingScreen.Instance.SetFinished();
	}
}
