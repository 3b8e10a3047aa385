/*
 * Drives a level-up screen where a target hero is fed material cards held in the slots under
 * heroList. The summed feed points of those slots give both the exp gained and the coin cost, and
 * SetLevelupInfo previews the stats the target would reach. State is shared through the
 * GameManager singleton: targetHero and the ElementHeroes id list are read by InitHero and cleared
 * on disable, unless the player left to pick materials. Confirming runs OnConfirmLevelup, then
 * SaveDataNew's checks, then SaveDataImpl's request. SaveDataNewAfter then swaps in the server's
 * card, charges coins and plays the particle and counter animations.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

public class LevelUpMenu : MonoBehaviour {
    #region Editor Properties
    public MainMenu parent;
    public GameObject[] characterModels;
    public GameObject confirmButon;
    public GameObject heroList;
    public GameObject targetHero;

    public UILabel coinLabel;
    public UILabel expLabel;
    public UILabel fullExpLabel;
    public UILabel skillRateLabel;
    public UILabel attackLabel;
    public UILabel attackPlusLabel;
    public UILabel hpLabel;
    public UILabel hpPlusLabel;
    public UILabel levelLabel;
    public UILabel levelPlusLabel;
    public UISprite expProgressSprite;
    public ParticleSystem levelupParticle;
    public Transform heroContainer;
    #endregion Editor Properties
    
    #region fields
    /// <summary>
    /// Cached when the component is created; the target, the material ids and the player's card
    /// list are all read and written through it.
    /// </summary>
    private GameManager gameManager = GameManager.GetInstance();
    /// <summary>
    /// Character template at the level the fed exp reaches, set by SetLevelupInfo. It supplies the
    /// base stats for the request and the end values of the animation.
    /// </summary>
    private Character levelUpHero;
    /// <summary>
    /// Player coins minus the feed cost, computed in InitHero; a negative value makes
    /// OnConfirmLevelup offer the shop instead of sending.
    /// </summary>
    private int coinLeft;
    private int levelIndex = 0;
    /// <summary>
    /// Set when the material bag is opened, so that OnDisable keeps the target and selected
    /// materials instead of clearing them.
    /// </summary>
    private bool GoingToElementMenu = false;

    private int levelIncrease;
    private float expFillValue;
    /// <summary>
    /// Preview gains from SetLevelupInfo; the animation starts at levelValue - levelPlus, which is
    /// the current level.
    /// </summary>
    private int levelPlus = 0;
    private int hpPlus = 0;
    private int attackPlus = 0;
    private int levelValue = 0;
    private float acquireExp = 0;
    private float fullExpValue = 0;
    private float fullExpValueStart = 0;
    private float lastTime;
    private float expTime;
    #endregion fields

    // Use this for initialization
    void Start() {
        GoingToElementMenu = false;
        lastTime = Time.time;
        expTime = Time.time;
        // Clears labels, empties every slot and disables confirm until a target is chosen.
        this.Reset();
    }

    // Update is called once per frame
    void Update() {
        if (Input.GetKeyUp(KeyCode.F1)) {
        	// Debug aid: F1 logs the selected material ids.
        	GameApplication.Instance.LogObject(GameManager.GetInstance().ElementHeroes);
        }
    }

    public void OnDisable() {
        Debug.Log("LevelupMenu Ondisable");
        // Leaving for any reason other than the material bag drops the target and the selection,
        // so the next open starts blank.
        if (!this.GoingToElementMenu) {
            gameManager.targetHero = null;
            gameManager.ElementHeroes.Clear();
        }
        this.GoingToElementMenu = false;
        levelIndex = 0;
        // Paired with OnEnable, which sets OnLevelUpMain.
        MainMenu.instance.CurentUIMenuState = MainMenu.UIMenuState.None;
        this.levelupParticle.gameObject.SetActive(false);
    }

    private void OnEnable() {
        Debug.Log("OnEnable");
        // Without a target the screen keeps whatever Reset left.
        if (gameManager.targetHero != null) {
            this.InitHero();
        }
        MainMenu.instance.CurentUIMenuState = MainMenu.UIMenuState.OnLevelUpMain;
    }

    public void Reset() {
        Debug.Log("LevelupMenu.Reset");
        this.ResetLevelInfoLabel();
        this.ResetMaterial();
        var targetHeroTemplate = targetHero.GetComponent<CardModelTemplate>();
        targetHeroTemplate.Reset();
        targetHeroTemplate.SetTipLabel(LocalizationX.instance.Get("selectlevelTarget"));
        UIButton confirm = confirmButon.transform.GetComponent<UIButton>();
        confirm.isEnabled = false;
    }

    /// <summary>
    /// Calls ResetCard on every child of heroList, not just the eight that InitHero fills.
    /// </summary>
    private void ResetMaterial() {
        for (var i = 0; i < this.heroList.transform.childCount; i++) {
                GameObject item = this.heroList.transform.GetChild(i).gameObject;
                var cardItemUI = item.GetComponent<CardItemUI>();
                cardItemUI.ResetCard();
            }
    }

    private void ResetLevelInfoLabel() {
        hpLabel.text = string.Empty;
        hpPlusLabel.text = string.Empty;
        attackLabel.text = string.Empty;
        attackPlusLabel.text = string.Empty;
        levelLabel.text = string.Empty;
        levelPlusLabel.text = string.Empty;
        expProgressSprite.fillAmount = 0;
    }

    public void SetVisible(bool visible_) {
        this.gameObject.SetActive(visible_);
    }

    public GameObject GetTargetHeroFrame() {
        return this.targetHero;
    }

    public GameObject GetCardGrid() {
        return this.heroList;
    }

    private IEnumerator PlayLevelUpAnimNew() {
        var incrExp = GetIncreasingExp();

        // StartCoroutine runs this up to the first yield at once, so these start values are read
        // from the old target before SaveDataNewAfter replaces gameManager.targetHero.
        var currentlevel = (float)(levelValue - levelPlus);
        var currentattack = (float)gameManager.targetHero.Attack;
        var currenthp = (float)gameManager.targetHero.HP;
        var currentExp = (float)gameManager.targetHero.Exp;

        levelPlusLabel.gameObject.SetActive(true);
        attackPlusLabel.gameObject.SetActive(true);
        hpPlusLabel.gameObject.SetActive(true);

        yield return null;
        // Lerp with t = deltaTime closes that fraction of the remaining gap each frame. The
        // targets sit 0.2 above the final values, so the count crosses Level - 0.001 in finite
        // time instead of only approaching it. Example: going from 5 to 8 at 60 fps, the first
        // frame moves (8.2 - 5) / 60 ≈ 0.053.
        while (currentlevel < levelUpHero.Level - 0.001f) {
            currentlevel = Mathf.Lerp(currentlevel, levelUpHero.Level + 0.2f, Time.deltaTime);
            currentattack = Mathf.Lerp(currentattack, levelUpHero.Attack + 0.2f, Time.deltaTime);
            currenthp = Mathf.Lerp(currenthp, levelUpHero.HP + 0.2f, Time.deltaTime);
            levelLabel.text = Mathf.RoundToInt((float)currentlevel).ToString();
            attackLabel.text = Mathf.RoundToInt((float)currentattack).ToString();
            hpLabel.text = Mathf.RoundToInt((float)currenthp).ToString();
            
            // The target moves with currentExp, so Lerp(a, a + d, t) adds d * t. Exp therefore
            // grows steadily at about incrExp + 0.2 per second; with 300 fed exp that is roughly
            // 300 per second.
            currentExp = Mathf.Lerp(currentExp, (float)(currentExp + incrExp + 0.2f), Time.deltaTime);
            expProgressSprite.fillAmount = gameManager.targetHero.NextLevelProgress((int)currentExp);

            // Plus labels show the gain still to count and shrink toward +0.
            this.levelPlusLabel.text = "+" + (levelUpHero.Level - Mathf.RoundToInt(currentlevel)).ToString();
            this.attackPlusLabel.text = "+" + (levelUpHero.Attack - Mathf.RoundToInt(currentattack)).ToString();
            this.hpPlusLabel.text = "+" + (levelUpHero.HP - Mathf.RoundToInt(currenthp)).ToString();

            yield return null;
        }

        levelPlusLabel.text = string.Empty;
        attackPlusLabel.text = string.Empty;
        hpPlusLabel.text = string.Empty;
        // The slots are emptied only after the count, since GetIncreasingExp read them at the
        // start.
        this.ResetMaterial();
    }


    /// <summary>
    /// Bound to every slot by InitHero; does nothing until a target is chosen.
    /// </summary>
    public void OnElementButtonClicked() {
        if (gameManager.targetHero == null) {
            return;
        }
        this.GoingToElementMenu = true;
        PocketUI.Instance.ShowBagLevelupMaterial();
        TutorialSystem.Instance.ProcessEvent(new TutorialLevelupMaterialEvent());
    }

    private void OnConfirmLevelup() {
        // coinLeft comes from InitHero. Too few coins opens a Buy/Cancel box whose answer goes to
        // NoMoneyCallback, and nothing is sent.
        if (coinLeft < 0) {
            string tips = LocalizationX.instance.Get("coinT");
            string content = LocalizationX.instance.Get("coinWarn");
            this.parent.messageBox.Show(tips, content, ButtonGroup.BuyCancel);
            this.parent.messageBox.MessageCallback = NoMoneyCallback;
        }
        else if (levelUpHero != null && gameManager.ElementHeroes.Count > 0 && parent.IsSelectHero) {
            var origexp = gameManager.targetHero.Exp;
            var totalexp = origexp + GetIncreasingExp();
            // Capped at MaxLevel. Example: 100 exp plus 250 fed gives CalcLevel(350), limited to
            // MaxLevel.
            this.levelValue = Mathf.Min(gameManager.targetHero.CalcLevel(totalexp), gameManager.targetHero.MaxLevel);
            UIButton confirm = confirmButon.transform.GetComponent<UIButton>();
            confirm.enabled = false;
            this.SaveDataNew();
            UserDataLogger.LogEvent("E_CLICK_LEVELUP");
        }
        // Raised whether or not the level-up went ahead.
        TutorialSystem.Instance.ProcessEvent(new TutorialLevelupConfirmEvent());
    }

    // show levelup anim
    private IEnumerator waitPartice() {
        // Shows the particle effect for eight seconds, then hides and stops it.
        this.levelupParticle.gameObject.SetActive(true);
        this.levelupParticle.Play(true);
        yield return new WaitForSeconds(8.0f);
        this.levelupParticle.gameObject.SetActive(false);
        this.levelupParticle.Stop(true);
    }

    public void NoMoneyCallback(string choice) {
        // Any answer other than "buy" just closes the box. On "buy" it hides this menu and opens
        // the IAP tab of the first ShopMenu under the parent MainMenu, inactive ones included.
        if (choice == "buy") {
            SetVisible(false);
            MainMenu uiMenu = NGUITools.FindInParents<MainMenu>(gameObject);
            ShopMenu shop = uiMenu.gameObject.GetComponentsInChildren<ShopMenu>(true)[0];
            shop.SetVisible(true);
            shop.OnIapTab();
        }
    }

    /// <summary>
    /// Checks each material before sending: a high-value card asks for confirmation and goes on to
    /// SaveDataImpl only on OK; a card in the team blocks the send. Every card is checked for the
    /// team before any prompt is shown.
    /// </summary>
    public void SaveDataNew() {
        var valuable = false;
        for (var i = 0; i < gameManager.ElementHeroes.Count; i++) {
            var hero = gameManager.CurrentPlayer.MyCharacter.Find(p => p.Id == gameManager.ElementHeroes[i]);
            if (hero.Rank + (hero.EvolutionPotential - hero.EvolutionStage) >= 6 
                || (hero.CharacterId >= 211 && hero.CharacterId <= 215)) {
                valuable = true;
            }
            if (hero.IsInTeam()) {
                GameLoadingPopupManager.Instance.ShowTip(LocalizationX.instance.Get("SELECTED_CARD_IN_TEAM_TIP"), null, null, GameLoadingPopup.ButtonStyle.OK);
                return;
            }
        }
        // Cancel passes no callback, so nothing is sent and the selection stays.
        if (valuable) {
            GameLoadingPopupManager.Instance.ShowTip(LocalizationX.instance.Get("SELECTED_CARD_VALUABLE_TIP"),
                        new Utils.GeneralDelegate(this.SaveDataImpl),
                        null,
                        GameLoadingPopup.ButtonStyle.OKCANCEL);
            return;
        }
        SaveDataImpl();
    }

    private void SaveDataImpl() {
        // Blocks UI input until SaveDataNewAfter turns it back on.
        GameLoadingPopupManager.Instance.ShowLoadingPopup();
        UISystem.Instance.EnableUIEvent(false);

        NetSystem.Message msg = new NetSystem.Message();
        LevelUpNetMsg data = new LevelUpNetMsg();
        data.PlayerId = gameManager.CurrentPlayer.PlayerId;
        // The request carries a clone of the target with the previewed base stats copied in and the
        // fed exp added, so the shared target is not changed before the server answers.
        var targetHero = gameManager.targetHero.Clone();
        targetHero.CloneBase(this.levelUpHero);
        targetHero.Exp += this.GetIncreasingExp();
        data.TargetCard = targetHero;

        // Materials go as full card objects from the player's list, in ElementHeroes order.
        for (var i = 0; i < gameManager.ElementHeroes.Count; i++) {
            var hero = gameManager.CurrentPlayer.MyCharacter.Find(p => p.Id == gameManager.ElementHeroes[i]);
            data.MaterialCardList.Add(hero);
        }
        msg.SetData<LevelUpNetMsg>(data);

        // The coroutine posts the message and hands the response to SaveDataNewAfter.
        StartCoroutine(gameManager.PostMessage_SendLevelUpMsg(msg, this.SaveDataNewAfter));
    }

    public void SaveDataNewAfter(NetSystem.Message netmsg) {
        // Input is restored for success and failure alike.
        UISystem.Instance.EnableUIEvent(true);
        if (netmsg.State == NetSystem.Message.EState.NetOK) {
            GameLoadingPopupManager.Instance.HideLoadingPopup();
            // The coin charge is the summed feed points of the removed materials, the same total
            // the screen showed as cost. It must be read before ElementHeroes is cleared below.
            int feedPoint = 0;
            foreach (var id in gameManager.ElementHeroes) {
                var character = gameManager.CurrentPlayer.MyCharacter.Find(c => c.Id == id);
                gameManager.CurrentPlayer.MyCharacter.Remove(character);
                feedPoint += character.GetFeedPoint();
            }
            LevelUpNetMsg recv = netmsg.GetData<LevelUpNetMsg>();
            //Remove material from character list
            gameManager.ElementHeroes.Clear();

            // Update character
            var oldCharacter = gameManager.CurrentPlayer.MyCharacter.Find(p => p.Id == gameManager.targetHero.Id);
            // The server's card replaces the local one; it is appended, so its place in the list
            // changes.
            gameManager.CurrentPlayer.MyCharacter.Remove(oldCharacter);
            gameManager.CurrentPlayer.MyCharacter.Add(recv.TargetCard);
            gameManager.CurrentPlayer.Coin -= feedPoint;
            gameManager.totalExp = 0;
            gameManager.totalCost = 0;
            parent.header.DisplayPlayer();
            TutorialSystem.Instance.ProcessEvent(new TutorialLevelupServerResponseEvent());
            //Play levelup ailment
            StartCoroutine(this.waitPartice());
            // Both coroutines start before targetHero is reassigned on the next line; see
            // PlayLevelUpAnimNew.
            StartCoroutine(this.PlayLevelUpAnimNew());
            gameManager.targetHero = recv.TargetCard;
            expLabel.text = string.Empty;
            coinLabel.text = string.Empty;
            fullExpLabel.text = gameManager.targetHero.GetFullLevelExp(gameManager.targetHero.Exp).ToString();
        } else {
            // On failure the OK button reruns SaveDataNew, repeating the checks and the request
            // with the same materials.
            GameLoadingPopupManager.Instance.ShowTip(LocalizationX.instance.Get("NET_ERROR_TIP"),
                                   new Utils.GeneralDelegate(this.SaveDataNew),
                                   null,
                                   GameLoadingPopup.ButtonStyle.OK);
        }
    }

    public void InitHero() {
        Debug.Log("LevelupMenu.Init");
        var character = gameManager.targetHero;

        // Fills exactly eight slots, so heroList needs at least eight children or GetChild throws.
        // Slots past the selection count are looked up with id 0.
        for (var i = 0; i < 8; i++) {
            var item = this.heroList.transform.GetChild(i).gameObject;
            var cardItemUI = item.GetComponent<CardItemUI>();
            cardItemUI.BindEventCallback(OnElementButtonClicked);
            int id = 0;
            if (i < gameManager.ElementHeroes.Count) {
                id = gameManager.ElementHeroes[i];
            }
            var characterItem = gameManager.CurrentPlayer.MyCharacter.Find(p => p.Id == id);
            cardItemUI.SetCard(characterItem);
        }
        // Runs after the slots are filled, so the preview in SetLevelupInfo sums the new
        // materials.
        this.SetSourceHero(character); 
        expLabel.text = GetIncreasingExp().ToString();
        // Coin cost is shown as the same number as the exp gained.
        coinLabel.text = GetIncreasingExp().ToString();
        skillRateLabel.text = "0%";
        coinLeft = gameManager.CurrentPlayer.Coin - this.GetIncreasingExp();
        UIButton confirm = confirmButon.transform.GetComponent<UIButton>();

        // Confirm is enabled only with a target below MaxLevel and at least one material.
        confirm.isEnabled = (character == null || character.Level == character.MaxLevel || gameManager.ElementHeroes.Count == 0) ? false : true;
        if (character == null) {
            confirm.isEnabled = false;
        }
        else if (character.Level == character.MaxLevel || gameManager.ElementHeroes.Count == 0) {
            confirm.isEnabled = false;
        }
        else {
            confirm.isEnabled = true;
        }
    }

    public void SetSourceHero(TeamCharacter target) {
        // With no target, the whole screen goes back to its blank state.
        if (target == null) {
            Reset();
            return;
        }
        fullExpLabel.text = gameManager.targetHero.GetFullLevelExp(target.Exp).ToString();
        var targetHeroTemplate = targetHero.GetComponent<CardModelTemplate>();
        // OnConfirmLevelup refuses to send unless this flag is set.
        this.parent.IsSelectHero = true;
        targetHeroTemplate.SetCard(target);
        targetHeroTemplate.SetModelScale(240);
        targetHeroTemplate.BindEventCallback(MainMenu.instance.OnSelectLevelupTarget);
        SetLevelupInfo();
    }

    private void SetLevelupInfo() {
        hpLabel.text = gameManager.targetHero.HP.ToString();
        attackLabel.text = gameManager.targetHero.Attack.ToString();
        levelLabel.text = gameManager.targetHero.Level.ToString();
        int origexp = gameManager.targetHero.Exp;
        int origlevel = gameManager.targetHero.Level;
        // Preview example: 100 current exp plus 250 fed gives 350. CalcLevel(350) picks the level,
        // CharacterContainer supplies that level's template, and each plus value is template stat
        // minus current stat.
        int totalexp = origexp + GetIncreasingExp();
        int targetlevel = gameManager.targetHero.CalcLevel(totalexp);
        Debug.Log(string.Format("add:{0}, total:{1}, level:{2}", GetIncreasingExp(), totalexp, targetlevel));
        levelUpHero = gameManager.CharacterContainer.GetCharacter(gameManager.targetHero.CharacterId, targetlevel);
        hpPlus = levelUpHero.HP - gameManager.targetHero.HP;
        attackPlus = levelUpHero.Attack - gameManager.targetHero.Attack;
        levelPlus = levelUpHero.Level - gameManager.targetHero.Level;
        levelValue = origlevel;
        // A zero gain leaves its label blank.
        hpPlusLabel.text = FormatLevelupItem(hpPlus);
        attackPlusLabel.text = FormatLevelupItem(attackPlus);
        levelPlusLabel.text = FormatLevelupItem(levelPlus);
        // The bar shows the current exp, not the exp after feeding.
        expProgressSprite.fillAmount = gameManager.targetHero.NextLevelProgress(origexp);
    }

    /// <summary>
    /// Sums GetFeedPoint over every slot and skips empty ones; with no materials it returns 0.
    /// </summary>
    private int GetIncreasingExp() {
        int totalexp = 0;
        for (var i = 0; i < heroList.transform.childCount; i++) {
                GameObject item = heroList.transform.GetChild(i).gameObject;
                var cardItemUI = item.GetComponent<CardItemUI>();
                Character character = cardItemUI.GetCard();
                if (character == null) {
                    continue;
                }
                totalexp += character.GetFeedPoint();
            }
        return totalexp;
    }

    private string FormatLevelupItem(int num) {
        // Example: 0 gives an empty string, 12 gives "+12".
        if (num == 0) {
            return string.Empty;
        }
        return string.Format("+{0}", num);
    }

    public void OnLevelupTabClicked() {
        // Already open: nothing to do.
        if (this.gameObject.activeSelf) {
            return;
        }
        MainMenu.instance.OnLevelUp();
    }

}
