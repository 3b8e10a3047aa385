// The developer test scenes load by name from the start and do what their keys and clicks do.
using System;
using UnityEngine;
using Xunit;

/// <summary>
/// Drives the developer scenes one after another in a single test, so each Load depends on the
/// scene before it having loaded and handled its input cleanly.
/// </summary>
public class DevSceneTests
{
    /// <summary>
    /// Runs two frames after the load so the level switch can finish, then fails unless the loaded
    /// level name equals the requested one, so a misspelt scene name fails here and not at a later
    /// lookup.
    /// </summary>
    static void Load(string scene)
    {
        Application.LoadLevel(scene);
        PlayerLoop.Frames(2);
        Assert.Equal(scene, Application.loadedLevelName);
    }

    /// <summary>
    /// Presses the key and runs two frames so the scene's per-frame code can react before the
    /// caller asserts on it.
    /// </summary>
    static void Key(KeyCode key)
    {
        PlayerLoop.PressKey(key);
        PlayerLoop.Frames(2);
    }

    static GameObject At(string path) { return PlayerLoop.FindByPath(path); }

    [Fact]
    public void DeveloperScenesLoadByNameAndAnswerTheirKeysAndClicks()
    {
        // Boots to the splash scene before any developer scene is loaded by name.
        TestGame.BootToSplash();

        Load("TestScene");
        CurtainAnimation curtain = TestGame.Find<CurtainAnimation>();
        Key(KeyCode.F1);
        Assert.Equal("Open", curtain.leftCurtain.GetComponentInChildren<Animator>().currentState);
        Key(KeyCode.F2);
        Assert.Equal("Close", curtain.rightCurtain.GetComponentInChildren<Animator>().currentState);

        Load("signuptest");
        Key(KeyCode.F1);
        SignUpDayUI signup = TestGame.Find<signuptest>().signupui;
        Assert.Equal(42, signup.calendarUI.dayGrid.transform.childCount);
        Assert.Equal(TaskCategory.HalfYear1, GameManager.GetInstance().CurrentPlayer.MonthTaskType);

        Load("ExpeidtionTest");
        Animator animator = TestGame.Find<ExpeidtionTest>().animator;
        Key(KeyCode.F2);
        Assert.True(animator.GetBool("Run2"));
        Key(KeyCode.F4);
        Assert.Equal("All", animator.currentState);

        Load("JPusthTest");
        Assert.Equal("Main Camera", TestGame.Find<JPusthTest>().name);
        PlayerLoop.PressGuiButton("startJPush");
        PlayerLoop.Frame();
        Assert.True(anysdk.AnySDKPush.getInstance().Started);
        PlayerLoop.PressGuiButton("stopJPush");
        PlayerLoop.Frame();
        Assert.False(anysdk.AnySDKPush.getInstance().Started);

        Load("tutorialTestButton");
        Assert.Equal("Test Button!", TestGame.Find<TutorialTemplate>().dialogLabel.text);
        Assert.Throws<ArgumentException>(() => TestGame.Click("UI Root/tutorialTestButton"));   // any tap goes on; the button is off

        Load("LoadPrefab");
        // Sends OnClick straight to the button through UICamera.Notify, with no simulated tap,
        // then expects the LoadPrefab root to hold two children.
        UICamera.Notify(At("LoadPrefab/Button"), "OnClick", null);
        Assert.Equal(2, At("LoadPrefab").transform.childCount);

        Load("CreatDestroy");
        CreatDestroy creat = TestGame.Find<CreatDestroy>();
        // The first click must leave exactly one UIPanel on creat.go, and the second must remove
        // it.
        UICamera.Notify(creat.gameObject, "OnClick", null);
        Assert.Single(creat.go.GetComponents<UIPanel>());
        UICamera.Notify(creat.gameObject, "OnClick", null);
        // Unity destroys components at the end of a frame, so one frame must run before the panel
        // can be gone.
        PlayerLoop.Frames(1);
        Assert.Empty(creat.go.GetComponents<UIPanel>());

        Load("Control3");
        UICamera.Notify(At("Control3"), "OnClick", null);
        Assert.Equal("Words", At("Control3/nav/button1/Label").GetComponent<UILabel>().text);
        Assert.Equal("Cards", At("Control3/nav/button2/Label").GetComponent<UILabel>().text);
        Assert.True(At("Control3/nav/button3").activeSelf);
        Assert.False(At("Control3/nav/button4").activeSelf);
        Assert.Equal("isselect", At("Control3/nav/button1").GetComponent<UISprite>().spriteName);

        Load("testLoader");
        Assert.NotNull(TestGame.Find<testLoader>().nav);

        Load("RotateTest");
        Transform t = TestGame.Find<RotateTest>().transform;
        // After ten more frames the y angle must fall between 9 and 11 degrees, one degree of
        // slack either side of 10.
        PlayerLoop.Frames(10);
        Assert.InRange(t.eulerAngles.y, 9f, 11f);

        // An exception logged by any scene during the run fails the test even when every assertion
        // passed.
        Assert.Equal(0, PlayerLoop.ExceptionCount);
    }
}
