/*
 * After the base drag-drop swap, dropping onto another team slot exchanges the two cards'
 * TeamOrder values, taking each slot's GameObject name as its order. It then swaps the slot names
 * so they keep matching, and notifies the tutorial.
 */
using UnityEngine;

public class TeamDragDropItem : DragDropSwapItem {

    protected override void OnDragDropRelease(GameObject surface)
    {
        base.OnDragDropRelease(surface);

        if(surface != null && surface.GetComponent<TeamDragDropItem>() != null)
        {
            CardItemUI srcItemUI = GetComponent<CardItemUI>();
            CardItemUI destItemUI = surface.GetComponent<CardItemUI>();

            if(srcItemUI == null || destItemUI == null)
                return;

            Player p = GameManager.GetInstance().CurrentPlayer;
            if (p == null)
                return;

            TeamCharacter srcCard = srcItemUI.GetCard();
            if (srcCard != null)
            {
                // Slot names must parse as integers, or int.Parse throws. For example, dragging
                // from slot 2 to slot 5 gives the dragged card order 5 and the other card order 2;
                // an empty slot has no card to update.
                srcCard.TeamOrder = int.Parse(destItemUI.gameObject.name);
            }

            TeamCharacter destCard = destItemUI.GetCard();
            if (destCard != null)
            {
                destCard.TeamOrder = int.Parse(srcItemUI.gameObject.name);
            }

            // swap item name (GameObject.name) for other swap handler 
            string t = srcItemUI.gameObject.name;
            srcItemUI.gameObject.name = destItemUI.gameObject.name;
            destItemUI.gameObject.name = t;


            TutorialSystem.Instance.ProcessEvent(new TutorialTeamBeforeFightEvent());
        }
    }
}
