/*
 * Analytics event for a completed in-app purchase. GetData reports name, type, transaction id,
 * receipt and signature, plus a store label chosen by platform. The price paid comes from the
 * Unity Purchasing Product, converted to minor currency units. The currency received is read from
 * the first enabled currency item in Bundle. Both Product and Bundle must be set before GetData,
 * and Clear resets them to null.
 */
using System.Collections.Generic;
using System.Linq;
using com.garrarel.conman.shop.bundle;
using DeltaDNA;
using UnityEngine;
using UnityEngine.Purchasing;

public class TransactionAnalyticEvent : BaseAnalyticEvent
{
    public TransactionAnalyticEvent()
    {
        Name = "transaction";
        // Default values; callers can overwrite them through the setters before GetData.
        TransactionName = "IAP - ";
        TransactionType = "PURCHASE";
    }

    public string TransactionName { get; set; }
    public string TransactionType { get; set; }
    public UnityEngine.Purchasing.Product Product { get; set; }
    public ShopBundle Bundle { get; set; }
    public string TransactionId { get; set; }
    public string TransactionReceipt { get; set; }
    public string TransactionReceiptSignature { get; set; }

    public override void Clear()
    {
        // After Clear, GetData throws until Product and Bundle are set again, since both helpers
        // dereference them.
        Product = null;
        Bundle = null;
        base.Clear();
    }

    public override Dictionary<string, object> GetData()
    {
        // Any platform other than Android, the editor included, is reported as APPLE.
        string transactionServer = Application.platform == RuntimePlatform.Android
                                       ? "GOOGLE"
                                       : "APPLE";

        var lParameters = new Dictionary<string, object>
                              {
                                  { EAnalyticEventParameter.transactionName, TransactionName },
                                  { EAnalyticEventParameter.transactionType, TransactionType },
                                  { EAnalyticEventParameter.productsSpent, GetSpentProductObject(Product) },
                                  { EAnalyticEventParameter.productsReceived, GetReceivedProductObject(Product) },
                                  { EAnalyticEventParameter.TransactionServer, transactionServer },
                                  { EAnalyticEventParameter.TransactionId, TransactionId },
                                  { EAnalyticEventParameter.TransactionReceipt, TransactionReceipt },
                                  {
                                      EAnalyticEventParameter.TransactionReceiptSignature,
                                      TransactionReceiptSignature
                                  },
                              };

        // Union drops only identical pairs; a generic entry sharing a key with a different value
        // makes ToDictionary throw ArgumentException.
        Dictionary<string, object> lDics =
            lParameters.Union(GenericParameter).ToDictionary(k => k.Key, v => v.Value);
        return lDics;
    }

    private DeltaDNA.Product GetSpentProductObject(UnityEngine.Purchasing.Product aProduct)
    {
        var lProductToReturn = new DeltaDNA.Product();
        // The localized price is passed with its ISO code so CurrencyConverter can turn it into an
        // integer minor-unit amount, which SetRealCurrency takes.
        int value = CurrencyConverter.ConvertToMinorCurrencyUnit(aProduct.metadata.isoCurrencyCode,
                                                                 aProduct.metadata.localizedPrice);
        lProductToReturn.SetRealCurrency(aProduct.metadata.isoCurrencyCode, value);
        return lProductToReturn;
    }

    private DeltaDNA.Product GetReceivedProductObject(UnityEngine.Purchasing.Product aProduct)
    {
        var lProductToReturn = new DeltaDNA.Product();

        // Reads Bundle, not aProduct, so a null Bundle throws here.
        int len = Bundle.itemList.Count;
        for (int i = 0; i < len; i++)
        {
            ShopBundleItem item = Bundle.itemList[i];

            // Only the first enabled currency item is reported; the break skips any later ones,
            // and with none the product is returned empty.
            if (item.enabled && item.type == EShopBundleType.ECurrency)
            {
                lProductToReturn.AddVirtualCurrency("COMIX",
                                                    ECurrencyType.Hard.ToString(),
                                                    NCalcUtil.Evaluate(item.quantityFormula, 0));
                break;
            }
        }

        return lProductToReturn;
    }
}
