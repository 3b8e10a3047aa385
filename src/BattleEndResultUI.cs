/*
 * Drives the result panel of the battle-end screen, with each effect running as a Unity coroutine.
 * ShowExpAndGoldInfo starts two counters together: the experience bar fills and raises the level
 * label as it passes thresholds, while the gold label counts up to the battle's coin total.
 * DisplayItems waits for the gold count to finish, opens the chest, flies up to eight drop cards
 * out to anchors, then shows each newly found hero's model in turn. ShowLevelUpInfo shows old and
 * new stamina, leadership and friend caps with staggered arrow and tween effects. The state
 * machine polls IsDisplayHeroOver to know when the reveal is done.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BattleEndResultUI : MonoBehaviour
{

    public UILabel          goldLabel;
    public UILabel          levelLabel;
    public UISlider         expSlider;

    public ParticleSystem   goldParticle;
    public UISprite         coinIcon;
    /// <summary>
    /// Easing for the level-up tween; LevelupTweenAnimYield copies it onto levelTweenScale each
    /// time the tween plays.
    /// </summary>
    public UITweener.Method levelTweenMethod = UITweener.Method.BounceOut;

    // level up.
    public GameObject       levelUpArea;
    public UILabel          staminaOldLabel;
    public UILabel          staminaNewLabel;
    public UISprite         staminaArrow;
    public UILabel          leaderShipOldLabel;
    public UILabel          leaderShipNewLabel;
    public UISprite         leadershipArrow;
    public UILabel          friendOldLabel;
    public UILabel          friendNewLabel;
    public UISprite         friendArrow;
    public TweenScale       levelTweenScale;
    public ParticleSystem   levelParticle;

    // chest.
    public Animator         chestAnimator;

    // expa label movement.
    public TweenScale       expLabelTween;
    public TweenScale       goldLabelTween;

    // item layout
    public GameObject       itemLayout;
    public GameObject       cardItemTemplate;
    public TweenScale       getHeroTweenScale;

    /// <summary>
    /// Parent of the spawned drop cards. Cards start at its local origin, fly out to their anchors,
    /// and fly back to its world position during the reveal.
    /// </summary>
    public GameObject       chestSpawn;
    public GameObject       modelShowStage;
    /// <summary>
    /// Holds the hero model during a reveal; all of its children are destroyed after each reveal.
    /// </summary>
    public GameObject       modelSlot;
    public GameObject       cardModelTemplate;
    public ParticleSystem   particleShine;
    public ParticleSystem   particleGetHero;
    public UILabel          heroNameLabel;

    public GameObject       fightAgainArea;

    // state.
    private bool            isDisplayHeroOver = false;
    /// <summary>
    /// Starts true, so DisplayItemsYield does not wait when no gold count is running.
    /// GoldAnimationYield clears it on its first frame and sets it again when the count ends.
    /// </summary>
    private bool            isGoldAnimOver = true;
    /// <summary>
    /// Set by ArrowUpAnimYield once the last arrow reaches full width; nothing in this class resets
    /// it.
    /// </summary>
    public bool             IsLevelupAnimationOver = false;


    public bool IsDisplayHeroOver { get { return isDisplayHeroOver; } }

    void Awake()
    {
        // Puts the chest into its closed state before anything plays.
        chestAnimator.SetBool("OpenChest", false);
    }

    void Start()
    {

    }

    void Update()
    {

    }



    #region public manipulation
    public void SetVisible(bool enable_)
    {
        this.gameObject.SetActive(enable_);
    }

    // exp, gold tween.
    public void ShowExpAndGoldInfo()
    {
        if (GameManager.GetInstance().CurrentQuest != null)
        {
            // Writes the quest name into the BattleEnd component found among this object's
            // parents.
            BattleEnd wordResultUI = NGUITools.FindInParents<BattleEnd>(this.gameObject);
            wordResultUI.questLabel.text = GameManager.GetInstance().CurrentQuest.Name;
        }

        // Both coroutines run side by side. Unity runs each one up to its first yield inside
        // StartCoroutine, so isGoldAnimOver is already false when this method returns. They are
        // started by IEnumerator, so a StopCoroutine call that takes a name string cannot stop
        // them.
        StartCoroutine(ExpAnimationYield());
        StartCoroutine(GoldAnimationYield());
    }


    // coroutine
    private IEnumerator ExpAnimationYield()
    {
        // get level value.
        int iplayerlevel = 0;
        {

            GameManager gameManager = GameManager.GetInstance();
            Player curplayer = gameManager.CurrentPlayer;
            // With no current player the coroutine ends at once, and the bar and level label are
            // left unchanged.
            if (curplayer == null)
            {
                yield break;
            }

            iplayerlevel = curplayer.Level;
        }

        // fexp holds the experience still to be added and fPlayerExp the player's running total.
        // The two move in step each frame, so whatever leaves one goes into the other.
        float   fexp = 0;
        float   fPlayerExp = 0;
        int     expRange = 0;
        int extraExp = 0;
        {
            GameManager gameManager = GameManager.GetInstance();
            Player curplayer = gameManager.CurrentPlayer;

            PlayerLevel curlevel = gameManager.PlayerLevelContainer.GetPlayerLevel(iplayerlevel);
            PlayerLevel nextlevel = gameManager.PlayerLevelContainer.NextLevel(iplayerlevel);

            fPlayerExp = curplayer.Exp;

            fexp = gameManager.Exp;

            // One frame passes before the bar starts moving.
            yield return null;
        }

        // The step is half the gain per second, so the transfer takes about two seconds whatever
        // the amount: a gain of 300 moves 150 per second.
        float estep = (fexp / 2);
        while (fexp > 0)
        {
            GameManager gameManager = GameManager.GetInstance();
            Player curplayer = gameManager.CurrentPlayer;
            PlayerLevel curlevel = gameManager.PlayerLevelContainer.GetPlayerLevel(iplayerlevel);
            PlayerLevel nextlevel = gameManager.PlayerLevelContainer.NextLevel(iplayerlevel);

            fexp -= estep * Time.deltaTime;
            fPlayerExp += estep * Time.deltaTime;

            if (fexp < 0)
            {
                fPlayerExp += fexp + estep * Time.deltaTime;
            }
            // Once the running total passes the next threshold, the displayed level rises by one
            // and both level records are reloaded. Only one level can be gained per frame, so a
            // large gain climbs over several frames.
            if (fPlayerExp - nextlevel.Exp > 0)
            {
                iplayerlevel += 1;

                curlevel = gameManager.PlayerLevelContainer.GetPlayerLevel(iplayerlevel);
                nextlevel = gameManager.PlayerLevelContainer.NextLevel(iplayerlevel);
            }

            // The slider shows progress inside the current level. With the current level at 100,
            // the next at 300 and a total of 200, the value is (200-100)/(300-100) = 0.5.
            expRange = nextlevel.Exp - curlevel.Exp;
            extraExp = (int)fPlayerExp - curlevel.Exp;
            expSlider.value = extraExp / (float)expRange;

            SetLevelInfo(iplayerlevel);

            yield return null;
        }
    }

    /// <summary>
    /// Counts the gold label up from zero to GameManager's coin total while the gold particles
    /// play. It then shows the coin icon, lets DisplayItemsYield continue, and after 0.2 seconds
    /// bounces the exp and gold labels.
    /// </summary>
    private IEnumerator GoldAnimationYield()
    {
        isGoldAnimOver = false;

        float curCoin = 0;
        float targetCoin = GameManager.GetInstance().Coin;

        goldParticle.gameObject.SetActive(true);
        goldParticle.Play();


        while (curCoin <= targetCoin)
        {
            // Lerp aims half a coin past the target so curCoin can rise above it and end the loop.
            // The rate ((cur/target)*5+1)*deltaTime grows from 1 to 6 per second as the count
            // nears the target. With a target of 100 and a 0.02 s frame, the first step is Lerp(0,
            // 100.5, 0.02) = 2.01. A zero target uses rate 1 and ends after one frame.
            curCoin = Mathf.Lerp(curCoin, targetCoin + 0.5f, ((targetCoin > 0 ? curCoin / targetCoin : 1) * 5 + 1) * Time.deltaTime);
            goldLabel.text = Mathf.RoundToInt(curCoin).ToString();
            yield return null;
        }

        goldParticle.gameObject.SetActive(false);
        coinIcon.gameObject.SetActive(true);

        // From here DisplayItemsYield may go on to open the chest.
        isGoldAnimOver = true;

        yield return new WaitForSeconds(0.2f);

        // exp label movement.
        expLabelTween.ResetToBeginning();
        expLabelTween.method = UITweener.Method.BounceOut;
        expLabelTween.PlayForward();

        goldLabelTween.ResetToBeginning();
        goldLabelTween.method = UITweener.Method.BounceOut;
        goldLabelTween.PlayForward();
    }

    public void ShowLevelInfo()
    {
        GameManager manager = GameManager.GetInstance();
        int ilevel = manager.CurrentPlayer.Level;
        levelLabel.text = string.Format("{0}", ilevel);
    }

    public void SetLevelInfo(int level)
    {
        levelLabel.text = string.Format("{0}", level);
    }

    /// <summary>
    /// Switches the panel from the hero reveal to the level-up view. It hides the chest area and
    /// the new-hero screen, then shows old and new stat values using the bonus GameManager returns
    /// for this battle's experience. With no current player it returns after hiding those, and no
    /// level-up animation starts.
    /// </summary>
    public void ShowLevelUpInfo()
    {
        chestSpawn.SetActive(false);
        BattleEnd wordResult = NGUITools.FindInParents<BattleEnd>(this.gameObject);

        wordResult.newHeroScreen.SetActive(false);

        GameManager manager = GameManager.GetInstance();
        Player curPlayer = GameManager.GetInstance().CurrentPlayer;
        if (curPlayer == null)
        {
            return;
        }

        PlayerLevel level = manager.GetLevelUpBonus(manager.Exp);

        staminaOldLabel.text = curPlayer.Stamina.ToString();
        staminaNewLabel.text = (curPlayer.Stamina + level.StaminaBonus).ToString();

        leaderShipOldLabel.text = curPlayer.Leadership.ToString();
        leaderShipNewLabel.text = (curPlayer.Leadership + level.LeadershipBonus).ToString();

        friendOldLabel.text = curPlayer.MaxFriendCount.ToString();
        friendNewLabel.text = (curPlayer.MaxFriendCount + level.MaxfriendBonus).ToString();

        LevelupTweenAnim();
        ArrowUpAnim();
    }

    /// <summary>
    /// The requested visibility is overridden to hidden while the player is at level 6 or below.
    /// </summary>
    public void SetFightAgainButtonVisible(bool visible_)
    {
        fightAgainArea.SetActive(visible_);

        if (GameManager.GetInstance().CurrentPlayer.Level <= 6)
        {
            fightAgainArea.SetActive(false);
        }
    }


    // hero info.
    public void ShowHeroInfo()
    {
        levelUpArea.SetActive(false);
    }

    // levelup animation.
    public void LevelupTweenAnim()
    {
        // Started by name so StopLevelUpCoroutine can stop it; a StopCoroutine call that takes a
        // string only reaches coroutines started with that string.
        StartCoroutine("LevelupTweenAnimYield");
    }
    public void ArrowUpAnim()
    {
        StartCoroutine("ArrowUpAnimYield");
    }
    /// <summary>
    /// After 1.5 seconds, grows the three arrows toward 218 pixels. The leadership arrow starts 0.4
    /// s and the friend arrow 0.6 s after the stamina arrow. The loop ends when the friend arrow,
    /// the last to start, is within one pixel of full width.
    /// </summary>
    private IEnumerator ArrowUpAnimYield()
    {
        yield return new WaitForSeconds(1.5f);

        float ticker = 0;
        float speedfactor = 12;
        float finalLen = 218;

        while (friendArrow.width < finalLen - 1)
        {
            // The rate (width/12+1) rises as an arrow lengthens, so growth speeds up. CeilToInt
            // rounds each result up, so any increase moves the width by at least one pixel. At
            // width 24 and a 0.02 s frame the factor is 0.06, giving 24+194*0.06 = 35.64, stored
            // as 36.
            staminaArrow.width = Mathf.CeilToInt(Mathf.Lerp(staminaArrow.width, finalLen, (staminaArrow.width / speedfactor + 1) * Time.deltaTime));

            if (ticker > 0.4f)
                leadershipArrow.width = Mathf.CeilToInt(Mathf.Lerp(leadershipArrow.width, finalLen, (leadershipArrow.width / speedfactor + 1) * Time.deltaTime));
            if (ticker > 0.6f)
                friendArrow.width = Mathf.CeilToInt(Mathf.Lerp(friendArrow.width, finalLen, (friendArrow.width / speedfactor + 1) * Time.deltaTime));

            ticker += Time.deltaTime;

            yield return null;
        }

        IsLevelupAnimationOver = true;

        yield return null;
    }

    /// <summary>
    /// Waits one second, plays the level tween, and shows the level-up area with its particles 0.3
    /// seconds before the tween's duration runs out.
    /// </summary>
    private IEnumerator LevelupTweenAnimYield()
    {
        yield return new WaitForSeconds(1.0f);

        levelTweenScale.gameObject.SetActive(true);
        levelTweenScale.method = levelTweenMethod;
        levelTweenScale.PlayForward();

        float tweenDuration = levelTweenScale.duration;

        yield return new WaitForSeconds(tweenDuration - 0.3f);

        levelUpArea.SetActive(true);
        levelParticle.gameObject.SetActive(true);

        levelParticle.Play(true);

        yield return null;
    }

    public void DisplayItems()
    {
        // Started by name so StopDisplayItemCoroutine can stop it.
        StartCoroutine("DisplayItemsYield");
    }
    private IEnumerator DisplayItemsYield()
    {
        GameManager gameManager = GameManager.GetInstance();
        BattleEnd battleEndScript = NGUITools.FindInParents<BattleEnd>(gameObject);

        // Works on cloned entries in a new list, so removing owned heroes below leaves
        // GameManager.Items untouched.
        List<Character> dropItems = CopyDropItemList(gameManager.Items);

        while (isGoldAnimOver == false)
            yield return null;

        yield return new WaitForSeconds(1.0f);

        chestAnimator.SetBool("OpenChest", true);

        yield return new WaitForSeconds(1.0f);

        float cardMoveToDuration = 0.6f;
        float spawnDuration = 0.1f;

        // At most eight cards fly out, each to the child of itemLayout named ItemAnchor plus its
        // index. Null entries are skipped but still use up their index.
        int iMaxShowItem = Mathf.Min(8, dropItems.Count);
        for (int i = 0; i < iMaxShowItem; i++)
        {
            Character ch = dropItems[i];
            if (ch == null)
                continue;

            GameObject go = UISystem.Instance.LoadUIPrefab(i.ToString(), chestSpawn, cardItemTemplate);
            // Each card starts at the chest with zero scale, grows to full size in 0.3 s, and
            // reaches its anchor in 0.6 s; cards are spawned 0.1 s apart.
            go.transform.localScale = Vector3.zero;
            go.transform.localPosition = Vector3.zero;

            ShowToFront showfrontScript = go.AddComponent<ShowToFront>();
            showfrontScript.renderQueue = 10;

            CardItemUI templateCardItUI = go.GetComponent<CardItemUI>();
            templateCardItUI.SetCard(new TeamCharacter(ch));

            iTween.ScaleTo(go, new Vector3(1.0f, 1.0f, 1.0f), 0.3f);
            iTween.MoveTo(go, itemLayout.transform.Find("ItemAnchor" + i.ToString()).position, cardMoveToDuration);

            yield return new WaitForSeconds(spawnDuration);
        }

        chestAnimator.SetBool("OpenChest", false);

        // Waits for the last card to land: with 5 drops that is 5*0.1+0.6 = 1.1 s. The wait uses
        // the full drop count, not the count capped at eight.
        yield return new WaitForSeconds(dropItems.Count * spawnDuration + cardMoveToDuration);




        // delete the heroes who are owned by the player.
        for (int i = dropItems.Count; i > 0; i--)
        {
            // Walks backwards so Remove does not shift entries still to be visited. With no
            // player, or a player with no characters, nothing is removed; otherwise every entry
            // for which IsHeroHaveFound is true is dropped.
            if (gameManager.CurrentPlayer == null || gameManager.CurrentPlayer.MyCharacter.Count == 0)
            {
                continue;
            }

            Character ch = dropItems[i - 1];

            if (gameManager.CurrentPlayer.IsHeroHaveFound(ch.CharacterId))
            {
                dropItems.Remove(ch);
            }
        }

        // If nothing is left to reveal, the reveal is marked done so BattleEndGetHeroState can
        // move on.
        if (dropItems.Count == 0)
        {
            isDisplayHeroOver = true;
            yield break;
        }


        float cardMoveBackDuration = 1.0f; // seconds.
        Vector3 cardScaleBack = new Vector3(2.0f, 2.0f, 2.0f);

        // Ids already revealed, so a hero dropped twice is shown only once.
        List<int> cardshaveshow = new List<int>();

        // remove repeat characters
        for (int i = chestSpawn.transform.childCount; i > 0; i--)
        {
            // Visits the spawned cards from the last child to the first. A card is revealed only
            // if its id is still in dropItems and has not been shown yet; its data is read back
            // through CardItemUI.GetCard.
            GameObject go = chestSpawn.transform.GetChild(i - 1).gameObject;
            CardItemUI templateCardItUI = go.GetComponent<CardItemUI>();
            Character ch = templateCardItUI.GetCard();

            if (cardshaveshow.Contains(ch.CharacterId) || !dropItems.Exists(d => d.CharacterId == ch.CharacterId))
                continue;

            cardshaveshow.Add(ch.CharacterId);

            // operate drop items.
            heroNameLabel.text = ch.Name;

            // Saves the card's world position so the card can be put back after the reveal.
            Vector3 originpos = new Vector3(go.transform.position.x, go.transform.position.y, go.transform.position.z);

            // The card flies back to the chest, doubling in size and fading out over one second;
            // the model stage opens 0.4 s into that.
            iTween.MoveTo(go, chestSpawn.transform.position, cardMoveBackDuration);
            iTween.ScaleTo(go, cardScaleBack, cardMoveBackDuration);
            StartCoroutine(CardAlphaAnimYield(go, cardMoveBackDuration));

            yield return new WaitForSeconds(cardMoveBackDuration * 0.4f);

            // turn on the model.
            modelShowStage.SetActive(true);

            particleShine.gameObject.SetActive(true);
            particleShine.Play(true);

            getHeroTweenScale.ResetToBeginning();
            getHeroTweenScale.method = UITweener.Method.BounceIn;
            getHeroTweenScale.PlayForward();

            float modelShowDuration = 1.5f;

            // Builds the hero model in modelSlot from cardModelTemplate; it stays up for 1.5
            // seconds.
            GameObject cardModel = UISystem.Instance.LoadUIPrefab("CardModel", modelSlot, cardModelTemplate);
            cardModel.SetActive(true);

            CardModelTemplate cardModelScript = cardModel.GetComponent<CardModelTemplate>();

            TeamCharacter tch = new TeamCharacter(ch);
            cardModelScript.SetCard(tch, true, false);
            cardModelScript.SetModelScale(240);
            cardModelScript.SetScale(1.9f);
            cardModelScript.SetModelSordingOrder(3);

            yield return new WaitForSeconds(modelShowDuration);

            //turn off the model.
            for (int c = modelSlot.transform.childCount; c > 0; c--)
            {
                // Destroys from the last child down, so every object in the slot is removed, not
                // only this model.
                UISystem.Instance.DestroyUIPrefab(modelSlot.transform.GetChild(c - 1).gameObject);
            }


            // Waits for the end of the frame, then restores the card to its place at full scale
            // and full alpha before the next card.
            yield return new WaitForEndOfFrame();

            go.transform.position = originpos;
            go.transform.localScale = Vector3.one;

            UIWidget[] widgets = go.GetComponentsInChildren<UIWidget>();
            for (int c = 0; c < widgets.Length; c++)
            {
                widgets[c].alpha = 1.0f;
            }

            modelShowStage.SetActive(false);

            // Adds a half-second gap between reveals.
            yield return new WaitForSeconds(0.5f);
        }


        // Lets BattleEndGetHeroState, which polls IsDisplayHeroOver, continue.
        isDisplayHeroOver = true;

        yield return null;
    }

    /// <summary>
    /// Lowers the alpha of every UIWidget under go by 1/animtime per second, so alpha falls by
    /// about one over animtime seconds. The widgets are looked up again every frame.
    /// </summary>
    private IEnumerator CardAlphaAnimYield(GameObject go, float animtime)
    {
        float step = 1 / animtime;
        while (animtime > 0)
        {
            animtime -= Time.deltaTime;

            UIWidget[] widgets = go.GetComponentsInChildren<UIWidget>();
            for (int c = 0; c < widgets.Length; c++)
            {
                widgets[c].alpha -= step * Time.deltaTime;
            }

            yield return null;
        }

        yield return null;
    }



    public void PlayParticleGetHero()
    {
        // Only activates the particle object; it does not call Play.
        particleGetHero.gameObject.SetActive(true);
    }

    public void StopDisplayItemCoroutine()
    {
        // Stops the reveal by name; isDisplayHeroOver is not set by this.
        StopCoroutine("DisplayItemsYield");
    }

    public void StopLevelUpCoroutine()
    {
        // Stops both level-up coroutines; IsLevelupAnimationOver is left as it was.
        StopCoroutine("LevelupTweenAnimYield");
        StopCoroutine("ArrowUpAnimYield");
    }

    #endregion

    #region private manipulation
    /// <summary>
    /// Builds a new list of new Character objects, each filled by Clone from the source entry at
    /// the same index.
    /// </summary>
    private List<Character> CopyDropItemList(List<Character> dropitems)
    {
        List<Character> cloneitems = new List<Character>();

        for (int i = 0; i < dropitems.Count; i++)
        {
            Character ch = new Character();
            ch.Clone(dropitems[i]);

            cloneitems.Add(ch);
        }

        return cloneitems;
    }

    #endregion
}
