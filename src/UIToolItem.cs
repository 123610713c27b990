using UnityEngine;

/// <summary>
/// A shop item row: shows an item's name, price, owned count and icon on the child widgets
/// lbl_name, lbl_price, lbl_count and icon, with the buy and use buttons btn_buy and btn_use.
/// </summary>
public class UIToolItem : MonoBehaviour
{
    public UI_ItemShop.ItemData Data { get; private set; }

    public UIMouseClick BuyClick
    {
        get
        {
            return UIToolkits.FindChild(transform, "btn_buy").gameObject.AddChildComponentMouseClick(null);
        }
    }

    public UIMouseClick UseClick
    {
        get
        {
            return UIToolkits.FindChild(transform, "btn_use").gameObject.AddChildComponentMouseClick(null);
        }
    }

    /// <summary>
    /// The item's key, as the analytics record it.
    /// </summary>
    public string ItemName
    {
        get
        {
            return Data.Key;
        }
    }

    public void SetData(UI_ItemShop.ItemData data)
    {
        Data = data;
        transform.GetChildComponent<UILabel>("lbl_name").text = GameData.Language[data.Key];
        transform.GetChildComponent<UILabel>("lbl_price").text = data.Price.ToString();
        transform.GetChildComponent<UISprite>("icon").spriteName = data.Icon;
        UpdateData(data.OwnerCount, true);
    }

    /// <summary>
    /// After a purchase: the new owned count, and whether the item can still be bought.
    /// </summary>
    public void UpdateData(int quantity, bool canBuy)
    {
        Data.OwnerCount = quantity;
        transform.GetChildComponent<UILabel>("lbl_count").text = quantity.ToString();
        UI_Extensions.Enable(transform.GetChildComponent<UIImageButton>("btn_buy"), canBuy);
    }

    public void CanUse(bool canUse)
    {
        UI_Extensions.Enable(transform.GetChildComponent<UIImageButton>("btn_use"), canUse);
    }
}
