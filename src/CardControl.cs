/*
 * Drives one battle card's on-screen character: it builds and scales the model, plays animator
 * states, shows HP bars, damage numbers and particles, and applies damage or healing to the bound
 * Character. InitCard must run first, because it sets character, the side flag and damagePos,
 * which every later call reads. UnderAttack is the main entry point: it computes the damage, then
 * starts several coroutines timed from the same waitTime. Those coroutines change the Character's
 * HP only after their delays and finish by invoking OnUnderAttackEnd. Most delays and animation
 * lengths are divided by gameManager.battleSpeed, so a higher speed shortens the whole sequence.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using UnityEngine;

public class CardControl : MonoBehaviour
{
    /// <summary>
    /// Read for battleSpeed, which every speed-scaled wait in this class divides by.
    /// </summary>
    private GameManager gameManager = GameManager.GetInstance();

    public GameObject mUIContainer;
    public GameObject HpContainer;
    public UILabel damageLabel;
    public UILabel wordLevelDamageLabel;

    public GameObject injureParticle;
    public GameObject prepareParticle;

    public GameObject[] characterModels;
    public GameObject model;
    public GameObject healParticle;

    public GameObject talk;
    
    /// <summary>
    /// Where damage numbers appear, relative to the model; InitCard sets it 70 units above the
    /// model and 5 nearer in z.
    /// </summary>
    private Vector3 damagePos = Vector3.zero;
    private Vector3 damageSize = Vector3.one;

    private const string ANIM_ATTACK_HEAVY = "heavyAttack";
    private const string ANIM_ATTACK_LIGHT = "lightAttack";
    private const string ANIM_BOW_HEAVY = "bowHeavy", ANIM_BOW_LIGHT = "bowLight";
    private const string ANIM_MAGIC_HEAVY = "magicHeavy", ANIM_MAGIC_LIGHT  = "magicLight";
    private const string ANIM_INJURED = "isInjured";
    private const string ANIM_VICTORY = "isVictory";
    private const string ANIM_WALK = "isWalk";

    /// <summary>
    /// Model scale factors picked in InitCard by model type and side.
    /// </summary>
    private const float SPRITE_NORMAL = 195, SPRITE_NORMALPET = 165, SPRITE_LARGE = 225;

    public Character character;

    /// <summary>
    /// Invoked with this card once a hit or full-screen attack has been applied and the HP bar
    /// hidden.
    /// </summary>
    public Utils.GeneralDelegateParam OnUnderAttackEnd;

    public MeshRenderer meshrenderer;

    public Int16 _crazyAttckEnd = 0;

    /// <summary>
    /// Restored by MoveBackToScreen.
    /// </summary>
    public Vector3 mOriginPosition = Vector3.zero;

    public GameObject unionAnimation;
    public UILabel unionHpLabel;
    public UILabel unionAtkLabel;
    
    public StateChart.IStateMachine<BattleFightStateMachine> battleFightFsm {
        get { return mBattleFightStateMachine; }
    }
    private BattleFightStateMachine mBattleFightStateMachine;

    [HideInInspector] public bool IsHero;
    private bool _isLeftSide;

    void Awake()
    {
    }
    void Start ()
    {
        
    }

    public void SetActive(bool bactived) {
        this.gameObject.SetActive(bactived);
    }

    public void SetVisible(bool visible_) {
        foreach (Renderer ren in transform.gameObject.GetComponentsInChildren<Renderer>()) {
            ren.enabled = visible_;
        }
        foreach (UIWidget ele in transform.gameObject.GetComponentsInChildren<UIWidget>()) {
            ele.enabled = visible_;
        }
    }

    public Vector3 originPosition {
        get { return mOriginPosition; }
        set { mOriginPosition = value; }
    }

    public void MoveAwayOffScreen() {
        // Each call shifts the card another 1200 units along x, so repeated calls add up;
        // MoveBackToScreen resets to originPosition rather than undoing one step.
        transform.localPosition += new Vector3(1200, 0, 0);
    }

    public void MoveBackToScreen() {
        transform.localPosition = originPosition;
    }

    public void SetSortOrder(int order) {
        Renderer[] children = gameObject.GetComponentsInChildren<Renderer>();

        GetComponent<Renderer>().sortingOrder = order;
    }

    public void SetUIElementVisible(bool visible_) {
        mUIContainer.SetActive(visible_);
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Sets IsHero and the private side flag to leftSide. Scale example: a Large model gets 225, a
    /// Normal model on the left 165, and any other case 195.
    /// </summary>
    public void InitCard(Character ch, bool leftSide) {
        this.character = ch;
        IsHero = leftSide;

        float sprite = SPRITE_NORMAL;
        if (ch.ModelType == ModelType.Large) {
            sprite = SPRITE_LARGE;
        }
        else if (ch.ModelType == ModelType.Normal) {
            if (leftSide)  // 宠物
            {
                sprite = SPRITE_NORMALPET;
            }
        }
       
        // The local named character is the generated model GameObject, not the Character field;
        // every position below is relative to it.
        GameObject character = Utils.GenerateModel(this.gameObject, characterModels, this.character.ModelType, this.character.MaterialName);
        if (this.character.ModelType == ModelType.Normal) {
            talk.transform.localPosition = character.transform.localPosition + new Vector3(40, 90, -10);
        }
        else {
            talk.transform.localPosition = character.transform.localPosition + new Vector3(45, 100, -10);
        }

        ShowToFront showop = character.GetComponent<ShowToFront>();
        if (showop == null) {
            character.AddComponent<ShowToFront>();
        }

        // The x scale is negated for the right side, which mirrors the model to face the other
        // way; a right-side Normal model gets (-195, 195, 1).
        float z = sprite;
        _isLeftSide = leftSide;
        if (!leftSide)
            z = -z;
        character.transform.localScale = new Vector3(z, sprite, 1);

        damagePos = character.transform.localPosition + new Vector3(0, 70, -5);

        prepareParticle.transform.localPosition = character.transform.localPosition + new Vector3(0, 0, -1);

        // Assumes the generated model has at least two children; the second child holds the
        // MeshRenderer.
        meshrenderer = character.transform.GetChild(1).GetComponent<MeshRenderer>();
    }

    public void PlayPrepareParticle() {
        // Turned on now and switched off one second later, a delay not scaled by battle speed.
        prepareParticle.SetActive(true);
        try { 
            StartCoroutine(DisableGameObject(prepareParticle, 1f));
        }
        catch{
        }
    }

    /// <summary>
    /// 按概率显示部分骑士台词。
    /// </summary>
    /// <param name="name">The name.</param>
    /// <param name="show">if set to <c>true</c> [show].</param>
    /// <param name="probability">The probability.</param>
    public void DisplayTalk(string name, bool show, float probability) {
        // The text label is the talk bubble's second child. The bubble stays visible until a later
        // call hides it.
        UILabel Talklabel = talk.transform.GetChild(1).GetComponent<UILabel>();
        if (show && Utils.RandomRate(probability)) {
            talk.SetActive(true);
            Talklabel.text = string.Format("{0}", name);
        }
        else {
            talk.SetActive(false);
        }
    }

    /// <summary>
    /// Picks an animator bool from attack weight and AttackType; Claw and Melee share the sword
    /// states, and any other type leaves the name empty.
    /// </summary>
    public void Attack(bool isHeavy, float waitTime)
    {
        Debug.Log("Attack " + IsHero + " " + character.Name);
  
        string ani = string.Empty;

        if (isHeavy) {
            if (character.AttackType == AttackType.Claw || character.AttackType == AttackType.Melee) {
                ani = ANIM_ATTACK_HEAVY;
            }
            else if (character.AttackType == AttackType.Magic) {
                ani = ANIM_MAGIC_HEAVY;
            }
            else if (character.AttackType == AttackType.Arrow) {
                ani = ANIM_BOW_HEAVY;
            }
        }
        else {
            if (character.AttackType == AttackType.Claw || character.AttackType == AttackType.Melee) {
                ani = ANIM_ATTACK_LIGHT;
            }
            else if (character.AttackType == AttackType.Magic) {
                ani = ANIM_MAGIC_LIGHT;
            }
            else if (character.AttackType == AttackType.Arrow) {
                ani = ANIM_BOW_LIGHT;
            }
        }

        try {
            StartCoroutine(PlayAnimation(ani, waitTime, 0.5f));
        }
        catch{
        }
    }

    /// <summary>
    /// Full-screen version of the hit sequence: the bar first shows current HP, then after
    /// 3/battleSpeed seconds (1.5 s at speed 2) the damage is applied and the bar refreshed, and
    /// 1/battleSpeed seconds later the bar and label hide and OnUnderAttackEnd fires.
    /// </summary>
    private IEnumerator FullScreenAttackAnimation(int damage) {
        UpdateHpSprite();

        yield return new WaitForSeconds(3 / gameManager.battleSpeed);

        character.UnderAttack(damage);
        UpdateHpSprite();

        yield return new WaitForSeconds(1 / gameManager.battleSpeed);
        HpContainer.SetActive(false);
        damageLabel.gameObject.SetActive(false);

        OnUnderAttackEnd(this);
    }

    /// <summary>
    /// Damage is rolled once here and reused by every coroutine started below, so the projectile,
    /// injury label and HP change all show the same number.
    /// </summary>
    public void UnderAttack(float waitTime, int baseDamage, CardType type, AttackType attackType, Vector3 startPos, SkillCategory category, GameObject bullet)
    {
        Debug.Log("CardControl.UnderAttack");

        float wait;
        int damage = CalcDamage(baseDamage, type, character.Type);

        // wait until the hero finish attacking
        if (category != SkillCategory.SpecialSkill)
        {
            // wait is the injury animation length before speed scaling: 0.5 s for normal hits, 2 s
            // for the full-screen skill.
            wait = 0.5f;
            StartCoroutine(SetupAttackAnimation(type, attackType, damage, startPos, waitTime));
            // The bullet prefab is instantiated under this card and flies from startPos to a point
            // 20 units above the card and 5 nearer in z.
            GameObject go = NGUITools.AddChild(this.gameObject, bullet);
            AttackAnimation anim = go.GetComponentInChildren<AttackAnimation>();
            anim._type = attackType;
            anim._cardType = type;
            Vector3 pos1 = this.transform.localPosition;
            Vector3 pos2 = new Vector3(pos1.x, pos1.y + 20, pos1.z - 5);
            anim.endPos = pos2;
            anim.startPos = startPos;
            anim._waitTime = waitTime;
            anim._isLeft = this._isLeftSide;
        }
        else 
        {
            wait = 2f;
            StartCoroutine(FullScreenAttackAnimation(damage));
        }

        BattleControl battle = NGUITools.FindInParents<BattleControl>(this.gameObject);
        if (battle == null) UnityEngine.Debug.LogError("battlecontrol null");
        if (battle.playerTurn)
        {
            if(BattleSystem.Instance.CurrentSceneType == Category.ExpeditionScene)
            {
                BattleSystem.Instance.BattleRecord.DamagePerBattle += damage;
            }
        }

        if (attackType == AttackType.Arrow || attackType == AttackType.Magic)
        {
            // Ranged hits push the injury animation, damage label and word damage later to allow
            // for the projectile; SetupAttackAnimation was already started with the earlier
            // waitTime and adds its own 0.4/battleSpeed.
            waitTime += 0.5f / gameManager.battleSpeed;
        }

        StartCoroutine(PlayAnimation(ANIM_INJURED, waitTime, wait / gameManager.battleSpeed));

        StartCoroutine(PlayInjureParticle(waitTime, damage));

        BattleControl battlecontrol = NGUITools.FindInParents<BattleControl>(this.gameObject);
        BattleLogic battlelogic = NGUITools.FindInParents<BattleLogic>(this.gameObject);

        if (battlecontrol.playerTurn) {
            // Bonus word damage is added only on the player's turn for these selection results;
            // for example, damage 120 with no word progress gives (int)(120 * 0.1) = 12.
            if (battlelogic.lastSelection == SelectResult.Excellent || battlelogic.lastSelection == SelectResult.Default || battlelogic.lastSelection == SelectResult.AskHelp) {
                Word curWord = WordScheduler.GetInstance().GetCurrentWord();
                WordProgress wpro = BookShelf.Instance.GetWordProgress(curWord.Id, -1);

                int extraDamage = 0;

                if(wpro != null)
                {
                    extraDamage = (int)(damage * wpro.GetWorldLevelDamagePercent());
                }
                else
                    extraDamage = (int)(damage * 0.1f);

                if (battle.playerTurn){
                    if(BattleSystem.Instance.CurrentSceneType == Category.ExpeditionScene)
                    {
                        // In expedition scenes both the base and the bonus damage are added to the
                        // per-battle damage record.
                        BattleSystem.Instance.BattleRecord.DamagePerBattle += extraDamage;
                    }
                }

                StartCoroutine(ShowWordBattleLevelDamage(waitTime, extraDamage));
            }
        }

        Debug.Log("CardControl.UnderAttack over");
    }

    public void RecoverHp(float waitTime, Skill skill) {
        // Heal amount is Factor times the Character's attack, truncated; 0.5 * 85 = 42.5 becomes
        // 42.
        float value = skill.Factor * character.Attack;
        StartCoroutine(PlayHealParticle(waitTime, (int)value));
    }

    public void Injure(float waitTime) {
        StartCoroutine(PlayAnimation(ANIM_INJURED, waitTime, 0.5f));
    }

    public void Victory(float waitTime)
    {
        StartCoroutine(PlayAnimation(ANIM_VICTORY, waitTime, 0.5f));
    }

    public void Magic(float waitTime) {
        StartCoroutine(PlayAnimation(ANIM_MAGIC_HEAVY, waitTime, 0.5f));
    }

    public void Walk(float waitTime, float length) {
        StartCoroutine(PlayAnimation(ANIM_WALK, waitTime, length));
    }

    /// <summary>
    /// waitTime is used in raw seconds, while length and the Animator speed are scaled; length 0.5
    /// at battleSpeed 2 keeps the bool true for 0.25 s.
    /// </summary>
    IEnumerator PlayAnimation(string id, float waitTime, float length)
    {
        Debug.Log("PlayAnimation attack " + id + " " + IsHero + " " + character.Name);

        yield return new WaitForSeconds(waitTime);
        Animator ani = this.GetComponentInChildren<Animator>();
        ani.speed = gameManager.battleSpeed;
        length /= gameManager.battleSpeed;
        ani.SetBool(id, true);
        yield return new WaitForSeconds(length);
        ani.SetBool(id, false);
    }

    /// <summary>
    /// The tween runs for eight times the current frame's delta time, so its duration depends on
    /// frame rate; it moves the label to local (0,130,-5).
    /// </summary>
    private void ShowDamage() {
        damageLabel.transform.localPosition = damagePos;
        damageLabel.gameObject.SetActive(true);
        damageLabel.gameObject.GetComponent<Animation>().Play("FadeOut");
        iTween.MoveTo(damageLabel.gameObject, iTween.Hash("position", new Vector3(0, 130, -5), "time", Time.deltaTime * 8, "islocal", true, "easetype", iTween.EaseType.easeOutBounce));
    }

    /// <summary>
    /// The flying word animation is triggered at once, and the bonus damage lands after waitTime,
    /// which is not speed-scaled.
    /// </summary>
    IEnumerator ShowWordBattleLevelDamage(float waitTime, int extraDamage)
    {
        BattleLogic battleLogic = NGUITools.FindInParents<BattleLogic>(this.gameObject);

        battleLogic.wordAttackAnimController.wordAnimFsm.ProcessEvent(new WordAnimFlyingEvent(this.gameObject.transform, waitTime));

        yield return new WaitForSeconds(waitTime);

        character.UnderAttack(extraDamage);

        // A zero bonus shows an empty label rather than "0".
        string adamage = extraDamage != 0 ? extraDamage.ToString() : string.Empty;

        wordLevelDamageLabel.text = adamage;

        wordLevelDamageLabel.transform.localPosition = damagePos - new Vector3(0, 30, 0);
        wordLevelDamageLabel.gameObject.SetActive(true);

        TweenAlpha tween = wordLevelDamageLabel.gameObject.GetComponent<TweenAlpha>();

        tween.ResetToBeginning();

        tween.from = 1;
        tween.to = 0;
        // The fade takes 80% of waitTime, for example 0.8 s for a 1 s wait.
        tween.duration = waitTime * 0.8f;
        tween.PlayForward();

        iTween.MoveTo(wordLevelDamageLabel.gameObject, iTween.Hash("position", new Vector3(0, 100, -5), "time", Time.deltaTime * 8, "islocal", true, "easetype", iTween.EaseType.easeOutBounce));

        yield return null;
    }

    /// <summary>
    /// Sends the unload event to the same word animation state machine that
    /// ShowWordBattleLevelDamage drives with the flying event.
    /// </summary>
    void OnBloodFadeOver()
    {

        BattleLogic battleLogic = NGUITools.FindInParents<BattleLogic>(this.gameObject);
        battleLogic.wordAttackAnimController.wordAnimFsm.ProcessEvent(new WordAnimUnloadEvent());

    }

    /// <summary>
    /// Normal-hit sequence: the bar first shows HP before the hit, then the damage is applied after
    /// waitTime (plus 0.4/battleSpeed for Arrow or Magic) and the bar shows the new ratio.
    /// </summary>
    private IEnumerator SetupAttackAnimation(CardType cardType, AttackType type, int damage, Vector3 startPos, float waitTime)
    {
        UpdateHpSprite();

        yield return new WaitForSeconds(waitTime);

        // wait for attack animation ends
        if (type == AttackType.Arrow || type == AttackType.Magic) {
            yield return new WaitForSeconds(0.4f / gameManager.battleSpeed);
        }

        character.UnderAttack(damage);
        UpdateHpSprite();

        yield return new WaitForSeconds(1 / gameManager.battleSpeed);
        HpContainer.SetActive(false);

        // An exception from the callback is caught and logged, so the coroutine still ends
        // normally.
        try {
            OnUnderAttackEnd(this);
        }
        catch {
            Debug.LogError("OnUnderAttackEnd");
        }

    }

    private IEnumerator DisableGameObject(GameObject go, float lifetime)
    {
        yield return new WaitForSeconds(lifetime);
        go.SetActive(false);
    }

    private void UpdateHpSprite()
    {
        // Does nothing while the card's UI container is inactive, so hidden cards never pop their
        // HP bar.
        if (!mUIContainer.activeSelf) return;

        HpContainer.SetActive(true);
        UISprite[] hpsprites = HpContainer.GetComponentsInChildren<UISprite>();

        // The second UISprite found under HpContainer is taken as the fill bar; at least two are
        // required.
        hpsprites[1].fillAmount = character.RatioHP;

        UISprite bloodbar = hpsprites[1];
        // Green above 20% fill, red at or below; RatioHP 0.2 gives red.
        if (bloodbar.fillAmount > 0.2f) {
            bloodbar.color = new Color(0.412f, 0.87f, 0.169f);
        }
        else {
            bloodbar.color = new Color(0.874f, 0.27f, 0.165f);
        }
    }

    private IEnumerator PlayInjureParticle(float waitTime, int damage)
    {
        yield return new WaitForSeconds(waitTime);
        damageLabel.text = damage.ToString();
        damageLabel.color = Color.red;
        ShowDamage();
        Vector3 pos = this.transform.localPosition;
        // The particle is placed at local (0,30), using the card's own z minus 5 so it draws in
        // front.
        injureParticle.transform.localPosition = new Vector3(0, 30, pos.z - 5);
        injureParticle.SetActive(true);
        yield return new WaitForSeconds(0.66f / gameManager.battleSpeed);
        injureParticle.SetActive(false);

        // disable the underattack particle
        yield return new WaitForSeconds(5 / gameManager.battleSpeed);
        damageLabel.gameObject.SetActive(false);
    }

    public IEnumerator PlayHealParticle(float waitTime, int hp)
    {
        yield return new WaitForSeconds(waitTime);
        damageLabel.color = Color.green;
        damageLabel.text = hp.ToString();
        UpdateHpSprite();
        healParticle.SetActive(true);

        yield return new WaitForSeconds(2 / gameManager.battleSpeed);
        // Healing is applied as negative damage through Character.UnderAttack; the label already
        // shows the amount in green before this.
        character.UnderAttack(-hp);

        ShowDamage();
        UpdateHpSprite();
        healParticle.SetActive(false);

        // disable the underattack particle
        yield return new WaitForSeconds(1 / gameManager.battleSpeed);

        HpContainer.SetActive(false);
        damageLabel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Adds a random offset of -10 to 9, then scales by colour matchup. Red beats Green, Green
    /// beats Blue and Blue beats Red at 1.5x, the reverse of each at 0.5x; White and Black each
    /// deal 1.5x to the other; every other pairing stays at 1.0x. Example: base 100 rolling +5
    /// gives 105, and Red on Green gives (int)157.5 = 157.
    /// </summary>
    private int CalcDamage(int baseDamage, CardType attackerType, CardType defenderType)
    {
        System.Random ran = new System.Random();
        baseDamage += ran.Next(-10, 10);

        float param = 1.0f;
        if ((attackerType == CardType.Red && defenderType == CardType.Green) ||
           (attackerType == CardType.Green && defenderType == CardType.Blue) ||
           (attackerType == CardType.Blue && defenderType == CardType.Red) ||
           (attackerType == CardType.White && defenderType == CardType.Black) ||
           (attackerType == CardType.Black && defenderType == CardType.White))
        {
            param = 1.5f;
        }
        else if ((attackerType == CardType.Red && defenderType == CardType.Blue) ||
                 (attackerType == CardType.Green && defenderType == CardType.Red) ||
                 (attackerType == CardType.Blue && defenderType == CardType.Green))
        {
            param = 0.5f;
        }

        baseDamage = (int)(baseDamage * param);
        // Never returns less than 1: base 5 rolling -10 gives -5, times 0.5 is -2.5, truncated to
        // -2 and raised to 1.
        baseDamage = Math.Max(1, baseDamage);
        return baseDamage;
    }

    /// <summary>
    /// a and h are fractions shown as percentages, so h = 0.15 displays 15.
    /// </summary>
    public void EnableUnionEffect(float a, float h)
    {
        unionAnimation.SetActive(true);
        unionHpLabel.text = string.Format("血量+{0}%",h * 100.0f);
        unionAtkLabel.text = string.Format("攻击+{0}%", a * 100.0f); 
    }
}
