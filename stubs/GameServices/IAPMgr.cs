// Stand-in for the app store behind IAPMgr (compiled into the game, since it calls the game's
// HttpSender). The store answers unpaid: a purchase opens a server order and the store never
// charges it, so no order is closed and no diamonds are credited.
using System.Collections.Generic;

public class IAPMgr
{
    static readonly string[] productIds = { "diamond_01", "diamond_02", "diamond_03", "diamond_04", "diamond_05", "diamond_06" };

    bool initialized;

    public bool Initialized
    {
        get { return initialized; }
    }

    public void Initialize()
    {
        initialized = true;
    }

    public void Update()
    {
    }

    public List<string> GetProductItemNames()
    {
        return new List<string>(productIds);
    }

    /// <summary>The store has no prices to give while unpaid; each product shows an empty price.</summary>
    public List<string> GetProductItemPriceString()
    {
        List<string> prices = new List<string>();
        foreach (string id in productIds)
        {
            prices.Add("");
        }
        return prices;
    }

    public void Buy(string productId)
    {
        HttpSender.OrderOpen(productId);
    }

    public void DoPurchase(string orderId)
    {
    }
}
