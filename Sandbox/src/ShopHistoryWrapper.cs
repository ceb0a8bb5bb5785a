/*
 * Fills the list once, in Start, from ShopBrowserFrame's selected shop: the caption takes the
 * shop's name, each history entry becomes a row under instanceGrid, and noneLabel shows only when
 * the history is empty.
 */
using UnityEngine;

/// <summary>
/// Lists the days in the browsed shop's instanceHistory, latest first, one ShopInstanceItem each.
/// </summary>
public class ShopHistoryWrapper : MonoBehaviour
{
    public UILabel caption;
    public UIGrid instanceGrid;
    public GameObject instanceItemPrefab;
    public UILabel noneLabel;
    public UILabel[] lb_localizations;

    void InitLocalizationLabels()
    {
        for (int i = 0; i < lb_localizations.Length; i++)
        {
            lb_localizations[i].text = App.StringResCtrl.GetMutiText(lb_localizations[i].text);
        }
    }

    void Start()
    {
        InitLocalizationLabels();
        PBViewShop shop = ShopBrowserFrame.Instance.SelectedShop;
        caption.text = shop.name;

        // Walks backwards so the last entry becomes the first row, while names keep the original
        // index; with three entries the rows are instance2, instance1, instance0.
        for (int i = shop.instanceHistory.Count - 1; i >= 0; i--)
        {
            ShopInstanceStatus status = shop.instanceHistory[i];
            GameObject go = Instantiate(instanceItemPrefab);
            go.name = "instance" + i;
            go.transform.parent = instanceGrid.transform;
            go.transform.localScale = new Vector3(1, 1, 1);
            ShopInstanceItem item = go.GetComponent<ShopInstanceItem>();
            item.instanceName.text = status.instanceName;
            item.stars.text = "" + status.stars;
        }
        instanceGrid.Reposition();

        noneLabel.gameObject.SetActive(shop.instanceHistory.Count == 0);
    }
}
