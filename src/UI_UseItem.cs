/*
 * Window that lists items filtered by category and effect-type pairs, with a use and a buy action
 * on each row. Either Init overload assigns ShowTypes, and its setter rebuilds the list at once
 * through SetData. SetData asks the session for each category's items, keeps those matching the
 * pair's effect type, and fills one table row per item. Row clicks raise OnItemUseClick or
 * OnItemBuyClick. Hiding raises OnClose unless the window was hidden through HideWindow(true).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using ItemData = UI_ItemShop.ItemData;

public class UI_UseItem : UIGameWindow
{
    public event EventHandler<ItemClickArgs> OnItemBuyClick;
    public event EventHandler<ItemClickArgs> OnItemUseClick;
    public event EventHandler OnClose;

    public class CategoryArgs : EventArgs
    {
        public ItemCategory Button { get; set; }
    }

    public UI_UseItem()
    {

    }


    public override void OnCreate()
    {
        DeleteAfterHideInSmallMemMode = true;

        var close = AddChildComponentMouseClick("Close", (s, e) =>
        {
            HideWindow();
        });

        SubPanel = this.GetChildComponent<UIPanel>("SubPanel");
        Table = SubPanel.gameObject.transform.FindChild("Table").gameObject.GetComponent<UITable>();
        
        Title = this.GetChildComponent<UILabel>("Title");

        ItemsTable = new UITableItemManager<ShopTableItem>();
        // The item manager is built from the table's first child transform.
        ItemsTable.Init(Table.gameObject.transform.GetChild(0));

        base.OnCreate();
    }

    // 新的显示方式
    public void Init(ItemCategory category, ItemEffectType type, object obj)
    {
        // Only this overload empties the table before assigning. The list overload leaves the rows
        // as they are until SetData refills them.
        ItemsTable.Count = 0;

        List<UseItemInitData> used = new List<UseItemInitData>();
        used.Add(new UseItemInitData() { Category = category, Type = type });

        ShowTypes = used;

        UseState = obj;
    }
    public void Init(List<UseItemInitData> types, object obj)
    {
        ShowTypes = types;
        UseState = obj;
    }

    List<UseItemInitData> _ShowTypes;
    public List<UseItemInitData> ShowTypes
    {
        get { return _ShowTypes; }
        set {
            // A null or empty list is ignored. The previous ShowTypes stays in place and no
            // refresh happens.
            if ( value == null || value.Count == 0)
            {
                return;
            }
            _ShowTypes = value;
            SetData();
        }
    }

    public object UseState { get; set; }

    public class UseItemInitData
    {
        public ItemCategory Category { get; set; }
        public ItemEffectType Type { get; set; }
    }

    public override void UpdateUIData()
    {
        base.UpdateUIData();
        // Data is refreshed only while visible, since OnShow calls SetData itself.
        if (this.IsVisible)
        {
            SetData();
        }
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        ResetWidget();
    }

    public UILabel Title { get; set; }

    public override void OnHide()
    {
        base.OnHide();

        // CloseFlag is true only during HideWindow(true). This lets a caller hide the window
        // without triggering OnClose.
        if (!CloseFlag && OnClose != null)
        {
            OnClose(this, null);
        }
    }

    public class ItemClickArgs : EventArgs
    {
        public UIToolItem Data { get; set; }
    
    }

    public List<ItemData> Datas { get; set; }

    private GameObject uiToolItem { get; set; }


    public void SetData()
    {
        if (ShowTypes == null)
        {
            return;
        }

        List<ItemData> datas = new List<ItemData>();

       
        foreach (var item in ShowTypes)
        {
            // Items are fetched once per entry, so repeating a category with a different effect
            // type queries it again. A null result for a category is skipped.
            List<ItemData> itemData = GameData.GameLogic.mUser.mSession.GetTargetItems((int)item.Category);

            if (itemData != null)
            {
                // Only items whose EffectType equals this entry's Type are kept. Repeating the
                // same pair adds the same items twice.
                List<ItemData> tmp = itemData.FindAll((ItemData data) =>
                    {
                        return data.EffectType == item.Type;
                    });
                foreach (var d in tmp)
                {
                    datas.Add(d);
                }
            }
        }

        Datas = datas;

        if (Datas != null &&  Datas.Count > 0)
        {
            int i = 0;
            // The row count is set first, so rows zero to Count-1 exist before being filled in
            // list order.
            ItemsTable.Count = Datas.Count;
            foreach (var item in Datas)
            {
                ItemsTable[i].ItemData = item;
                // The use action is enabled only when at least one copy is owned.
                ItemsTable[i].Item.CanUse(item.OwnerCount > 0);
                ItemsTable[i].OnUse = HandleUseMouseClickClick;
                ItemsTable[i].OnBuy = HandleBuyMouseClickClick;
                i++;
            }
        }
        else
        {
            // With no matching items the title becomes "Items" and the table is emptied.
            Title.text = "Items";
            ItemsTable.Count = 0;
        }

        // This makes the UITable lay out the rows again after their number has changed.
        Table.repositionNow = true;
        ResetWidget();
    }

    public override void OnShow()
    {
        base.OnShow();

        SetData();

        // The tween target is adjusted only when the window object carries an AocTweenPosition.
        var pos = mUIObject.gameObject.GetComponent<AocTweenPosition>();
        if (pos == null) return;
        pos.to = new Vector3(0, 0, -100);
    }

    private void HandleUseMouseClickClick(UIToolItem item)
    {
        if (OnItemUseClick != null)
        {
            // An exception thrown by a subscriber is logged as a warning and not rethrown, so the
            // row's click handling carries on.
            try
            {
                OnItemUseClick(this, new ItemClickArgs() { Data = item });
            }
            catch (Exception e)
            {
                Debug.LogWarning(e);
            }
        }
    }

    private void HandleBuyMouseClickClick(UIToolItem item)
    {
        if (OnItemBuyClick != null)
        {
            try
            {
                OnItemBuyClick(this, new ItemClickArgs() { Data = item });
            }
            catch (Exception e)
            {
                Debug.LogWarning(e);
            }
        }
    }

    public void HideWindow(bool flag)
    {
        // The flag stays set only for the duration of the HideWindow call, so OnHide can read it.
        // It is cleared afterwards so later hides raise OnClose again.
        CloseFlag = flag;
        HideWindow();
        CloseFlag = false;
    }

    private bool CloseFlag { get; set; }
    private UIPanel SubPanel;
    private UITable Table;
    private UITableItemManager<ShopTableItem> ItemsTable;

}
