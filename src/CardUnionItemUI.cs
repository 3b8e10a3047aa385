/*
 * Fills one union entry: its name and description, plus a row of card slots, one for each partner
 * character id. Each slot is a CardItemUI loaded from a prefab, scaled down, and wired to open the
 * hero display. The grid is then asked to lay out again.
 */
using UnityEngine;
using System.Collections.Generic;

public class CardUnionItemUI : MonoBehaviour {
    
    public UILabel unionNameLabel = null;
    public UILabel unionDescLabel = null;
    public GameObject itemGrid = null;
    
    void Start () 
    {
    }
    
    void Update () 
    {
    }
    
    #region Public methods
    /// <summary>
    /// Old slots are destroyed first, so calling this again replaces the row instead of adding to
    /// it.
    /// </summary>
    public void SetRecord(CardUnionRecord record)
    {
        DestroyItems();
        unionNameLabel.text = record.Name;
        unionDescLabel.text = record.Desc;
        
        // set hero items
        List<TeamCharacter> cs = new List<TeamCharacter>();
        foreach (int cid in record.Partners)
        {
            // Each partner id builds a fresh TeamCharacter from the character container, not a
            // card the player owns.
            Character c = GameManager.GetInstance().CharacterContainer.GetCharacter(cid, 1);
            cs.Add(new TeamCharacter(c));
        }
        
        for (int i = 0; i < cs.Count; i++)
        {
            TeamCharacter card = cs[i];
            GameObject obj = UISystem.Instance.LoadUIPrefab("card", itemGrid, "UIPrefabs/CardItemTemplate");
            CardItemUI cardui = obj.GetComponent<CardItemUI>();
            cardui.SetCard(card);
            cardui.SetScale(0.7f);
            cardui.BindEventCallback(cardui.OnHeroDisplay);
        }
        
        UIGrid grid = itemGrid.GetComponent<UIGrid>();
        // repositionNow makes the UIGrid lay out the newly added slots.
        grid.repositionNow = true;
    }
    #endregion

    #region Private methods
    private void DestroyItems()
    {
        UISystem.Instance.DestroyUIPrefabsInChildren(itemGrid.transform);
    }
    
    private void OnPartyClicked()
    {
    }
    #endregion
}
