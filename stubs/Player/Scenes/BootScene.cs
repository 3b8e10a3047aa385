// Stand-in for the boot scene: GameApplication (kept across loads), an NGUI camera for the popups it opens, and the guide prefab's mask wiring.
using UnityEngine;

public static partial class Scenes
{
    public const string Boot = "Boot";

    static partial void RegisterBoot()
    {
        PlayerLoop.RegisterScene(Boot, () =>
        {
            UIRoot();
            PlayerLoop.CreateSceneObject("GameApplication", typeof(GameApplication));
            // The guide's prefab: a tap on its mask or special background (hidden until a step shows it) runs its template's OnOtherAreaClicked.
            TutorialTemplate guide = Resources.Load<GameObject>("UIPrefabs/TutorialTemplate").GetComponent<TutorialTemplate>();
            guide.specialBackground.SetActive(false);
            foreach (GameObject g in new[] { guide.maskArea, guide.specialBackground })
                g.AddComponent<UIEventTrigger>().onClick.Add(new EventDelegate(() => NGUITools.FindInParents<TutorialTemplate>(UIEventTrigger.current.gameObject).OnOtherAreaClicked()));
        });
    }

    // Every NGUI scene has a UI Root (with its panel) and a UICamera under it; popups are parented there.
    static GameObject UIRoot()
    {
        PlayerLoop.CreateSceneObject("UI Root", typeof(UIRoot), typeof(UIPanel));
        return PlayerLoop.CreateSceneObject("UI Root/Camera", typeof(Camera), typeof(UICamera));
    }
}
