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
}
