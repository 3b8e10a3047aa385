// Stand-in for the "Splash" scene: the Splash root (its fields filled as placeholders), its three preview cards and an NGUI camera.
using UnityEngine;

public static partial class Scenes
{
    static partial void RegisterSplash()
    {
        // CardModelTemplate.modelTemplates is indexed by ModelType (Small, Normal, Large, Special).
        PlayerLoop.SetArrayLength(typeof(CardModelTemplate), "modelTemplates", 4);
        PlayerLoop.RegisterScene(Constants.SPLASH_SCREEN, () =>
        {
            UIRoot();
            PlayerLoop.CreateSceneObject(Constants.SPLASH_SCREEN, typeof(global::Splash));
            // The loading overlay is hidden until a load shows it.
            PlayerLoop.CreateSceneObject(Constants.SPLASH_SCREEN + "/loadingPopup", typeof(LoadingPopup)).SetActive(false);
            // Preview cards, in child order: characters 342, 343, 344.
            for (int i = 0; i < 3; i++) PlayerLoop.CreateSceneObject(Constants.SPLASH_SCREEN + "/previewCard" + i, typeof(CardModelTemplate));
        });
    }
}
