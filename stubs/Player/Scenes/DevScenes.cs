// Stand-in for the developer test scenes: each test script on its own root, registered under its class name (load with `scene <name>`).
using UnityEngine;

public static partial class Scenes
{
    static partial void RegisterDevScenes()
    {
        // F1/F2 open/close the curtain under it.
        PlayerLoop.RegisterScene("TestScene", () =>
        {
            PlayerLoop.CreateSceneObject("TestScene", typeof(TestScene));
            PlayerLoop.CreateSceneObject("TestScene/CurtainAnimation", typeof(CurtainAnimation));
        });
        // F1 opens the daily sign-in calendar under it (a UI camera for the popup it may open).
        PlayerLoop.RegisterScene("signuptest", () =>
        {
            UIRoot();
            PlayerLoop.CreateSceneObject("signuptest", typeof(signuptest));
        });
        // F1-F3 set the animator's triggers Run1-Run3, F4 plays "All".
        PlayerLoop.RegisterScene("ExpeidtionTest", () => PlayerLoop.CreateSceneObject("ExpeidtionTest", typeof(ExpeidtionTest)));
        // Renames itself "Main Camera" and draws three push buttons with OnGUI.
        PlayerLoop.RegisterScene("JPusthTest", () => PlayerLoop.CreateSceneObject("JPusthTest", typeof(JPusthTest)));
        // Opens a tutorial step pointing at itself (the template goes under the UI camera).
        PlayerLoop.RegisterScene("tutorialTestButton", () =>
        {
            UIRoot();
            PlayerLoop.CreateSceneObject("UI Root/tutorialTestButton", typeof(UIButton), typeof(BoxCollider), typeof(tutorialTestButton));
        });
        // A click on Button clones the container prefab beside it.
        PlayerLoop.RegisterScene("LoadPrefab", () =>
        {
            GameObject button = PlayerLoop.CreateSceneObject("LoadPrefab/Button", typeof(LoadPrefab));
            button.GetComponent<LoadPrefab>().ScrollViewContainer = Resources.Load("ScrollViewContainer");
        });
        // Clicks add and remove a UIPanel on its target.
        PlayerLoop.RegisterScene("CreatDestroy", () => PlayerLoop.CreateSceneObject("CreatDestroy", typeof(CreatDestroy)));
        // A click shows the first `count` tabs of the nav bar, named from `names`.
        PlayerLoop.RegisterScene("Control3", () =>
        {
            Control3 c = PlayerLoop.CreateSceneObject("Control3", typeof(Control3)).GetComponent<Control3>();
            c.names = new string[] { "Words", "Cards" };
            c.count = 3;
            NavBar("Control3/nav");
        });
        // Only holds a nav bar.
        PlayerLoop.RegisterScene("testLoader", () =>
        {
            PlayerLoop.CreateSceneObject("testLoader", typeof(testLoader));
            NavBar("testLoader/nav");
        });
        // Turns one degree a frame.
        PlayerLoop.RegisterScene("RotateTest", () => PlayerLoop.CreateSceneObject("RotateTest", typeof(RotateTest)));
    }

    // A navControl whose children are the tab buttons button1..button4, each with its label as first child.
    static void NavBar(string path)
    {
        PlayerLoop.CreateSceneObject(path, typeof(navControl));
        for (int i = 1; i <= 4; i++)
        {
            PlayerLoop.CreateSceneObject(path + "/button" + i, typeof(UISprite), typeof(UIButton));
            PlayerLoop.CreateSceneObject(path + "/button" + i + "/Label", typeof(UILabel));
        }
    }
}
