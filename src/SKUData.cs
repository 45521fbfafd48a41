/*
 * Static catalogue that links each PurchaseType to its store SKU ID and stone quantity. It also
 * holds a single purchase token used to check a purchase's developer payload. IAPHandler uses the
 * IDs to query and buy, the ID-to-quantity map to grant stones, and the token pair around each
 * purchase.
 */
using System;
using System.Collections.Generic;

public enum PurchaseType
{
    MagicStone_1,
    MagicStone_2,
    MagicStone_3,
    MagicStone_4,
    MagicStone_5,
    MagicStone_6
}

public static class SKUData
{

    /// <summary>
    /// Built once by the static initializer, so Constants.GetPurchaseId() is read on first use of
    /// SKUData and later changes don't apply.
    /// </summary>
    private static readonly Dictionary<PurchaseType, string> __lookup_ID = new Dictionary<PurchaseType, string>()
    {
    	{ PurchaseType.MagicStone_1, "net.galnetix." + Constants.GetPurchaseId() + "bravestriker.magicstone1" },
   		{ PurchaseType.MagicStone_2, "net.galnetix." + Constants.GetPurchaseId() + "bravestriker.magicstone2" },
    	{ PurchaseType.MagicStone_3, "net.galnetix." + Constants.GetPurchaseId() + "bravestriker.magicstone3" },
    	{ PurchaseType.MagicStone_4, "net.galnetix." + Constants.GetPurchaseId() + "bravestriker.magicstone4" },
        { PurchaseType.MagicStone_5, "net.galnetix." + Constants.GetPurchaseId() + "bravestriker.magicstone5" },
    	{ PurchaseType.MagicStone_6, "net.galnetix." + Constants.GetPurchaseId() + "bravestriker.magicstone6" }
    };

    /// <summary>
    /// Like the ID table, this must hold an entry for every PurchaseType, or
    /// getBoundData_ID2Quantity throws.
    /// </summary>
    private static readonly Dictionary<PurchaseType, int> __lookup_quantity = new Dictionary<PurchaseType, int>()
    {
    	{ PurchaseType.MagicStone_1, 1 },
    	{ PurchaseType.MagicStone_2, 6 },
    	{ PurchaseType.MagicStone_3, 12 },
    	{ PurchaseType.MagicStone_4, 30 },
        { PurchaseType.MagicStone_5, 85 },
    	{ PurchaseType.MagicStone_6, 220 },
    };

    /// <summary>
    /// Only the most recent token is kept. An empty value means none has been created yet.
    /// </summary>
    private static string transactionToken = string.Empty;

    public static string getProductID(PurchaseType type)
    {
        string result = string.Empty;
        // TryGetValue resets result to null when the type is missing, so an unknown type returns
        // null after logging, not the empty string.
        if (__lookup_ID.TryGetValue(type, out result))
        {
            return result;
        }

        UnityEngine.Debug.Log("[SKUData] No such product ID!");
        return result;
    }

    public static int getProductQuantity(PurchaseType type)
    {
        int result = 0;
        // An unknown type gives 0.
        if (__lookup_quantity.TryGetValue(type, out result))
        {
            return result;
        }

        UnityEngine.Debug.Log("[SKUData] No such product ID!");
        return result;
    }

    public static string[] fetchProductIDs()
    {
        // The order follows the dictionary's enumeration, not the declaration order of the enum.
        string[] ids = new string[__lookup_ID.Count];
        __lookup_ID.Values.CopyTo(ids, 0);
        return ids;
    }

    //this will link productID with the amount of magicStone gained!
    public static Dictionary<string, int> getBoundData_ID2Quantity()
    {
        // Rebuilt on each call, e.g. MagicStone_4's ID maps to 30. Add throws if two types share
        // an ID, and the indexers throw if either table lacks a type.
        Dictionary<string, int> data = new Dictionary<string, int>();
        foreach(PurchaseType type in Enum.GetValues(typeof(PurchaseType)))
        {
            data.Add(__lookup_ID[type], __lookup_quantity[type]);
        }
        return data;
    }

    public static string createTransactionToken()
    {
        // Overwrites the previous token, e.g. after tokens A and then B, a purchase carrying A
        // fails verification.
        transactionToken = Guid.NewGuid().ToString();
        return transactionToken;
    }

    public static bool verifyTransactionToken(string token)
    {
        // Returns false while no token exists, so an empty or null payload never matches the empty
        // initial value.
        return string.IsNullOrEmpty(transactionToken) ? false : transactionToken == token;
    }
}
