/*
 * Shop row that wraps a UIToolItem. Assigning ItemData pushes the data into that item and wires
 * its buy and use buttons so they pass the item on through OnBuy and OnUse. OnCreate must run
 * first, because Init uses the Item it caches.
 */
using System;
using UnityEngine;

// ShopTableItem
public class ShopTableItem : UITableItem
{
    #region MyRegion

    public UIToolItem Item { get; set; }

    public UI_ItemShop.ItemData ItemData
    {
        get { return _ItemData; }
        set
        {
            _ItemData = value;
            Init(value);
        }
    }

    public Action<UIToolItem> OnBuy;

    public Action<UIToolItem> OnUse;

    public override void OnClick()
    {
        base.OnClick();
    }
    public override void OnCreate(UnityEngine.Transform trans)
    {
        base.OnCreate(trans);
        Item = trans.GetComponent<UIToolItem>();
    }

    private void HandleUseMouseClickClick(object sender, UIMouseClick.ClickArgs e)
    {
        if (OnUse != null)
        {
            OnUse(Item);
        }
    }

    private void HandleBuyMouseClickClick(object sender, UIMouseClick.ClickArgs e)
    {
        if (OnBuy != null)
        {
            OnBuy(Item);
        }
    }

    public override void OnSelected(bool flag)
    {
        base.OnSelected(flag);

    }

    #endregion


    UI_ItemShop.ItemData _ItemData;
    /// <summary>
    /// The -= before += lets ItemData be assigned again and again without stacking duplicate
    /// handlers, as UI_ItemShop does each time it refills or refreshes rows.
    /// </summary>
    private void Init(UI_ItemShop.ItemData i)
    {
        Item.SetData(i);

        if (Item.BuyClick != null)
        {
            Item.BuyClick.Click -= HandleBuyMouseClickClick;
            Item.BuyClick.Click += HandleBuyMouseClickClick;
        }

        if (Item.UseClick != null)
        {
            Item.UseClick.Click -= HandleUseMouseClickClick;
            Item.UseClick.Click += HandleUseMouseClickClick;
        }
        // Use is enabled only when at least one is owned and the data marks it usable. For
        // example, OwnerCount 0 disables it even when IsCanUsed is true.
        Item.CanUse(i.OwnerCount>0 && i.IsCanUsed);
    }
}
