/*
 * Drives the card bag screen. On enable it marks the main menu as being on the hero page, and
 * after the frame ends it shows one of two tab groups chosen by the current hero list mode. On
 * disable it clears that state. It also finds card items in the grid, updates the sell labels, and
 * sends the reaction button to a main menu action picked by the same list mode.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CardBagUI : MonoBehaviour {

    public GameObject mCardGrid;
    public GameObject btnLevelupConfirm;
    public UILabel sellCountLabel;
    public UILabel sellValueLabel;

    public TabAgent tabAgent_ViewAndSell;//查看和出售卡牌时，使用的tab按钮主组
    public TabAgent tabAgent_SelectHero;//选择卡牌时，使用的tab按钮组

    // Use this for initialization
    void Start() {

    }

    // Update is called once per frame
    void Update() {

    }

    private void OnEnable() {
        EnableTabAgent();
        MainMenu.instance.CurentUIMenuState = MainMenu.UIMenuState.OnHeroMain;
    }

    /// <summary>
    /// Clears the menu state; OnDisable calls it so the hidden screen no longer counts as the hero
    /// page.
    /// </summary>
    private void OnDisble() {
        MainMenu.instance.CurentUIMenuState = MainMenu.UIMenuState.None;
    }

    private void OnDisable() {
        OnDisble();
    }

    public GameObject GetCardGrid() {
        return mCardGrid;
    }

    /// <summary>
    /// Scans the grid's children in order and skips any without a CardItemUI or card. Returns the
    /// first whose card CharacterId equals id, or null when none matches.
    /// </summary>
    public CardItemUI GetCardById(int id) {
        for (int i = 0; i < mCardGrid.transform.childCount; i++) {
            CardItemUI itemUI = mCardGrid.transform.GetChild(i).gameObject.GetComponent<CardItemUI>();
            if (itemUI == null)
                continue;

            Character card = itemUI.GetCard();
            if (card == null)
                continue;

            if (itemUI.GetCard().CharacterId == id)
                return itemUI;
        }
        return null;
    }

    //反应按钮被按，意图进入另一个页面
    public void ReactionButtonClicked() {
        //根据不同的子模式，进入不同的反应
        if (MainMenu.instance.CurHeroPageMode == MainMenu.HeroListMode.LevelupMaterial) {
            //进入确认界面
            MainMenu.instance.OnLevelupConfirm();

        }
        else if (MainMenu.instance.CurHeroPageMode == MainMenu.HeroListMode.EvolutionTarget) {
            MainMenu.instance.OnEvoTab();
        }
        else if (MainMenu.instance.CurHeroPageMode == MainMenu.HeroListMode.LevelupTarget)
        {
            //要直接进行确认
            MainMenu.instance.OnLevelupConfirm();
        }
        else
        {
            MainMenu.instance.OnMyTeam();

        }

    }

    public void SetSellCountLabel(int count) {
        sellCountLabel.text = count.ToString();
    }

    public void SetSellValueLabel(int value_) {
        sellValueLabel.text = value_.ToString();
    }

    public void EnableTabAgent() {
        StartCoroutine(EnableTabAgentYield());
    }
    /// <summary>
    /// Waiting for end of frame reads the mode after the rest of this frame's code has run, not
    /// when OnEnable fires. Sell and the mode with value 0 get the view-and-sell tabs; every other
    /// mode gets the select tabs.
    /// </summary>
    IEnumerator EnableTabAgentYield() {
        yield return new WaitForEndOfFrame();
        if (MainMenu.instance.CurHeroPageMode == MainMenu.HeroListMode.Sell || (int)MainMenu.instance.CurHeroPageMode == 0) {
            EnableTabAgent_ViewAndSell();
        }
        else {
            EnableTabAgent_SelectHero();
        }
        yield break;
    }

    private void EnableTabAgent_ViewAndSell() {
        tabAgent_SelectHero.gameObject.SetActive(false);
        tabAgent_ViewAndSell.gameObject.SetActive(true);
    }

    private void EnableTabAgent_SelectHero() {
        tabAgent_ViewAndSell.gameObject.SetActive(false);
        tabAgent_SelectHero.gameObject.SetActive(true);
    }
}
