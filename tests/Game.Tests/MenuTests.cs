using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The top-right menu, the back-to-map button and the rate-us pop-up.
public class MenuTests
{
    static void ClickIn(Component root, string path) { EngineHost.Click(root.transform.Find(path).gameObject); }

    // A UI button wired in the Inspector to target.method(arg).
    static Image Button(string name, Transform parent, Object target, string method, object arg = null)
    {
        var image = Scene.Add<Image>(name, parent, true);
        image.gameObject.AddComponent<Button>().onClick.AddPersistentListener(target, method, arg);
        return image;
    }

    // The menu as the pages hold it; its fields are set before it wakes, as a scene's are.
    static TopRightButtonController Menu()
    {
        Scene.New("MapPage");
        UnlockManager.instance.SetMapLevel(3);
        var root = Scene.Make("TopRight", null, true);
        root.SetActive(false);
        var menu = root.AddComponent<TopRightButtonController>();
        foreach (var n in new[] { "List", "Rateus", "Home", "Reset" }) menu.Set("btn" + n, Button("Button" + n, root.transform, menu, "OnClickButton", "Button" + n));
        var audio = Scene.Add<Image>("ButtonAudio", root.transform, true);
        audio.gameObject.AddComponent<Toggle>();
        menu.Set("btnAudio", audio).Set("btnShop", Button("ButtonShop", root.transform, menu, "OnClickButton", "ButtonIAP"))
            .Set("btnOpenSprite", Resources.Load<Sprite>("Open")).Set("btnCloseSprite", Resources.Load<Sprite>("Close"));
        root.SetActive(true);
        EngineHost.Frames(1);
        return menu;
    }

    // The top-right menu: the list closes and opens, audio, rate us, shop, reset after a yes, and home.
    [Fact]
    public void TopRightMenuDoesWhatItsButtonsSay()
    {
        var menu = Menu();
        Assert.True(menu.btnAudio.gameObject.activeSelf);
        EngineHost.Click(menu.btnList);
        EngineHost.Step(0.5f);
        Assert.False(menu.btnAudio.gameObject.activeSelf);
        Assert.Equal("Open", menu.btnList.sprite.name);
        EngineHost.Click(menu.btnList);
        EngineHost.Step(0.5f);
        Assert.True(menu.btnHome.gameObject.activeSelf);
        Assert.Equal("Close", menu.btnList.sprite.name);

        EngineHost.Click(menu.btnAudio);
        Assert.Equal(0, PlayerPrefs.GetInt("audio", 1));
        Assert.Equal(0f, AudioListener.volume);

        EngineHost.Click(menu.btnRateus);
        Assert.NotNull(Object.FindObjectOfType<RateUsPopUp>());

        // The shop button goes when the menu wakes; its case still opens the shop.
        Assert.True(menu.btnShop == null);
        menu.OnClickButton("ButtonIAP");
        Assert.Equal(Scene.Canvas, Object.FindObjectOfType<IapPopUp>().transform.parent);

        foreach (var yes in new[] { false, true })
        {
            EngineHost.Click(menu.btnReset);
            EngineHost.Step(1f);
            ClickIn(ConfirmPopUpController.instance, yes ? "Container/BtnYes" : "Container/BtnNo");
            EngineHost.Step(1f);
            Assert.Equal(yes ? 1 : 3, UnlockManager.instance.GetUnlockMapLevel());
            Assert.Equal(yes ? "HomePage" : "MapPage", EngineHost.ActiveScene);
        }
        Scene.NoErrors();

        menu = Menu();
        EngineHost.Click(menu.btnHome);
        Assert.Equal(AdType.Dialog, Loading.current.adType);
        EngineHost.Step(0.5f);
        Assert.Equal("HomePage", EngineHost.ActiveScene);
        Assert.Equal(3, UnlockManager.instance.GetUnlockMapLevel());
    }

    // The back-to-map alert: the garden's pest game pauses behind it (its UI on the Canvas takes
    // OnCameraStart); no stays, yes loads the map.
    [Fact]
    public void BackToMapAsksFirst()
    {
        Scene.New("GardenScene");
        var pests = PageServicesTests.RunPests(PageServicesTests.Garden(false));
        var button = Scene.Make("BtnMap", null, true);
        button.AddComponent<Image>();
        button.AddComponent<Button>().onClick.AddPersistentListener(button.AddComponent<MapButtonController>(), "OnClickButton");

        foreach (var yes in new[] { false, true })
        {
            EngineHost.Click(button);
            EngineHost.Step(1f);
            Assert.True((bool)pests.Get("m_isPause"));
            Assert.NotNull(Scene.Canvas.Find("PausePopUp(Clone)"));
            ClickIn(Object.FindObjectOfType<BackMapAlertPopController>(), yes ? "Container/BtnYes" : "Container/BtnNo");
            EngineHost.Step(1f);
            Assert.Equal(yes ? "MapPage" : "GardenScene", EngineHost.ActiveScene);
        }
        Scene.NoErrors();
    }

    // Rate us: rate reaches the store's rating page; close takes the pop-up away.
    [Fact]
    public void RateUsOpensTheStoreAndCloses()
    {
        Scene.New("MapPage");
        var popup = Object.Instantiate(Resources.Load<RateUsPopUp>("RateUsPopUp"));
        popup.transform.SetParent(Scene.Canvas);
        EngineHost.Step(1f);
        ClickIn(popup, "Container/BtnRate");
        Assert.True(PluginManager.Instance.isShowRate);
        Assert.Equal(1, PluginManager.Instance.ratePlugin.rateCount);
        ClickIn(popup, "Container/BtnClose");
        EngineHost.Step(1f);
        Assert.True(popup == null);
        Scene.NoErrors();
    }
}
