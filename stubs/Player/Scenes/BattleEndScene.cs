// Stand-in for the BattleEnd (result) scene: BattleEnd with its continue button, friend screen (the offer's yes and no buttons), curtain and word schedule panel; the result panel is filled from its fields.
using UnityEngine;

public static partial class Scenes
{
    static partial void RegisterBattleEnd()
    {
        PlayerLoop.RegisterScene(Constants.RESULT_SCREEN, () =>
        {
            UIRoot();
            const string E = "UI Root/Camera/BattleEnd";
            BattleEnd end = PlayerLoop.CreateSceneObject(E, typeof(BattleEnd)).GetComponent<BattleEnd>();
            end.continueButton = Button(E + "/OnContinue", end.gameObject, "OnContinue");
            // The helper's offer: its yes and no buttons in the friend screen, which ShowFriend shows.
            end.friendSceen = PlayerLoop.CreateSceneObject(E + "/friendSceen");
            end.friendSceen.SetActive(false);
            end.AddFriendYesBtn = Button(E + "/friendSceen/OnAddFriend", end.gameObject, "OnAddFriend");
            end.AddFriendNoBtn = Button(E + "/friendSceen/GoToMain", end.gameObject, "GoToMain");
            PlayerLoop.CreateSceneObject(E + "/CurtainAnimation", typeof(CurtainAnimation));
            // The book label sits in a frame widget that the word show state shows and hides (its parent UIRect); the frame
            // has a root of its own, since a widget placed under the UI Root would be taken by every field of its type there.
            BattleEndWordScheduleUI words = PlayerLoop.CreateSceneObject(E + "/wordSchdeduleScript", typeof(BattleEndWordScheduleUI)).GetComponent<BattleEndWordScheduleUI>();
            PlayerLoop.CreateSceneObject("bookFrame", typeof(UIWidget));
            words.bookLabel = PlayerLoop.CreateSceneObject("bookFrame/bookLabel", typeof(UILabel)).GetComponent<UILabel>();
        });
    }
}
