/*
 * Shows one card from the player's bag in either a normal info area holding its model or a card
 * union area listing its union records, with only one area active at a time. Left and right paging
 * step through the player's character list from the main menu's selected card, wrap at both ends,
 * and hand the new card back to the main menu to display. The share button opens a share screen
 * prefab under the UI camera.
 */
using UnityEngine;
using System.Collections.Generic;

public class CardInfoShowUI : MonoBehaviour {
    public GameObject normalInfoArea;//常规信息tab
    public GameObject cardUnionArea;
    public UIButton shareButton;//看板上的分享按钮，用于显示时装页面
    public GameObject mShowHouse;

    public GameObject mButtonConfirm;

    public CardModelTemplate cardModelTemplate;

    public RankProgressBar rankProgressBar;

    public GameObject unionGrid;

    // Use this for initialization
    void Start() {

    }

    // Update is called once per frame
    void Update() {

    }

    public GameObject GetShowHouse() {
        return mShowHouse;
    }

    //获得确定按钮
    public GameObject GetButtonConfirm() {
        return mButtonConfirm;
    }

    /// <summary>
    /// Always switches back to the normal info area first, so a union view left open for a previous
    /// card is hidden. The model is then shown at scale 240.
    /// </summary>
    public void SetCard(TeamCharacter card) {
        OnNormalInfoShow();

        //显示卡牌的模型
        cardModelTemplate.SetCard(card, true, false);
        cardModelTemplate.SetModelScale(240);
    }

    public void OnPageLeftClicked(GameObject go) {
        Debug.Log("CardInfoShowUI.OnPageLeftClicked");


        MainMenu menu = NGUITools.FindInParents<MainMenu>(gameObject);

        if (menu.SelectedCardInBag == null)
            return;

        GameManager gm = GameManager.GetInstance();
        bool findCardInBag = false;
        int curCardIndex = 0;
        List<TeamCharacter> charList = gm.CurrentPlayer.MyCharacter;
        // Finds the selected card's position in the player's character list by Id. If the card is
        // not found, including when the list is empty, paging does nothing.
        for (int i = 0; i < charList.Count; i++) {
            if (menu.SelectedCardInBag.Id == charList[i].Id) {
                findCardInBag = true;
                curCardIndex = i;
                break;
            }
        }

        if (!findCardInBag)
            return;

        // Stepping left from the first card wraps to the last: with 3 cards, index 0 becomes 2 and
        // index 1 becomes 0.
        curCardIndex = curCardIndex - 1 >= 0 ? curCardIndex - 1 : charList.Count - 1;

        TeamCharacter nextChar = charList[curCardIndex];
        menu.SelectedCardInBag = nextChar;
        menu.DisplyHeroAttribute(nextChar, menu.ListMode);
    }

    public void OnPageRightClicked(GameObject go) {
        Debug.Log("CardInfoShowUI.OnPageRightClicked");

        MainMenu menu = NGUITools.FindInParents<MainMenu>(gameObject);

        if (menu.SelectedCardInBag == null)
            return;

        GameManager gm = GameManager.GetInstance();

        bool findCardInBag = false;
        int curCardIndex = 0;
        List<TeamCharacter> charList = gm.CurrentPlayer.MyCharacter;
        for (int i = 0; i < charList.Count; i++) {
            if (menu.SelectedCardInBag.Id == charList[i].Id) {
                findCardInBag = true;
                curCardIndex = i;
                break;
            }
        }

        if (!findCardInBag)
            return;

        // Stepping right from the last card wraps to the first: with 3 cards, index 2 becomes 0.
        curCardIndex = curCardIndex + 1 <= charList.Count - 1 ? curCardIndex + 1 : 0;

        TeamCharacter nextChar = charList[curCardIndex];
        menu.SelectedCardInBag = nextChar;
        menu.DisplyHeroAttribute(nextChar, menu.ListMode);
    }

    //点击分享按钮，进入分享界面
    public void OnShareButtonClicked() {
        UICamera uiCamera = FindObjectOfType(typeof(UICamera)) as UICamera;
        // Loads the share screen as a child of the first UICamera found. Learn mode is always set,
        // and card mode is added only when a card is selected.
        GameObject cardShareGo = UISystem.Instance.LoadUIPrefab("ShareUI", uiCamera.gameObject, "UIPrefabs/ShareUI");
        ShareUI share = cardShareGo.GetComponent<ShareUI>();
        share.SetLearnShow();
        //如果是只针对卡片的话，则显示
        if (MainMenu.instance.SelectedCardInBag != null) {
            Debug.Log("card show OnShareButtonClicked");
            share.SetCardShow(MainMenu.instance.SelectedCardInBag);
        }
    }

    //============================================================================
    //Card Union

    public void ShowCardUnionPanel(TeamCharacter card) {
        //1.取消之前显示的项
        DestroyUnionItems();

        //2.查询并重新添加项
        List<CardUnionRecord> recordList = CardUnionTable.Instance.FindRecordByCardId(card.CharacterId);
        // Loads one union item prefab under the grid for each record matching the card's
        // CharacterId. If no records match, the grid stays empty after the earlier clear.
        for (int i = 0; i < recordList.Count; i++) {
            GameObject go = UISystem.Instance.LoadUIPrefab("union", unionGrid, "UIPrefabs/CardUnionItemUI");
            CardUnionItemUI itemUI = go.GetComponent<CardUnionItemUI>();
            itemUI.SetRecord(recordList[i]);
        }

        UIGrid grid = unionGrid.GetComponent<UIGrid>();
        // Asks the grid to lay out the newly added items.
        grid.repositionNow = true;
    }

    //取消现有联图项
    public void DestroyUnionItems() {
        UISystem.Instance.DestroyUIPrefabsInChildren(unionGrid.transform);
    }

    //显示卡牌联图界面
    public void OnCardUnionShow() {
        normalInfoArea.SetActive(false);
        cardUnionArea.SetActive(true);

        ShowCardUnionPanel(MainMenu.instance.SelectedCardInBag);
    }
    public void OnNormalInfoShow() {
        cardUnionArea.SetActive(false);
        normalInfoArea.SetActive(true);
    }
}
