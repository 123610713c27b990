using System.Collections.Generic;

using UnityEngine;

using Xunit;

public class WindowFrameworkTests
{
    /// <summary>
    /// A window made by the manager finds its widget by child name, and the toolkit's OnClick on
    /// that widget's object reaches the handler the window registered (UI_Rename's OK button
    /// hands the typed name to OK).
    /// </summary>
    [Fact]
    public void ClickOnWidgetReachesWindowHandler()
    {
        UI_Rename rename = UIWindowManager.Singleton.CreateWindow<UI_Rename>();
        string named = null;
        rename.OK = name => named = name;
        rename.Name = "Castle";

        Transform ok = UIToolkits.FindChild(rename.mUIObject.transform, "ok");
        Assert.Same(ok.GetComponent<UIImageButton>(), rename.GetChildComponent<UIImageButton>("ok"));

        ok.gameObject.SendMessage("OnClick");

        Assert.Equal("Castle", named);
    }

    /// <summary>
    /// A message box asked to show while it is shown shows the latest text, as a reconnect's
    /// "Trying to reconnect" replaces "Disconnected".
    /// </summary>
    [Fact]
    public void AShownMessageBoxTakesTheNewText()
    {
        UI_MessageBox box = UIWindowManager.Singleton.CreateWindow<UI_MessageBox>();
        box.Width = 400;
        box.ErrorCode = "Disconnected";
        box.ShowDialogWindow();
        box.ErrorCode = "Trying to reconnect";
        box.ShowDialogWindow();

        Assert.Equal("Trying to reconnect", box.GetChildComponent<UILabel>("lbl_title").text);
        box.HideWindow();
    }

    /// <summary>
    /// The template row is the list's first row: Count adds clones beside it, and a Count of 0
    /// hides the template until rows are asked for again.
    /// </summary>
    [Fact]
    public void ListRowsStartFromTheTemplateRow()
    {
        GameObject table = new GameObject("table");
        table.AddComponent<UITable>();
        GameObject template = new GameObject("row");
        template.transform.parent = table.transform;

        UITableItemManager<UITableItem> rows = new UITableItemManager<UITableItem>();
        rows.Init(template.transform);
        Assert.Equal(1, rows.Count);
        Assert.Same(template, rows[0].gameObject);

        rows.Count = 3;
        Assert.Equal(3, table.transform.childCount);
        Assert.Same(template, rows[0].gameObject);

        rows.Count = 0;
        Assert.False(template.active);
        rows.Count = 1;
        Assert.True(template.active);
        Assert.Same(template, rows[0].gameObject);
    }

    /// <summary>
    /// A building window writes its benefit lines from the last to the first, then sets their
    /// count: a Count that drops hides the rows past it and keeps their texts for the next rise.
    /// </summary>
    [Fact]
    public void BenefitLinesWrittenLastToFirstAllShow()
    {
        GameObject panel = UIWindowManager.Singleton.InstancePreb("UI_UpgradeBenefits");
        UI_UpgradeBenefits benefits = new UI_UpgradeBenefits();
        benefits.OnCreate(panel);

        benefits.benefits2 = "third";
        benefits.benefits1 = "second";
        benefits.benefits0 = "first";
        benefits.BenefitsCount = 3;

        List<string> shown = new List<string>();
        foreach (Transform row in panel.transform.Find("benefits_table"))
        {
            if (row.gameObject.active)
            {
                shown.Add(row.GetComponent<UILabel>().text);
            }
        }
        Assert.Equal(new[] { "first", "second", "third" }, shown);
    }
}
