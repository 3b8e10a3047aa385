/*
 * Runs the on-screen battle: it turns a quiz answer result into an attack, chooses targets, starts
 * attack and heal animations on the CardControl children of the hero and monster containers, and
 * reacts as each hit finishes. StartBattle hands off to StartAttack, which fills targetList and
 * registers AttackMonsterEnd or AttackHeroEnd as each defender's OnUnderAttackEnd callback. Those
 * callbacks consume targetList, switch playerTurn, chain counterattacks back into StartAttack, and
 * after the last monster dies go through OnMonsterDead, GenerateItem and
 * OnGetDropItem/OnGetDropCoin to Win. Quick-answer mode (QuickAnswerModeBegin, then
 * startFullAttack and FullAttackWait) and crazy mode (CrazyAttackbegin) are separate attack paths.
 * Update moves the drop trail along a curve and scrolls the background layers.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;



public class BattleControl : MonoBehaviour {
	/// <summary>
	/// Indices into soundEffects. PlaySound reads soundEffects[index] directly, so the array needs
	/// at least eight clips in this order.
	/// </summary>
	private const int SOUND_POWER = 0;
	private const int SOUND_COIN = 1;
	private const int SOUND_HEAVY_ATTACK = 2;
	private const int SOUND_LIGHT_ATTACK = 3;
	private const int SOUND_RIGHT = 4;
	private const int SOUND_WRONG = 5;
	private const int SOUND_ITEM = 6;
	private const int SOUND_ROUND = 7;

	/// <summary>
	/// The delegates are invoked without null checks, so the owning code must assign each one
	/// before the path that calls it runs.
	/// </summary>
	public Utils.GeneralDelegate Continue;
	public Utils.GeneralDelegate GameOver;
	public Utils.GeneralDelegate Win;
	public Utils.GeneralDelegate QuickAnswer;
	public Utils.GeneralDelegate _crazyModEnd;
	public Utils.GeneralDelegate _clearCombo;
	public UILabel itemLabel;
	public UILabel coinLabel;
	public float startProbability = 0.05F;
	public float specialProbability;
	/// <summary>
	/// Decremented each time a card drop is spawned in AttackMonsterEnd. The tutorial drop for
	/// character id 95 also requires it to be above zero.
	/// </summary>
	public int cardCount;
	public GameObject trailObject;
	
	public GameObject background;
	public GameObject backgroundMiddle;
	public GameObject backgroundTop;
	public GameObject heroContainer;
	public GameObject monsterContainer;
	public GameObject dropItemContainer;
	public GameObject dropItem;
	public GameObject cardModel;
	public AudioClip[] soundEffects;
	public Material[] shaders;
	public GameObject fullScreen;
	public GameObject fullScreenExplosion;
	public GameObject fullScreenBlade;
	public GameObject fullScreenArrow;
	public GameObject fiveElement;
	public GameObject tutorialScene;
	
	private Animation mAnimation;
	/// <summary>
	/// Runs as a field initializer, so the GameManager singleton is fetched when the component is
	/// constructed, before Start.
	/// </summary>
	private GameManager gameManager = GameManager.GetInstance();
	public bool playerTurn = true;
	/// <summary>
	/// Per-frame x offsets subtracted from the back, middle and top background layers while
	/// isMovingBackground is set. They are not scaled by deltaTime, so the scroll distance depends
	/// on frame rate. bkSpeedSlow has no initializer, so it starts at 0.
	/// </summary>
	private float bkSpeedSlow;
	private float bkSpeedNormal = 0.15F;
	private float bkSpeedFast = 0.3F;

	/// <summary>
	/// Multiplied by the screen height ratio in Start.
	/// </summary>
	private float hpOffsetY = 100.0F;

	private int coin;
	private bool isMovingBackground = false;
	/// <summary>
	/// Middle point of the trail curve. PlayTrailEffect overwrites both values with the start point
	/// plus 250 scaled units.
	/// </summary>
	private float ControlPointX= 20.0F;
	private float ControlPointY= 50.0F;
	/// <summary>
	/// Distance from endPoint at which Update stops the trail. It is scaled by screen height in
	/// Start and by battleSpeed/1.5 at the check.
	/// </summary>
	private float trailOffset = 70.0F;
	private Vector3 endPoint = new Vector3(0,0,0);
	

	/// <summary>
	/// Start of the trail curve, set by PlayTrailEffect.
	/// </summary>
	private float StartPointX;
	private float StartPointY;
	
	private float CurveX;
	private float CurveY;
	
	/// <summary>
	/// Curve parameter advanced in Update. It wraps to 0 when it reaches 1.
	/// </summary>
	private float BezierTime;
	
	private bool startBezierCurve = false;
	
	private Character deadMonster;
	private bool isRight;
	private bool generateCoin;
	public bool isBigAttack = false;

	public GameObject _bullet;
	public BattleLogic battleLogic;
	public Transform[] bigPoint;
	public Transform[] crazyPonint;
    public CardUnionBattleAnimation cardUnionAnimation;
	public bool IsUnionAnimationOver = false;
	public bool HasUnionParty = false;
	
	/// <summary>
	/// Scales the special-skill factor in StartAttack by 1 + 0.2 × count. For example, a count of 3
	/// turns factor 2.0 into 3.2.
	/// </summary>
	public int _quickComboCount = 1;
	/// <summary>
	/// CrazyAttackbegin appends the targetList object itself, so every entry refers to whichever
	/// list instance targetList held at that moment.
	/// </summary>
	private List<List<int>> _crazyTargetList = new List<List<int>>();
	/// <summary>
	/// Incremented by every StartAttack and reset to 0 when a monster dies or a monster attack
	/// ends. CrazyAttackbegin sets it to 1. AttackMonsterEnd only launches a counterattack on a
	/// surviving target while it is at most 1.
	/// </summary>
	public int BeCrazyCounterAttack;
	private CardControl quickAttacker;
	private Vector3 quickStartPos;
	
	private int newID ;
	// Use this for initialization
	void Start ()
	{
		// Scales the offsets to the screen. When a quest is loaded, it also loads that quest's
		// background atlas by name and picks the sprites "<name>_b", "<name>_m" and "<name>_f" for
		// the three layers.
		mAnimation = this.gameObject.GetComponent<Animation>();
		hpOffsetY *= Constants.SCREEN_HEIGHT_RATIO;

		
		trailOffset *= Constants.SCREEN_HEIGHT_RATIO;
		trailObject.SetActive(false);
		
		if(gameManager.CurrentQuest != null)
		{
			string sceneBg = gameManager.CurrentQuest.Background;
			UIAtlas bgAtlas = Resources.Load(sceneBg, typeof(UIAtlas)) as UIAtlas;
			background.GetComponent<UISprite>().atlas = bgAtlas;
			background.GetComponent<UISprite>().spriteName = string.Format("{0}_b", sceneBg);
			backgroundMiddle.GetComponent<UISprite>().atlas = bgAtlas.GetComponent<UIAtlas>();
			backgroundMiddle.GetComponent<UISprite>().spriteName = string.Format("{0}_m", sceneBg);
			backgroundTop.GetComponent<UISprite>().atlas = bgAtlas.GetComponent<UIAtlas>();
			backgroundTop.GetComponent<UISprite>().spriteName = string.Format("{0}_f", sceneBg);
		}
	}

	public void SetVisible(bool visible_)
	{
		this.gameObject.SetActive(visible_);
	}
	
	public void OnDestroy() {
	}
	
	public void OnDisable() {
	}
	/// <summary>
	/// Six formation slots indexed by Character.PosIndex. Indices 0–2 and 3–5 form two columns, and
	/// y falls from 270 to 182 in each. CreateCharacter negates and scales x, and mirrors the
	/// result for monsters.
	/// </summary>
	private static int[] POS_X = {160,190,220,65,95,125};
	private static int[] POS_Y = {270,226,182,270,226,182};
	
	/// <summary>
	/// Defender array indices for the attack in progress. The end-of-hit callbacks remove the head
	/// entry as each hit finishes, until one entry is left.
	/// </summary>
	private List<int> targetList = new List<int>();
	
	// Update is called once per frame
	void Update () {

		if (startBezierCurve)
		{
			// isCrazy is set to 1 here and checked just below, so the crazy-point branch runs on
			// every frame of the curve and then clears the flag.
			battleLogic.isCrazy = 1;
			// The parameter advances 1.5 × battleSpeed per second, so at speed 1 one pass takes
			// about 0.67 s.
			BezierTime += Time.deltaTime * 1.5f * gameManager.battleSpeed;
				if(BezierTime >= 1.0f)
				{
					BezierTime = 0.0f; 
				}
				if(isBigAttack){
					if(battleLogic.quickComboCount > 0 && battleLogic.quickComboCount <=5){
						// Points 1–5 are used for combo counts 1 to 5. Other counts keep the
						// endPoint set by PlayTrailEffect.
						endPoint = bigPoint[battleLogic.quickComboCount-1].localPosition;
						
					}
					isBigAttack = false;
				}
				if(battleLogic.isCrazy == 1){
					if(battleLogic.tempCrazyCount > 0 && battleLogic.tempCrazyCount <=5){
						endPoint = crazyPonint[battleLogic.tempCrazyCount-1].localPosition;
						
					}
					battleLogic.isCrazy =0;
				}
				// Blend of start, control and end weighted by (1−t)², t(1−t) and t². At t = 0.5
				// each of the three gets weight 0.25.
				CurveX =   ((1-BezierTime)*(1-BezierTime)*StartPointX + 
						1*BezierTime*(1-BezierTime)*ControlPointX + 
						BezierTime*BezierTime*(endPoint.x));
				
				CurveY = (1-BezierTime)*(1-BezierTime)*StartPointY + 
						1*BezierTime*(1-BezierTime)*ControlPointY +
						BezierTime*BezierTime*(endPoint.y);
				Vector3 pos = new Vector3(CurveX+5, CurveY, -100) ;
				trailObject.transform.localPosition = pos;
					
				// The trail stops once it is close enough to the end. For example, with screen
				// ratio 1 and battleSpeed 1.5 the threshold is 70 units.
				if(Vector3.Distance(endPoint,trailObject.transform.localPosition) < trailOffset*(gameManager.battleSpeed/1.5f))
				{
					trailObject.SetActive(false);
					startBezierCurve = false;
				}
		}
		
		if(isMovingBackground) {Debug.Log("show slider position");
			Vector3 pos = background.transform.localPosition;
			background.transform.localPosition = new Vector3(pos.x-bkSpeedSlow, pos.y , pos.z);
			
			pos = backgroundMiddle.transform.localPosition;
			backgroundMiddle.transform.localPosition = new Vector3(pos.x-bkSpeedNormal, pos.y, pos.z);
			pos = backgroundTop.transform.localPosition;
			backgroundTop.transform.localPosition = new Vector3(pos.x-bkSpeedFast, pos.y, pos.z);
		}
	}
	/// <summary>
	/// Maps the answer result to an attack. Right, Timeout and AskHelp start a heavy attack. Wrong
	/// first calls Injure(0) on every hero. Excellent may enter quick-answer mode, and otherwise
	/// uses the hero's answer skill.
	/// </summary>
	public void StartBattle(SelectResult result){
		switch (result){
			case SelectResult.Right:
				PlaySound(SOUND_RIGHT);
				StartAttack(SkillCategory.HeavyAttack, result );
				break;
			case SelectResult.Excellent:
				PlaySound(SOUND_RIGHT);
				// Quick mode triggers on a 10% roll or at tutorial step ComboIntro4. It is skipped
				// in expedition scenes and in scene ids 1900 and 1901.
				if(Utils.RandomRate(0.1f)||(gameManager.CurrentPlayer.TutorialStep==TutorialStep.ComboIntro4)){
					if(!GameManager.GetInstance().CurrentQuest.IsExpeditionScene() && GameManager.GetInstance().CurrentQuest.SceneId != 1901 && GameManager.GetInstance().CurrentQuest.SceneId != 1900){
						isBigAttack = true;
						CardControl attacker = null;
						CardControl[] heroes = null;
						heroes = heroContainer.GetComponentsInChildren<CardControl>();
						// The hero is picked by HeroTurn as an index into the current active child
						// order, so HeroTurn must be below the number of active heroes.
						attacker = heroes[gameManager.HeroTurn];
						int id = attacker.character.SpecialSkill;
						Skill skill = gameManager.SkillContainer.Find(SkillCategory.SpecialSkill, id);
						if(skill == null){
							StartAttack( SkillCategory.HeavyAttack, result );
						}else{
							Debug.Log("********* StartBattle: Random Trigger of QuickMode ********* ");
							StartCoroutine( QuickAnswerModeBegin( ));
							// StartCoroutine runs QuickAnswerModeBegin up to its first yield
							// before returning, so the cards are already moved off screen when
							// _clearCombo is called.
							_clearCombo();
						}
					}else{
						// Excellent answers that don't enter quick mode use the answer skill.
						// StartAttack falls back to a heavy attack if that skill is not found.
						StartAttack( SkillCategory.AnswerSkill, result );
					}
				}else{
					StartAttack( SkillCategory.AnswerSkill, result );
				}
			break;
			case SelectResult.Wrong:
				PlaySound(SOUND_WRONG);
				CardControl[] heroesInBattle = heroContainer.GetComponentsInChildren<CardControl>();
				foreach(CardControl hero in heroesInBattle){
					hero.Injure(0);
				}
				StartAttack(SkillCategory.HeavyAttack, result );
			break;
			case SelectResult.Timeout:
				StartAttack(SkillCategory.HeavyAttack, result );
			break;
			
			case SelectResult.AskHelp:
				StartAttack(SkillCategory.HeavyAttack, result );
			break;

		}
	}
	
	/// <summary>
	/// Highlights the hero whose turn it is. While heroes are not moving, the attacker gets
	/// shaders[1] and a localized talk bubble for one second, and the others get shaders[0] with
	/// their bubbles cleared. While moving, every hero is reset.
	/// </summary>
	public void UpdateAttackShadow( bool isMoving ){
		
		CardControl attacker = null;
		CardControl[] heroes = heroContainer.GetComponentsInChildren<CardControl>();
		attacker = heroes[gameManager.HeroTurn];
	
		for (int i=0; i<heroes.Length; i++){
			if(!isMoving){
			
				if(heroes[i] == attacker){
					heroes[i].meshrenderer.material = shaders[1];
					System.String fury = LocalizationX.instance.Get("niroucou");
					StartCoroutine( Distalk( heroes[i], fury, 1.0f, 0.1f));
				}else{
					heroes[i].meshrenderer.material = shaders[0];
					heroes[i].DisplayTalk(string.Empty, false, 0f);
				}
			} else {
				heroes[i].meshrenderer.material = shaders[0];
				heroes[i].DisplayTalk(string.Empty, false, 0f);
			}
		}
	}

	/// <summary>
	/// Plays the quick-mode finishing attack. It moves the current hero off screen and flies each
	/// target monster from (600, 250) to a preset formation slot for 1 to 6 targets. It then shows
	/// one full-screen effect chosen by the attacker's AttackType, and after 5 s / battleSpeed in
	/// total it restores all cards and the battle headers.
	/// </summary>
	IEnumerator FullAttackWait(CardControl attacker, Skill skill)
	{
		Debug.Log("FullAttackWait() >> ");
		CardControl[] attackers = heroContainer.GetComponentsInChildren<CardControl>(true);
		List<Transform> defenders = new List<Transform>();
		for (int i = 0;i<attackers.Length;i++){
			// Only the hero at HeroTurn is moved here, because QuickAnswerModeBegin already moved
			// the other heroes off screen.
			if(gameManager.HeroTurn == i){
				attackers[i].MoveAwayOffScreen();
			}
		}
		
		// Both arrays are sized to the target count. A count above six has no layout, so those end
		// positions stay at the zero vector.
		Vector3[] startPos= new Vector3[targetList.Count];
		Vector3[] endPos= new Vector3[targetList.Count];
		Vector3 startElementPos = fiveElement.transform.localPosition;
		// Pushes the five-element display back 10 units in z for the effect. It is restored to its
		// saved position afterwards.
		fiveElement.transform.localPosition = new Vector3(startElementPos.x, startElementPos.y, startElementPos.z+10);
		for (int i = 0;i<targetList.Count;i++){
			int index = targetList[i];
			defenders.Add(monsterContainer.transform.GetChild( index ));
			startPos[i] = monsterContainer.transform.GetChild( index ).localPosition;
			float fZ = -30;
			if(targetList.Count == 1){
				endPos[i] = new Vector3(0, 200, fZ);
			}
			if(targetList.Count == 2){
				endPos[0] = new Vector3(-55, 230, fZ);
				endPos[1] = new Vector3(40, 190, fZ);
			}
			if(targetList.Count == 3){
				endPos[0] = new Vector3(-55, 230, fZ);
				endPos[1] = new Vector3(40, 190, fZ);
				endPos[2] = new Vector3(-47, 150, fZ);
			}
			if(targetList.Count == 4){
				endPos[0] = new Vector3(-55, 230, fZ);
				endPos[1] = new Vector3(40, 190, fZ);
				endPos[2] = new Vector3(-47, 150, fZ);
				endPos[3] = new Vector3(53, 273, fZ);
			}
			if(targetList.Count == 5){
				endPos[0] = new Vector3(-93, 230, fZ);
				endPos[1] = new Vector3(114, 230, fZ);
				endPos[2] = new Vector3(48,162,  fZ);
				endPos[3] = new Vector3(75, 162, fZ);
				endPos[4] = new Vector3(15, 289, fZ);
			}
			
			if(targetList.Count == 6){
				endPos[0] = new Vector3(-93, 230, fZ);
				endPos[1] = new Vector3(114, 230, fZ);
				endPos[2] = new Vector3(48,162,  fZ);
				endPos[3] = new Vector3(75, 162, fZ);
				endPos[4] = new Vector3(-48, 310, fZ);
				endPos[5] = new Vector3(65, 310, fZ);
			}
			monsterContainer.transform.GetChild( index ).localPosition = new Vector3(600, 250, fZ);
			// The fly-in lasts 1 / battleSpeed seconds; for example, 0.5 s at speed 2.
			iTween.MoveTo(monsterContainer.transform.GetChild( index ).gameObject, iTween.Hash( "position", endPos[i], "time", (1f / gameManager.battleSpeed), "islocal", true, "easetype", iTween.EaseType.linear));
		}
		
		yield return new WaitForSeconds( 2.5f / gameManager.battleSpeed );
		
		if(attacker.character.AttackType == AttackType.Magic){
			fullScreenExplosion.SetActive(true);
		}else if(attacker.character.AttackType == AttackType.Arrow){
			fullScreenArrow.SetActive(true);
		}else{
			fullScreenBlade.SetActive(true);
		}
		
		yield return new WaitForSeconds( 2f / gameManager.battleSpeed );
		yield return new WaitForSeconds( 0.5f / gameManager.battleSpeed );
		
		fiveElement.transform.localPosition = startElementPos;
		fullScreen.SetActive(false);
		fullScreenExplosion.SetActive(false);
		fullScreenBlade.SetActive(false);
		fullScreenArrow.SetActive(false);
		

		// Includes inactive children, so heroes hidden during the effect are brought back as well.
		attackers = heroContainer.GetComponentsInChildren<CardControl>(true);
		for (int i = 0;i<attackers.Length;i++){
			attackers[i].MoveBackToScreen();
		}
		
		CardControl[] monstercards = monsterContainer.GetComponentsInChildren<CardControl>();
		for(int i =0 ; i < monstercards.Length; i++){
			monstercards[i].MoveBackToScreen();
		}
		BattleHeaderUI[] battleheaders = battleLogic.gameObject.GetComponentsInChildren<BattleHeaderUI>(true);
		for(int i =0; i< battleheaders.Length; i++){
			battleheaders[i].SetVisible(true);
		}
	}

	/// <summary>
	/// Resolves one attack. It picks the attacker from HeroTurn or MonsterTurn depending on
	/// playerTurn, builds targetList, computes damage, starts the animation and sound, queues any
	/// heals, and calls UnderAttack on each valid target with the matching end-of-hit callback.
	/// </summary>
	private void StartAttack(SkillCategory category, SelectResult result) {

		BeCrazyCounterAttack ++;
		Debug.Log("StartAttack() >>>> " + category );
		Debug.Log("PlayerTurn >>>> " + playerTurn );
		CardControl attacker = null;
		CardControl[] defenders = null;
		CardControl[] allies = null;
		if (playerTurn)
		{
			// Heroes are collected including inactive ones, while monsters and defenders use only
			// active children. This means HeroTurn and MonsterTurn index differently built arrays.
			allies = heroContainer.GetComponentsInChildren<CardControl>(true);
			attacker = allies[gameManager.HeroTurn];
			defenders = monsterContainer.GetComponentsInChildren<CardControl>();
		}
		else
		{
			allies = monsterContainer.GetComponentsInChildren<CardControl>();
			attacker = allies[gameManager.MonsterTurn];
			defenders = heroContainer.GetComponentsInChildren<CardControl>();
		}
		
		int baseDamage = attacker.character.Attack;
		
		Skill skill = null;
		
		targetList.Clear();
		
		// The default target is computed even for group skills, which then replace the whole list.
		int target = GetTarget(defenders, attacker.character.PosIndex);
		if (category == SkillCategory.HeavyAttack || category == SkillCategory.LightAttack)
		{
			targetList.Add(target);
		}
		else
		{
			int id = attacker.character.AnswerSkill;
			
			if(category == SkillCategory.SpecialSkill)
			{
				id = attacker.character.SpecialSkill;
			}
			
			skill = gameManager.SkillContainer.Find(category, id);
			
			if (skill != null)
			{
				switch (skill.SkillType){
					
				
					case SkillType.SingleHeal:
						targetList.Add(target);
						break;
					case SkillType.GroupHeal:
						targetList.Add(target);
						break;
					case SkillType.SingleAttack:
						targetList.Add(target);
						baseDamage=gameManager.CalcBaseDamage(baseDamage, skill.Factor, targetList.Count, skill.SkillType);
						Debug.Log("baseDamage : " + baseDamage);
						break;
					case SkillType.GroupAttack:
						// Assigns a new list to targetList, so earlier references held in
						// _crazyTargetList keep pointing at the previous list.
						targetList = gameManager.GetAttackTarget(skill.SkillType, skill.Target, !playerTurn);
						baseDamage=gameManager.CalcBaseDamage(baseDamage, skill.Factor, targetList.Count, skill.SkillType);
						Debug.Log("baseDamage : " + baseDamage);
						break;
				}
			}
			else
			{
				// A missing skill turns the attack into a plain heavy attack on the default
				// target. Because of this, the special-skill branches below always have a non-null
				// skill.
				category = SkillCategory.HeavyAttack;
				targetList.Add(target);
			}
		}
		float quickModeWaitingTime = 0;
		if(category == SkillCategory.LightAttack)
		{
			attacker.Attack(false, 1.0f / gameManager.battleSpeed);
			// Light attacks use a fixed 15 damage, replacing the attacker's Attack value.
			baseDamage = 15;
			StartCoroutine(PlaySound(SOUND_LIGHT_ATTACK, 1.5f / gameManager.battleSpeed));
		}
		else
		{
			if(playerTurn&&result != SelectResult.Wrong){
				attacker.PlayPrepareParticle();
			}
			// Quick-mode finish: damage is recomputed from the raw Attack value with the
			// combo-boosted factor and always treated as SingleAttack. quickModeWaitingTime delays
			// any heal by one extra second.
			if(playerTurn && category == SkillCategory.SpecialSkill && result == SelectResult.Excellent){
				Debug.Log("StartAttack() >> FullAttackWait()" );
				StartCoroutine(FullAttackWait(attacker, skill));
				quickModeWaitingTime = 1.0f;
				baseDamage = attacker.character.Attack;
				Debug.Log("factor 1 : "+skill.Factor);
				float tempFactor = skill.Factor * (1 + 0.2f * (float)_quickComboCount);
				Debug.Log("factor 2 : " +tempFactor + ", baseDamage 1 : " + baseDamage);
				baseDamage = gameManager.CalcBaseDamage(baseDamage,tempFactor , targetList.Count, SkillType.SingleAttack);
				Debug.Log("baseDamage 2 : " + baseDamage+", SkillType : "+ skill.SkillType);
			}
			
			if (playerTurn && category == SkillCategory.SpecialSkill && result == SelectResult.Excellent) {
				string fury = skill.Name;
				StartCoroutine (Distalk (attacker, fury, 1.0f, 0.2f));
			}

			// Large models play the magic animation for special skills. Every other attack plays
			// the heavy attack animation.
			if(category == SkillCategory.SpecialSkill && attacker.character.ModelType == ModelType.Large){
				attacker.Magic(1.0f / gameManager.battleSpeed);
			}else{
				attacker.Attack(true, 1.0f / gameManager.battleSpeed);
			}
			StartCoroutine(PlaySound(SOUND_HEAVY_ATTACK, 1.5f / gameManager.battleSpeed));
		}

		if(playerTurn && skill != null)
		{
			float playerWaitingtime = (1.0f + quickModeWaitingTime) /gameManager.battleSpeed;
			if(skill.SkillType == SkillType.SingleHeal)
			{
				// Single heals go to the ally with the lowest HP ratio below 1.0, or to index 0 if
				// every ally is full. The amount is Factor × Attack, truncated; for example, 0.5 ×
				// 300 gives 150.
				int normalTargetId = 0;
				float tempHp = 1.0f;
			
				for( int i=0; i<allies.Length; i++ )
				{
					CardControl testCard = allies[i];
					if(tempHp > testCard.character.RatioHP)
					{
						normalTargetId = i;
						tempHp=testCard.character.RatioHP;
					}
				}
				float _tempHP = skill.Factor*attacker.character.Attack;
				Debug.Log("RecoverHp --- tmpHp : " + _tempHP + ",attck : "+ attacker.character.Attack+", attcker id : "+ attacker.character.CharacterId);
				StartCoroutine(allies[normalTargetId].PlayHealParticle(playerWaitingtime, (int)_tempHP ));
			}
			else if (skill.SkillType == SkillType.GroupHeal)
			{
				int tmpHp = (int)(skill.Factor*attacker.character.Attack);
				Debug.Log("tmpHp : " + tmpHp);
				for(int i=0; i<allies.Length; i++)
				{
					// Group heals use a fixed 3.7 s delay scaled by battle speed, not
					// playerWaitingtime.
					StartCoroutine(allies[i].PlayHealParticle(3.7f /gameManager.battleSpeed, tmpHp));
				}
			}
		}
		
		float waitingTime;
		// Delay passed to UnderAttack: 2 s for special skills and 1.5 s otherwise, both divided by
		// battleSpeed.
		if(category == SkillCategory.SpecialSkill)
		{
			waitingTime = 2.0F / gameManager.battleSpeed;
			
		}
		else
		{
			waitingTime = 1.5F / gameManager.battleSpeed;
		}
		
		if (result == SelectResult.Wrong || result == SelectResult.Timeout){
			// Wrong and timed-out answers override every damage value calculated above with 10% of
			// Attack, truncated; for example, Attack 95 deals 9.
			baseDamage = (int)( attacker.character.Attack *0.10f);
		}
		foreach (int i in targetList) {
			Debug.Log(" " + i);
		}

		foreach (int target2 in targetList) {
			Debug.Log("targetList UnderAttack " + target2 );
			if(defenders == null){
				Debug.LogError("defenders null");
			}
			// Indices outside the defender array are skipped. This covers GetTarget's −1 result
			// and group targets that no longer exist.
			if ( target2 < 0 || target2 >= defenders.Length )
				continue;
			if (defenders[target2] != null)
			{
				if(attacker == null)
				{
					Debug.Log("attacker NULL");
				}
				
				if(attacker.character == null)
				{
					Debug.Log("attacker.character NULL");
				}
				defenders[target2].UnderAttack(waitingTime, 
					baseDamage, 
					attacker.character.Type, 
					attacker.character.AttackType,
					attacker.transform.localPosition,
					category,
					_bullet);
				// The callback is assigned after UnderAttack. On a monster turn it is replaced, so
				// heroes report to AttackHeroEnd instead.
				defenders[target2].OnUnderAttackEnd = new Utils.GeneralDelegateParam(AttackMonsterEnd);
				if (!playerTurn)
				{Debug.Log("monster attack hero end");
					defenders[target2].OnUnderAttackEnd = new Utils.GeneralDelegateParam(AttackHeroEnd);
				}
				
			}
		}
	}
	
	/// <summary>
	/// Shows a talk bubble with the given trigger chance, then clears it after waitTime seconds.
	/// </summary>
	IEnumerator Distalk( CardControl attacker, System.String name, float waitTime, float chance){

		attacker.DisplayTalk(name, true, chance);
		yield return new WaitForSeconds(waitTime);
		attacker.DisplayTalk(string.Empty, false, 0f);
	}
	
	/// <summary>
	/// Spawns a coin or card drop at pos under dropItemContainer. Its animator speed is matched to
	/// battleSpeed. After 2 s / battleSpeed the drop is removed and the matching pickup handler
	/// runs.
	/// </summary>
	IEnumerator GenerateItem(Vector3 pos, bool isCoin)
	{
		Debug.Log("GenerateItem");
		GameObject item = NGUITools.AddChild(dropItemContainer, dropItem);
		
		item.GetComponentInChildren<Animator>().speed = gameManager.battleSpeed;
		
		item.transform.localPosition = new Vector3(pos.x, pos.y, 0);
		item.transform.localScale    = new Vector3(300, 300, 1);
		
		if (isCoin)//item is coin
		{
			// Depends on the drop prefab having its mesh three levels down the first-child chain.
			MeshRenderer renderer = item.transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<MeshRenderer>();
			renderer.material = Utils.CreateMaterial(renderer.material, "icon_coin");
		}
		else
		{
			MeshRenderer renderer = item.transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<MeshRenderer>();
			renderer.material = Utils.CreateMaterial(renderer.material, "icon_card");
		}
		
		Debug.Log("GenerateItem line 649 " + gameManager.battleSpeed);
		
		// In the tutorial up to MagicBoxReward, killing character id 95 adds its drop card to
		// Items here, unless a card with that id is already in Items.
		if (gameManager.CurrentPlayer.TutorialStep <= TutorialStep.MagicBoxReward)
		{
			Character card = null;
			if (deadMonster.CharacterId == 95)
			{
				card = gameManager.CharacterContainer.GetCharacter(deadMonster.DropCard, 1);
				if(card != null)
				{
					if (gameManager.Items.Find(p=>p.CharacterId == card.CharacterId)==null)
					{
						gameManager.Items.Add(card);
					}
				}
			}
		}

		yield return new WaitForSeconds(2f / gameManager.battleSpeed);
		Debug.Log("GenerateItem line 651");
		// Destroys the container's first child. That child is this item only when no other drop is
		// still present.
		DestroyImmediate(dropItemContainer.transform.GetChild(0).gameObject);
		Debug.Log("GenerateItem line 653");
		if(isCoin)
		{
			
			OnGetDropCoin();
		}
		else
		{
			
			OnGetDropItem();
		}
	}
	
	/// <summary>
	/// Starts the trail from start toward a point 50 units left of and 40 units above the current
	/// hero. The control point is offset by 250 scaled units. Update then moves the trail until it
	/// reaches the end.
	/// </summary>
	public void PlayTrailEffect(Vector3 start){
		trailObject.transform.localPosition = new Vector3(start.x, start.y, -30);
		trailObject.SetActive(true);
		Vector3 pos = heroContainer.transform.GetChild(gameManager.HeroTurn).transform.localPosition;
		endPoint = new Vector3(pos.x - 50, pos.y + 40, -100);
		
		StartPointX = start.x;
		StartPointY = start.y;
		
		ControlPointX = StartPointX + 250*Constants.SCREEN_WIDTH_RATIO;
		ControlPointY = StartPointY + 250*Constants.SCREEN_HEIGHT_RATIO;
		
		BezierTime = 0;
		
		startBezierCurve = true;
	}
	
	/// <summary>
	/// Called from AttackMonsterEnd once no monsters remain. A coin drop is rolled only when the
	/// last kill produced no card drop (generateCoin). The coin is placed at the raw slot-1
	/// coordinates, without screen scaling.
	/// </summary>
	public void OnMonsterDead() {
		Debug.Log("OnMonsterDead");
		mAnimation.Stop("MonsterDead");
		
		if (generateCoin) 
		{
			coin = gameManager.DropCoin();
			if (coin > 0)
			{
				Debug.Log("GenerateCoin");
				StartCoroutine(GenerateItem(new Vector3(POS_X[1], POS_Y[1], 0), true));
			}
		}
	}

	public void OnHeroDead() {
		mAnimation.Stop("MonsterDead");
	}
	
	/// <summary>
	/// Grants the dropped card and refreshes the labels. In the tutorial up to MagicBoxReward, only
	/// a kill of id 95 grants a card, and only while no item with id 95 is held. If no monsters
	/// remain, it wins unless the screen is in the Helping step, and it heals the heroes either
	/// way.
	/// </summary>
	public void OnGetDropItem() {
		Debug.Log("OnGetDropItem");
		PlaySound(SOUND_ITEM);
		
		Character card = null;
		if (gameManager.CurrentPlayer.TutorialStep <= TutorialStep.MagicBoxReward) {
			
			if (deadMonster.CharacterId == 95)
			{
				if (gameManager.Items.Find(p=>p.CharacterId == 95) == null)
					card = gameManager.CharacterContainer.GetCharacter(deadMonster.DropCard, 1);
			}
		}
		else {
			card = gameManager.CharacterContainer.GetCharacter(deadMonster.DropCard, 1);
		}
		if (card != null)
		{
			gameManager.Items.Add(card);
		}
		
		coinLabel.text = gameManager.Coin.ToString();
		itemLabel.text = gameManager.Items.Count.ToString();
		if(AllMonsterDeadThisTurn())
		{
			if(battleLogic.ScreenStep!=ScreenState.Helping)
			{
				Debug.Log("AllMonsterDeadThisTurn win");
				Win();
			}
			recoverHpOnBattleEnd();
		}
	}
	
	/// <summary>
	/// Adds the rolled coin amount. It then runs the same win and heal check as OnGetDropItem.
	/// </summary>
	public void OnGetDropCoin() {
		Debug.Log("OnGetDropCoin");
		OnGetCoin(coin);
		itemLabel.text = gameManager.Items.Count.ToString();
		if(AllMonsterDeadThisTurn())
		{
			if(battleLogic.ScreenStep!=ScreenState.Helping)
			{
				Debug.Log("AllMonsterDeadThisTurn win");
				Win();
			}
			recoverHpOnBattleEnd();
		}
	}
	
	public bool AllMonsterDeadThisTurn()
	{
		List<Character> monsters = gameManager.Monsters;
		
		return monsters.Count == 0;
	}
	
	public void OnGetCoin(int amount){
		PlaySound(SOUND_COIN);
		gameManager.Coin += amount;
		coinLabel.text = gameManager.Coin.ToString();
	}
	
	/// <summary>
	/// Coroutine that opens a round. On restart it rebuilds the heroes. It walks them in while the
	/// background scrolls, clears the old monsters, then plays the round banner and spawns the new
	/// monsters. Walking is skipped before ComboIntro1 or above speed 1.5.
	/// </summary>
	public IEnumerator InitBattle(bool isRestart)
	{
		float walkTime = 3f / gameManager.battleSpeed;
		
		if(gameManager.CurrentPlayer.TutorialStep < TutorialStep.ComboIntro1 || gameManager.battleSpeed > 1.5f)
		{
			walkTime = 0;
		}		
		
		coinLabel.text = gameManager.Coin.ToString();
		itemLabel.text = gameManager.Items.Count.ToString();
		
		Transform heroPanel = heroContainer.transform;
		int numChildren;
		if(isRestart)
		{
			 numChildren = heroPanel.childCount;
			GameObject goItem;
			
			for (int i = 0; i < numChildren; i++)
			{	
				goItem = heroPanel.GetChild(i).gameObject;
				Destroy(goItem);
			}
			// Destroy takes effect only after the current frame's updates, so the end-of-frame
			// wait below lets the lookup see just the newly created cards.
			CreateCharacter(gameManager.Heroes, true);
		}
		
		yield return new WaitForEndOfFrame();
		
		CardControl[] cards = heroContainer.GetComponentsInChildren<CardControl>();
		// Loops over childCount but indexes the active-card array, so each hero child is expected
		// to carry exactly one active CardControl.
		for (int i = 0; i < heroContainer.transform.childCount; i++)
		{
			cards[i].Walk(0.0f, walkTime);
		}
		
		isMovingBackground = true;
		Transform trasDragPanel = monsterContainer.transform;
		numChildren = trasDragPanel.childCount;
		GameObject goDragItem;
		
		for (int i = 0; i < numChildren; i++)
		{			
			goDragItem = trasDragPanel.GetChild(i).gameObject;
			Destroy(goDragItem);
		}
		
		yield return new WaitForSeconds(walkTime);
		
		isMovingBackground = false;
		
		// Sets every clip's speed to battleSpeed, so the "ShowRound" banner runs at battle pace.
		foreach (AnimationState state in mAnimation) {
			state.speed = gameManager.battleSpeed;
		}
		mAnimation.Play("ShowRound");
		PlaySound(SOUND_ROUND);
		CreateCharacter(gameManager.Monsters, false);
	}
	
	/// <summary>
	/// Instantiates one card per character at its PosIndex slot. Heroes are placed on the left
	/// (x_dir 1 applied to negated x) and monsters are mirrored and spread by 1.2. For example,
	/// PosIndex 4 at ratio 1 gives hero x −95 and monster x 114. Depth is −3, −5 or −7 by row
	/// within the column.
	/// </summary>
	public void CreateCharacter(List<Character> list, bool isHero)
	{
		float x_dir = -1.2f;
		GameObject panel = monsterContainer;
		if (isHero)
		{
			panel = heroContainer;
			x_dir = 1f;
		}
		
		panel.SetActive(true);
		for( int j=0; j < list.Count; j++ )
		{
			Character info = list[j];
			
			GameApplication.Instance.LogObject(info);
			
			GameObject card = NGUITools.AddChild(panel, cardModel);
			// In scene 1600, monster cards are enlarged 1.7 times. The check relies on the
			// container being named "MonsterContainer".
			if(MainMenu.instance != null && MainMenu.instance.SelectedSceneId == 1600) {
				if(panel.name == "MonsterContainer") {
					card.transform.localScale = new Vector3(1.7f, 1.7f, 1f);
				}
			}
			Vector3 pos = new Vector3(-Constants.SCREEN_WIDTH_RATIO*POS_X[info.PosIndex],  Constants.SCREEN_HEIGHT_RATIO*POS_Y[info.PosIndex], 0);
			float pos_z = -3;
			int posIdx = info.PosIndex;
			if(info.PosIndex > 2)
			{
				posIdx = info.PosIndex - 3;
			}
			pos_z += -posIdx*2;
			card.transform.localPosition = new Vector3(pos.x*x_dir, pos.y, pos_z);
			
			CardControl script = card.GetComponent<CardControl>();
			script.InitCard(info, isHero);
			// originPosition is recorded after placement, so it holds the final slot position.
			script.originPosition = card.transform.localPosition;
		}
	}

	public void ResetMonster()
	{
		Debug.Log("************************** ResetMonster");
		gameManager.AttackTarget = 0;
		gameManager.MonsterTurn = 0;
		Continue();
		// set first monster as a target and call game continues
	}
	
	/// <summary>
	/// Puts the three background layers back at fixed horizontal anchor offsets, keeping their
	/// vertical offsets.
	/// </summary>
	public void ResetHero() {
		UIAnchor script;
		Vector2 offset;
		script = background.GetComponent<UIAnchor>();
		offset = script.relativeOffset;
		script.relativeOffset = new Vector2(0.08f, offset.y);
		
		script = backgroundMiddle.GetComponent<UIAnchor>();
		offset = script.relativeOffset;
		script.relativeOffset = new Vector2(0.3f, offset.y);
		
		script = backgroundTop.GetComponent<UIAnchor>();
		offset = script.relativeOffset;
		script.relativeOffset = new Vector2(0.565f, offset.y);
	}
	
	
	public bool CheckUnionParty()
	{
		List<CardUnionRecord> union = CardUnionTable.Instance.MatchUnion(gameManager.CardsOnBattle);
		return union!=null && union.Count>0;
	}

	/// <summary>
	/// Coroutine that plays the party-union intro and then applies bonuses. Callers can poll
	/// IsUnionAnimationOver. Each wait is halved unless battleSpeed is exactly 1.5, so the total
	/// time is 3.5 s or 1.75 s.
	/// </summary>
	public IEnumerator PlayUnionEffect() {
		float rate = 0.5f;
		if(System.Math.Abs(gameManager.battleSpeed - 1.5f) < 0.001f) {
			rate = 1.0f;
		}
		yield return new WaitForSeconds(0.5f * rate);
		CardControl[] cards = gameObject.GetComponentsInChildren<CardControl>();
		List<CardUnionRecord> union = CardUnionTable.Instance.MatchUnion(gameManager.CardsOnBattle);
		if(union.Count > 0) {
			HasUnionParty = true;
		}

		if(union.Count > 0) {
			List<string> names = new List<string>();
			foreach(CardUnionRecord record in union) {
				names.Add(record.Name);
			}
			cardUnionAnimation.gameObject.SetActive(true);
			cardUnionAnimation.SetLabels(names);
		}
		
		yield return new WaitForSeconds(1f * rate);
		// Each hero in at least one matched union gets one blessing particle, positioned 30 units
		// above it. The break stops further unions from spawning duplicates.
		for (int i=0; i<cards.Length; ++i){
			if(cards[i].IsHero) {
				Character character = cards[i].character;
				foreach(CardUnionRecord record in union) {
					if(record.ContainParty(character.CharacterId)) {
						GameObject obj = (GameObject)Resources.Load("Prefabs/teambless");
						GameObject inst = (GameObject)Instantiate(obj);
						ParticleSystem particle = inst.GetComponent<ParticleSystem>();
						particle.transform.parent = battleLogic.transform;
						particle.transform.position = cards[i].transform.TransformPoint(new Vector3(0, 30, 0));
						particle.transform.localScale = Vector3.one;
						particle.Play(true);
						break;
					}
				}
			}
		}
		
		yield return new WaitForSeconds(1f * rate);
		cardUnionAnimation.gameObject.SetActive(false);
		
		for (int i=0; i<cards.Length; ++i){
			if(cards[i].IsHero) {
				Character character = cards[i].character;
				// The bonuses are summed over every union whose Partners contain this hero, and
				// guild bonuses are added after conversion from percent. For example,
				// AttackIncrease 5 adds 0.05.
				List<CardUnionRecord> union2 = union.FindAll(p=>p.Partners.Contains(character.CharacterId));
				float atkIncrease = 0;
				float hpIncrease = 0;
				foreach(CardUnionRecord record in union2) {
					atkIncrease += record.AtkPercent;
					hpIncrease += record.HpPercent;
				}
				
				GuildModel guild = GuildSystem.Instance.GetMyGuild();
				if(guild != null)
				{
					float guildAttackUp = (float)(guild.AttackIncrease*1.0) / 100;
					float guildDefenseUp = (float)(guild.DefenseIncrease*1.0) / 100;
					if(guildAttackUp > 0)
					{
						atkIncrease += guildAttackUp;
					}
					
					if(guildDefenseUp > 0)
					{
						hpIncrease += guildDefenseUp;
					}
				}
				
				cards[i].EnableUnionEffect(atkIncrease, hpIncrease);
			}
		}
		
		yield return new WaitForSeconds(1f * rate);
		IsUnionAnimationOver = true;
	}

	/// <summary>
	/// Plays the victory pose on every active hero and hides their card UI.
	/// </summary>
	public void HeroWin()
	{
		CardControl[] cards = heroContainer.GetComponentsInChildren<CardControl>();
		foreach(CardControl card in cards)
		{
			card.Victory(0.0f);
			card.SetUIElementVisible(false);
		}
	}
	
	/// <summary>
	/// End-of-hit callback for monsters. If the monster died, it decides between a card drop and a
	/// later coin roll and removes the monster from the game manager. It then either waits for
	/// further pending hits or launches the monster counterattack. When no monsters remain, it
	/// hands the turn to the next hero and starts the drop flow.
	/// </summary>
	private void AttackMonsterEnd(CardControl target) {
		Debug.Log("AttackMonsterEnd");
		if(target.character.CurrentHP <= 0)
		{
			Debug.Log("AttackMonsterEnd CurrentHP <= 0");
			deadMonster = target.character.Clone();
			// A card drops on a successful DropItem roll, or for the tutorial kills of id 95
			// (while cardCount > 0) and id 216. At step tearmSet_21, a drop from any monster other
			// than 216 becomes a coin roll instead.
			if (gameManager.DropItem(deadMonster.DropRate, gameManager.CurrentQuest.DoubleDropRate) ||
				(gameManager.CurrentPlayer.TutorialStep <= TutorialStep.MagicBoxReward && cardCount>0 && deadMonster.CharacterId == 95)||
				(gameManager.CurrentPlayer.TutorialStep <= TutorialStep.doTolerateClickThough && deadMonster.CharacterId == 216)
			  ) {
				if(gameManager.CurrentPlayer.TutorialStep == TutorialStep.tearmSet_21 && deadMonster.CharacterId != 216) {
					Debug.LogError("AttackMonsterEnd A TutorialStep.tearmSet_21");
					generateCoin = true;
				} else {
					generateCoin = false;
					StartCoroutine(GenerateItem(target.transform.localPosition, false));
					cardCount--;
				}
			}
			else 
			{
				generateCoin = true;
			}
			
			gameManager.MonsterDead(target.character);
			
			BeCrazyCounterAttack = 0;
		}

		if (gameManager.Monsters.Count > 0) {
			Debug.Log("AttackMonsterEnd 1 ---- targetList Count : " + targetList.Count);
			// Setting this false makes the StartAttack calls below choose a monster as attacker
			// and heroes as defenders.
			playerTurn = false;
				
			bool isFinish = true;

				// Each crazy hit adds 1 to _crazyAttckEnd on its target, and each finished hit
				// takes 1 away. The combo counts as finished only when no monster has a positive
				// count left; negative counts are clamped back to 0.
				target._crazyAttckEnd -= 1;
				CardControl[] monsterCards = monsterContainer.GetComponentsInChildren<CardControl>();
				for (int i = 0; i < monsterCards.Length ;i++)
				{
					if(monsterCards[i]._crazyAttckEnd > 0)
					{
						isFinish = false;
					}
					else
					{
						monsterCards[i]._crazyAttckEnd = 0;
					}
				}

			// Several targets are still pending, so this call only consumes one entry. The next
			// defender's callback continues the chain.
			if (targetList.Count > 1 ) {
				targetList.RemoveAt(0);
				Debug.Log("targetList Count in AttackMonsterEnd 2 : " + targetList.Count+", target name :" + target.name);

			} else if( !isFinish ) {
				Debug.Log("AttackMonsterEnd --- _crazyAttck not over");

			}else if (playerTurn) {
			
				StartAttack ( SkillCategory.HeavyAttack, SelectResult.Right);
				
			} else if(target.character.CurrentHP <= 0) {
				// A dead target is hidden and the monster turn is advanced before the
				// counterattack, so the dead card is not picked as the attacker.
				target.gameObject.SetActive(false);
	
				gameManager.UpdateMonsterTurn();
				StartAttack ( SkillCategory.HeavyAttack, SelectResult.Right);
				
			}else if(BeCrazyCounterAttack <=1){
				
				StartAttack ( SkillCategory.HeavyAttack, SelectResult.Right);
				
			}
			Debug.Log("AttackMonsterEnd 2 ---- targetList Count : " + targetList.Count);
		} else {
			Debug.Log("AttackMonsterEnd 2 ---- On all Monster Dead");
			playerTurn = true;
			gameManager.UpdateHeroTurn();
			
			UpdateAttackShadow(true);
			// Runs the coin roll only when the last kill dropped no card. Otherwise the
			// GenerateItem started above leads to the win check.
			OnMonsterDead();
		}
		
		if(target.character.CurrentHP <= 0)
		{
			// Destroyed immediately, and only after every use of target above.
			DestroyImmediate( target.gameObject );
		}
		Debug.Log("AttackMonsterEnd 2 ---- END" );
	}
	
	/// <summary>
	/// End-of-hit callback for heroes. A dead hero is destroyed and removed. If heroes remain, the
	/// chain continues or the next hero's turn begins through Continue. Otherwise the defeat
	/// animation and GameOver run. In every case the monster turn advances and control returns to
	/// the player.
	/// </summary>
	private void AttackHeroEnd(CardControl target) {
		if(target.character.CurrentHP <= 0)
		{
			Destroy( target.gameObject );
			gameManager.HeroDead(target.character);
			Debug.Log("HeroDead");
		}
		
		
		if(gameManager.Heroes.Count > 0)
		{
			if (targetList.Count > 1)
			{
				targetList.RemoveAt(0);
			}
			else 
			{
				gameManager.UpdateHeroTurn();
				Continue();
			}
		} 
		else 
		{
			mAnimation.Play("HeroDead");
			GameOver();
		}
		
		gameManager.UpdateMonsterTurn();
		playerTurn = true;
		BeCrazyCounterAttack = 0;
	}

	/// <summary>
	/// Plays a clip through the object's single AudioSource at the stored volume. A SoundFlag of 0
	/// means sound is on; any other value stops playback instead.
	/// </summary>
	public void PlaySound(int index)
	{
		AudioSource audio = GetComponent<AudioSource>();
		AudioClip clip = soundEffects[index];
		audio.clip = clip;
		audio.volume = gameManager.SoundVolum;
		if (gameManager.SoundFlag == 0) {
			audio.Play();
		} else {
			audio.Stop();
		}
	}
	
	IEnumerator PlaySound(int index, float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
		PlaySound(index);
	}
	
	/// <summary>
	/// Returns an index into cards, not a PosIndex. Attackers in slots 0/3 hit the first card with
	/// PosIndex above 2, or index 0 if there is none. Slots 1/4 do the same but step to the next
	/// card when that card sits in slot 0 or 3 and another card follows. Slots 2/5 hit the last
	/// card, and any other slot gets −1. For example, with PosIndex [0, 3, 4] and attacker 1, the
	/// result is index 2.
	/// </summary>
	private int GetTarget(CardControl[] cards, int attackerPos)
	{
		Utils.ASSERT(cards != null, "cards is null");
		
		int target = -1;
		
		int firstRowIndex = -1;
		int secondRowIndex = -1;

		bool isExistFirstRow = false;
		for(int i=0; i< cards.Length; i++)
		{
			if(cards[i].character.PosIndex > 2)
			{
				isExistFirstRow = true;
				firstRowIndex = i;
				break;
			}
		}
		
		if(attackerPos == 0 || attackerPos == 3)
		{
			if(isExistFirstRow == false)
			{
				secondRowIndex = 0;
			}
			else
			{
				secondRowIndex = firstRowIndex;
			}
			target = secondRowIndex;
		}
		else if(attackerPos == 1 || attackerPos == 4)
		{
			if(isExistFirstRow == false)
			{
				secondRowIndex = 0;
			}
			else
			{
				secondRowIndex = firstRowIndex;
			}
			target = secondRowIndex;
			int lastTargetIdx = cards.Length - target;
			if(lastTargetIdx > 1 )
			{
				if(cards[target].character.PosIndex == 3 ||
					cards[target].character.PosIndex == 0)
				{
					target++;
				}
			}
		}
		else if(attackerPos == 2 || attackerPos == 5)
		{
			secondRowIndex = cards.Length - 1;
			target = secondRowIndex;
		}
		return target;	
	}

	/// <summary>
	/// First half of quick mode. It moves every other card off screen, hides the headers, centres
	/// the current hero at (0, 250), and records its old position. After 1 s / battleSpeed it calls
	/// QuickAnswer. quickAttacker must be set here before startFullAttack runs.
	/// </summary>
	IEnumerator QuickAnswerModeBegin()
	{
		Debug.Log("QuickAnswerModeBegin() >> " + heroContainer.transform.childCount);
		CardControl[] heros = heroContainer.GetComponentsInChildren<CardControl>();
		quickAttacker = heros[gameManager.HeroTurn];
		for (int i = 0;i < heros.Length;i++)
		{
			if(gameManager.HeroTurn != i){
				heros[i].MoveAwayOffScreen();
			}
		}
		
		CardControl[] monsters = monsterContainer.GetComponentsInChildren<CardControl>();
		for (int i = 0;i < monsters.Length;i++)
		{
			monsters[i].MoveAwayOffScreen();
		}
		
		BattleHeaderUI[] battleheaders = battleLogic.gameObject.GetComponentsInChildren<BattleHeaderUI>(true);
		for(int i =0; i< battleheaders.Length; i++){
			battleheaders[i].SetVisible(false);
		}
		
		Vector3 endPos = new Vector3(0,250,-30);
		quickStartPos = quickAttacker.transform.localPosition;
		quickAttacker.transform.localPosition = endPos;
		fullScreen.SetActive(true);
		Debug.Log("Wait for " + (1.0f / gameManager.battleSpeed) + "second.");
		yield return new WaitForSeconds(1.0F / gameManager.battleSpeed);
		QuickAnswer();
	}
	
	/// <summary>
	/// Second half of quick mode. It runs the special-skill Excellent attack, which starts
	/// FullAttackWait, and slides the attacker to x −600 over 1.2 s / battleSpeed.
	/// </summary>
	public void startFullAttack()
	{
		Debug.Log("startFullAttack() >>");
		StartAttack(SkillCategory.SpecialSkill, SelectResult.Excellent);
		iTween.MoveTo(quickAttacker.transform.gameObject, iTween.Hash("x", -600, "time", 1.2f / gameManager.battleSpeed, "islocal", true, "easetype", iTween.EaseType.linear));
	}
    
	/// <summary>
	/// Starts comboCount + 1 light attacks from heroes chosen at random, so the same hero can
	/// repeat. Crazy mode ends after a fixed 4 s / battleSpeed, regardless of how many hits are
	/// still pending.
	/// </summary>
	public void CrazyAttackbegin(int comboCount) {
		Debug.Log("BattleControl.CrazyAttackbegin()");
		BeCrazyCounterAttack = 1;
		CardControl attacker = null;
		CardControl[] heroes = null;
		heroes = heroContainer.GetComponentsInChildren<CardControl>();
		for(int j = 0; j<comboCount +1 ;j++){
			newID = UnityEngine.Random.Range(0, heroes.Length);
			attacker = heroes[newID];
			
			StartCoroutine(CrazyPlayerAttack(attacker));
			
		}
		StartCoroutine(CrazyPlayerAttackEnd(comboCount));
		_crazyTargetList.Add(targetList);
		
		
	}
	
	/// <summary>
	/// After a random 0.3–0.8 s delay, it hits a random monster that is active at that moment, so
	/// monsters already destroyed are not chosen. Raising _crazyAttckEnd makes AttackMonsterEnd
	/// hold the counterattack until the hit is counted down.
	/// </summary>
	IEnumerator CrazyPlayerAttack(CardControl player) {
		Debug.Log("BattleConrol.CrazyPlayerAttack()");

		yield return new WaitForSeconds(UnityEngine.Random.Range(0.3f, 0.8f) / gameManager.battleSpeed);
		
		CardControl[] defenders = null;
		defenders = monsterContainer.GetComponentsInChildren<CardControl>();
		
		int baseDamage = 0;
			baseDamage = player.character.Attack;
		
		if (defenders.Length == 0) {
			yield break;
		}
		
			player.Attack(false, 1.0f / gameManager.battleSpeed);
		
		
		
		int rdmID = 0;
				
			
		rdmID = UnityEngine.Random.Range(0, defenders.Length);
		
		Debug.Log("CrazyPlayerAttack() >> " + rdmID);
		defenders[rdmID].UnderAttack(1.5f / gameManager.battleSpeed, 
			baseDamage, 
			player.character.Type, 
			player.character.AttackType,
			player.transform.localPosition,
			SkillCategory.LightAttack,
			_bullet);
		defenders[rdmID].OnUnderAttackEnd = new Utils.GeneralDelegateParam(AttackMonsterEnd);
		defenders[rdmID]._crazyAttckEnd+=1;
	   
	}
	
	/// <summary>
	/// Ends crazy mode after 4 s / battleSpeed and moves all cards forward again by 80 in z.
	/// </summary>
	IEnumerator CrazyPlayerAttackEnd(int comboCunt) {
		
		Debug.Log("all the attackEnd start.");
		float waitTime = 4;
		yield return new WaitForSeconds(waitTime / gameManager.battleSpeed);
		_crazyModEnd();
		setZofAllCharacter(false);
		
	}
	
	/// <summary>
	/// Shifts every hero, and every monster unless none remain, 80 units in z: back when isBack is
	/// true and forward when it is false. Calls are expected to come in pairs that cancel out.
	/// </summary>
	public void setZofAllCharacter(bool isBack){
		int i,  heroesLength;
		Transform item;
		for (i = 0, heroesLength = heroContainer.transform.childCount;i < heroesLength ;i++) {
			item = heroContainer.transform.GetChild(i);
			if(isBack){
				item.localPosition = new Vector3(item.localPosition.x , item.localPosition.y,item.localPosition.z-80);
			}else{
				item.localPosition = new Vector3(item.transform.localPosition.x , item.localPosition.y, item.localPosition.z + 80);
			}
			
		}
		
		int j, monsterLength;
		Transform monster;
		if(AllMonsterDeadThisTurn())
		{
			Debug.Log("crazy attack is over, monster all dead, don't set monster postion !!!");
		}
		else
		{
			for (j = 0, monsterLength = monsterContainer.transform.childCount; j < monsterLength; j++) {
				monster= monsterContainer.transform.GetChild(j);
				if(isBack){
					monster.localPosition = new Vector3(monster.localPosition.x, monster.localPosition.y, monster.localPosition.z-80);
				}else{
					monster.localPosition = new Vector3(monster.transform.localPosition.x, monster.localPosition.y, monster.localPosition.z+80);
				}
				
			}
			Debug.Log("crazy attack is over, set monster postion !!!");
		}
	}
	
	/// <summary>
	/// Queues a heal of 10% of each active hero's HP, truncated; for example, HP 455 heals 45. Each
	/// heal starts after 1 s / battleSpeed.
	/// </summary>
	public void recoverHpOnBattleEnd(){
		CardControl[] heroes = heroContainer.GetComponentsInChildren<CardControl>();
		
		for(int i=0; i< heroes.Length; i++)
		{
			StartCoroutine(heroes[i].PlayHealParticle(1.0f / gameManager.battleSpeed, (int)(heroes[i].character.HP*0.1f) ));
		}
	}
	
	/// <summary>
	/// Calls PlaySound on every clip in turn. Each call replaces the one AudioSource's clip, so
	/// only the last clip keeps playing.
	/// </summary>
	public void SetBattleSound()
	{
		for (int i = 0; i < soundEffects.Length; i++) {
			PlaySound(i);
		}
	}
}
