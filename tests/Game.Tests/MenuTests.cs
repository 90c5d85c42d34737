using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>A menu that records its hooks and the events of its elements; created by name, as dynamic menus are.</summary>
public class LifeRecordingMenu : MenuEventCallback
{
    /// <summary>
    /// One entry per hook or event, in call order, so a test can compare the whole sequence at
    /// once; tests clear it after opening to drop the opening hooks.
    /// </summary>
    public readonly List<string> Calls = new List<string>();
    public Button Ok;

    public override void Initialize()
    {
        Calls.Add("Initialize");
        // The button is made a child of the menu at its origin (local z 0), so a tap on it lands
        // inside the menu; the third test puts an element at z -1 in front of it.
        Ok = new GameObject("Ok").AddComponent<Button>();
        Ok.transform.parent = transform;
        Ok.transform.localPosition = Vector3.zero;
    }

    public override void FitToResolution(bool firstTime) { Calls.Add("FitToResolution " + firstTime); }
    public override void AfterTranslation(Language language, bool firstTime) { Calls.Add("AfterTranslation " + firstTime); }
    public override void OnLoad() { Calls.Add("OnLoad"); }
    public override void OnUnload() { Calls.Add("OnUnload"); }
    public override void OnUncaughtEvent(MenuEvent evt) { Calls.Add("Uncaught " + evt.Type); }

    public override void OnMenuEvent(MenuElement element, MenuEvent evt)
    {
        // A Special event also records its value, which is how a tap shows up as "Ok Special 0"
        // before the press and "Ok Special 2" before the release.
        Calls.Add(element.name + " " + evt.Type + (evt.Type == MenuEventType.Special ? " " + evt.SpecialValue : ""));
    }
}

public class MenuTests : SceneTest
{
    /// <summary>Opens the test's menu once the start has logged in and left the book, so that no screen of the start comes over it.</summary>
    private static LifeRecordingMenu OpenMenu()
    {
        GameServer.Server.Start();
        // Ten frames give the start time to come up with the server running before the book is
        // left.
        Engine.Frames(10);
        LeaveTutorialBook();
        MainMenuManager.Instance.CreateDynamicMenu("LifeRecordingMenu");
        MainMenuManager.Instance.AddActiveMenu("LifeRecordingMenu");
        // The callback of the menu created by name is the LifeRecordingMenu component itself,
        // hence the cast.
        return (LifeRecordingMenu)MainMenuManager.Instance.Menus["LifeRecordingMenu"].EventCallback;
    }

    [Fact]
    public void ADynamicMenuRunsItsLifeHooksInOrder()
    {
        StartScene.Create();
        LifeRecordingMenu menu = OpenMenu();
        Assert.Same(menu.GetComponent<TouchMenuManager>(), MainMenuManager.Instance.TopMenu);

        MainMenuManager.Instance.CloseMenu("LifeRecordingMenu");

        // firstTime is True for both the fit and the translation on a first open, and CloseMenu
        // adds only OnUnload.
        Assert.Equal(new[] { "Initialize", "FitToResolution True", "AfterTranslation True", "OnLoad", "OnUnload" }, menu.Calls);
        Assert.Null(MainMenuManager.Instance.TopMenu);
        Assert.False(menu.gameObject.activeSelf);
    }

    [Fact]
    public void ATapOnAButtonPressesAndReleasesItAndFiresItsHandler()
    {
        StartScene.Create();
        LifeRecordingMenu menu = OpenMenu();
        // Cleared so that only the entries caused by the tap are compared.
        menu.Calls.Clear();

        Tap(menu.Ok.gameObject);

        Assert.Empty(Engine.Exceptions);
        // The button's handler sees its events in this order: Special 0, Press, Special 2,
        // Release; afterwards the button is back in the Active state.
        Assert.Equal(new[] { "Ok Special 0", "Ok Press", "Ok Special 2", "Ok Release" }, menu.Calls);
        Assert.Equal(ButtonState.Active, menu.Ok.state);
    }

    [Fact]
    public void AnOpaqueElementInFrontKeepsTheTapUnlessItIsTransparent()
    {
        StartScene.Create();
        LifeRecordingMenu menu = OpenMenu();
        MenuEventEater eater = new GameObject("Eater").AddComponent<MenuEventEater>();
        eater.transform.parent = menu.transform;
        // At local z -1 the eater sits in front of Ok at z 0, so it is hit first; RetrieveElements
        // makes the menu pick up this child, which was added after Initialize.
        eater.transform.localPosition = new Vector3(0f, 0f, -1f);
        menu.RetrieveElements();
        menu.Calls.Clear();

        Tap(menu.Ok.gameObject);
        // The opaque eater takes the press, and the release, which reaches no element, is reported
        // as uncaught.
        Assert.Equal(new[] { "Eater Press", "Uncaught Release" }, menu.Calls);

        menu.Calls.Clear();
        eater.IsTransparent = true;
        Tap(menu.Ok.gameObject);
        // Once transparent, the eater still records its press, but the tap passes through to Ok,
        // which gets its full four events.
        Assert.Equal(new[] { "Eater Press", "Ok Special 0", "Ok Press", "Ok Special 2", "Ok Release" }, menu.Calls);
    }
}
