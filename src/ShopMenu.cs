/*
 * Drives the card-drawing shop screen. It checks the player's box space and currency, then starts
 * a draw request through gameManager and plays the reveal once the result arrives. OnDrawCard
 * picks the draw type from the clicked button's name, and it records the expected diamond balance
 * in leftDiamond. The DrawCard_* or OnDraw*TenCard methods start gameManager.DrawCard with
 * AfterDrawCard as the callback. AfterDrawCard applies the balance and routes to waitParticle for
 * a single card or to ShowTenHero for ten. The coroutines share isDisplayHeroOver and the
 * continueButton/reactionButton colliders, which block input until a reveal ends. selectSceen
 * switches between the draw, result, top-up and purchase panels held in heroControl.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class ShopMenu : BaseGUI
{
	/// <summary>
	/// Set in Start, so it stays null until this component has started once.
	/// </summary>
	public static ShopMenu _instance;
	
	public MainMenu parent;
	
	/// <summary>
	/// Ten-draw chests: chest1 goes with friend-point draws, chest2 with diamond draws and chest3
	/// with big diamond draws, each paired with the animator of the same number.
	/// </summary>
	public GameObject[] drawButton;
	
	public GameObject drawTenButton;
	
	public UILabel priceLabel;
	
	public UIScrollBar scroll;
	
	public Animator chestAnimator;
	
	public Animator chest1Animator;
	
	public Animator chest2Animator;
	
	public Animator chest3Animator;
	
	public GameObject chest1;
	public GameObject chest2;
	public GameObject chest3;
	
	public GameObject chestSpawn;
	
	public GameObject itemLayout;
	
	public GameObject modelShowStage;
	
	public ParticleSystem particleShine;
	
	public ParticleSystem particleStar;
	
	public ParticleSystem particlePrePlay;
	
	public TweenScale getHeroTweenScale;
	
	public GameObject modelSlot;
	
	public UILabel heroNameLabel;
    
    /// <summary>
    /// Set false when a ten-card reveal starts and true when it finishes. Update reads it to
    /// restore input.
    /// </summary>
    private bool isDisplayHeroOver = false;
	
	/// <summary>
	/// Diamond balance expected after the pending draw. Only a successful AfterDrawCard writes it
	/// to the player.
	/// </summary>
	private int leftDiamond = 0;
    private int leftCoin = 0;
    private int leftStamina = 0;
	
	public GameObject[] characterModels;
	
	public ParticleSystem pariticleGetCard;
	
	public UISprite cardMaskSprite;
	public UISprite cardChillTopSprite;
	public UISprite cardChillBottomSprite;
	
	public CardModelTemplate getCardTemplate;
	
	public GameObject cardModelGrid;
	
	public GameObject[] heroControl;
	
	public GameObject btnSell;
	
	UISprite tempHeroSprite;
	
	GameObject tempgame=null;
	
	public UILabel friendPointLabel;
	
	public UILabel cardCountLabel;
	
	private int diamond;
	
	public UILabel fReward;
	
	public GameObject[] buttonDrawHero;
    
    public GameObject _picReward;
	
	public ShopInventoryUI inventoryUI;
	
	// Avoid clicking on any buttons
	public BoxCollider continueButton;
	
	public BoxCollider reactionButton;
	
	public bool IsDisplayHeroOver {
		get {
			return isDisplayHeroOver;
		}
	}
	
	public bool isRunOver;
	
	public bool IsOpened;
	
	public bool isDrawTen;
	
	public UISprite back;
	
	void Start ()
	{
		_instance = this;
		// The label shows the single diamond draw price, which matches the 60 checked in
		// OnDrawCard.
		priceLabel.text = string.Format("{0}", 60);
		
		StartCoroutine(webTime.GetTime());
	}
	
	void Update ()
	{
		CheckTimeout();
		
		// Once a reveal has finished but the continue collider is still off, the buttons come back
		// after ShowButton's one-second delay.
		if (!continueButton.enabled && isDisplayHeroOver) {
			StartCoroutine(ShowButton());
		}
	}
	
	/// <summary>
	/// Re-enables both colliders and hides the back sprite after a one-second pause, so a tap meant
	/// for the reveal does not land on a button.
	/// </summary>
	IEnumerator ShowButton()
	{
		yield return new WaitForSeconds(1.0f);
		
		reactionButton.GetComponent<BoxCollider>().enabled = true;
		
		continueButton.enabled = true;
		
		back.enabled = false;
	}
	
	void OnDisable() {
		pariticleGetCard.Stop(true);
	}
	/// <summary>
	/// Refreshes the box count and friend points each time the screen is shown, because draws
	/// elsewhere may have changed them.
	/// </summary>
	void OnEnable() {
		cardCountLabel.text = string.Format("{0}/{1}", 
		                                    gameManager.CurrentPlayer.MyCharacter.Count,
		                                    gameManager.CurrentPlayer.MaxCharacterCount);
		
		friendPointLabel.text = string.Format("{0}", gameManager.CurrentPlayer.FriendPoint);
	}
	
	public void SetVisible(bool visible_)
	{
		this.gameObject.SetActive(visible_);
	}
	
	/// <summary>
	/// The button's GameObject name selects the draw. Each name is compared in its own if, but one
	/// object has only one name, so at most one branch runs.
	/// </summary>
	void OnDrawCard(GameObject go){
		tempgame = go;
		Player player=gameManager.CurrentPlayer;
		
		// The single-card template is reset and hidden before any request, so a previous result is
		// not shown while loading.
		getCardTemplate.Reset();
		
		getCardTemplate.SetVisible(false);
		
		// A single draw needs one free slot. For example, at 45 of 50 boxes a single draw goes
		// ahead, but a ten draw is refused because 45 + 10 = 55 exceeds 50.
		if(player.MyCharacter.Count < player.MaxCharacterCount)
		{
			if(tempgame.name=="btnDrawCard0")
			{
				isDrawTen = false;
				
				// Friend points are deducted locally before the request is sent. Diamonds are left
				// as they are, because this draw costs none.
				if(player.FriendPoint >= 50){
					leftDiamond = player.Diamond;
					player.FriendPoint -= 50;
					
					friendPointLabel.text = string.Format("{0}", player.FriendPoint);
					
					DrawCard_0();
				}else{
					string title = LocalizationX.instance.Get("noFpT");
					string content = LocalizationX.instance.Get("noFp");
					
					parent.messageBox.Show(title,content,ButtonGroup.CancelOK);
				}
			}
			
			if(tempgame.name=="btnDrawCard1")
			{
				isDrawTen = false;
				//	新手引导
				if(gameManager.CurrentPlayer.TutorialStep == TutorialStep.tearmSet_3){
					parent.OnNextTutorial();
				}
				// With 100 diamonds this passes and leftDiamond becomes 40. The player's Diamond
				// value itself changes only in AfterDrawCard.
				if(player.Diamond >= 60){
					leftDiamond = player.Diamond - 60;
					
					DrawCard_1();
				}else{
					string title = LocalizationX.instance.Get("noDiamondT");
					string content = LocalizationX.instance.Get("noDiamond");
					
					parent.messageBox.Show(title, content, ButtonGroup.CancelOK);
				}
			}
			
			if(tempgame.name=="btnDrawCard2")
			{
				isDrawTen = false;
				
				if(player.Diamond >= 300){
					leftDiamond = player.Diamond - 300;
					
					DrawCard_2();
				}else{
					string title = LocalizationX.instance.Get("noDiamondT");
					string content = LocalizationX.instance.Get("noDiamond");
					
					parent.messageBox.Show(title,content,ButtonGroup.CancelOK);
				}
			}
			
			if(tempgame.name=="btnDraw10Card0")
			{
				// A ten draw needs ten free slots. When they are lacking, the dialog's buy choice
				// leads to the top-up tab through NoPositionCallback.
				if(player.MyCharacter.Count + 10 <= player.MaxCharacterCount)
				{
                    if(player.FriendPoint >= 500) {
                        leftDiamond = player.Diamond;
					
                        player.FriendPoint -= 500;
						
						friendPointLabel.text = string.Format("{0}", player.FriendPoint);
						
						OnDrawFriendPointTenCard();
                    } else {
                        string title = LocalizationX.instance.Get("noFpT");
					    string content = LocalizationX.instance.Get("noFp");
					
				    	parent.messageBox.Show(title,content,ButtonGroup.CancelOK);
                    }
				}
				else
				{
					isDrawTen = true;
					
					string title = LocalizationX.instance.Get("boxLess");
					string content = LocalizationX.instance.Get("boxLessT");
					
					parent.messageBox.Show(title,content,ButtonGroup.BuyCancel);
					parent.messageBox.MessageCallback = NoPositionCallback;
				}
			}
			
			if(tempgame.name=="btnDraw10Card1")
			{
				isDrawTen = true;
				
				if(player.MyCharacter.Count + 10 <= player.MaxCharacterCount){
					if(player.Diamond >= 560) {
						
						leftDiamond = player.Diamond - 560;
						
						OnDrawDiamondTenCard();
					} else {
						string title = LocalizationX.instance.Get("noDiamondT");
						string content = LocalizationX.instance.Get("noDiamond");
						
						parent.messageBox.Show(title,content,ButtonGroup.CancelOK);
					}
				}
				else
				{
					isDrawTen = true;
					
					string title = LocalizationX.instance.Get("boxLess");
					string content = LocalizationX.instance.Get("boxLessT");
					
					parent.messageBox.Show(title, content, ButtonGroup.BuyCancel);
					parent.messageBox.MessageCallback = NoPositionCallback;
				}
			}
			
			if(tempgame.name=="btnDraw10Card2")
			{
				if(player.MyCharacter.Count + 10 <= player.MaxCharacterCount)
				{
					if(player.Diamond >= 2880) {
						
						leftDiamond = player.Diamond - 2880;
						
						OnDrawBigDiamondTenCard();
					} else {
						string title = LocalizationX.instance.Get("noDiamondT");
						string content = LocalizationX.instance.Get("noDiamond");
						
						parent.messageBox.Show(title,content,ButtonGroup.CancelOK);
					}
				}
				else
				{
					isDrawTen = true;
					
					string title = LocalizationX.instance.Get("boxLess");
					string content = LocalizationX.instance.Get("boxLessT");
					
					parent.messageBox.Show(title,content,ButtonGroup.BuyCancel);
					parent.messageBox.MessageCallback = NoPositionCallback;
				}
			}
			
			// When isDrawTen is false, the count label is refreshed immediately.
			if(!isDrawTen){
				cardCountLabel.text = string.Format("{0}/{1}", 
			                                    gameManager.CurrentPlayer.MyCharacter.Count,
			                                    gameManager.CurrentPlayer.MaxCharacterCount);
			}
		}else{
			string title = LocalizationX.instance.Get("boxLess");
			string content = LocalizationX.instance.Get("boxLessT");
			
			parent.messageBox.Show(title, content, ButtonGroup.BuyCancel);
			parent.messageBox.MessageCallback = NoPositionCallback;
		}
	}
	
	/// <summary>
	/// The dialog reports the chosen button as a string, and only "buy" opens the top-up tab.
	/// </summary>
	public void NoPositionCallback(string choice){
		if(choice == "buy"){
				OnIapTab();
		}
	}
	
	/// <summary>
	/// Each single draw shows the loading popup and registers itself as retryFunc, so the popup can
	/// resend the same request. The ten-draw variants below do neither.
	/// </summary>
	private void DrawCard_0()
	{
		parent.loadingPopup.ShowLoading();
		parent.loadingPopup.retryFunc = DrawCard_0;
		
		DestroyChestSpawnChildren();
		
		StartCoroutine(gameManager.DrawCard(gameManager.CurrentPlayer.PlayerId, DrawType.Prestige, 1, AfterDrawCard));
	}
	
	private void DrawCard_1()
	{
		parent.loadingPopup.ShowLoading();
		parent.loadingPopup.retryFunc = DrawCard_1;
		
		DestroyChestSpawnChildren();
		
		StartCoroutine(gameManager.DrawCard(gameManager.CurrentPlayer.PlayerId, DrawType.Recruiting, 1, AfterDrawCard));
	}
	
	private void DrawCard_2()
	{
		parent.loadingPopup.ShowLoading();
		parent.loadingPopup.retryFunc = DrawCard_2;
		
		DestroyChestSpawnChildren();
		
		StartCoroutine(gameManager.DrawCard(gameManager.CurrentPlayer.PlayerId, DrawType.Gold, 1, AfterDrawCard));
	}
	
	private void OnDrawBigDiamondTenCard()
	{
		DestroyChestSpawnChildren();
		
		StartCoroutine(gameManager.DrawCard(gameManager.CurrentPlayer.PlayerId, DrawType.BigDiamondDraw10, 1, AfterDrawCard));
	}
	
	private void OnDrawDiamondTenCard()
	{
		DestroyChestSpawnChildren();
		
		StartCoroutine(gameManager.DrawCard(gameManager.CurrentPlayer.PlayerId, DrawType.DiamondDraw10, 1, AfterDrawCard));
	}
	
	private void OnDrawFriendPointTenCard()
	{
		DestroyChestSpawnChildren();
		
		StartCoroutine(gameManager.DrawCard(gameManager.CurrentPlayer.PlayerId, DrawType.FriendDraw10, 1, AfterDrawCard));
	}
	//单抽特效名字
	private void OnName(){
		if(tempgame.name=="btnDrawCard0")
		{
			cardMaskSprite.spriteName = "prestige";
		}
		if(tempgame.name=="btnDrawCard1")
		{
			cardMaskSprite.spriteName = "rucruiting";
		}
		if(tempgame.name=="btnDrawCard2")
		{
			cardMaskSprite.spriteName = "gold";
		}
	}
	
	/// <summary>
	/// This runs as the DrawCard callback. It acts only when gameManager has no pending processes
	/// and has recorded no errors; otherwise it returns with the tabs already hidden.
	/// </summary>
	public void AfterDrawCard()
	{
        TabController.Instance.SetTabVisible(0, false);
		TabController.Instance.SetTabVisible(1, false);
		TabController.Instance.SetTabVisible(2, false);
		
		TabController.Instance.SetVisible(false);
		
		if(gameManager.Process.Count == 0)
		{
			parent.loadingPopup.Hide();
			
			if(gameManager.errorCount == 0)
			{
				selectSceen(1);
				
				// The balance computed in OnDrawCard is applied only on success, so a failed
				// request leaves the displayed diamonds unchanged.
				gameManager.CurrentPlayer.Diamond = leftDiamond;
				
				parent.header.DisplayPlayer();
				
				string msgSuccessGet = LocalizationX.instance.Get("msgGet");
				string infoSuccessGet = string.Format(msgSuccessGet, gameManager.TempCharacter.Name, 1);
				
				Dictionary<string, string> properties = new Dictionary<string, string>();
				properties.Add("CardId",gameManager.TempCharacter.CharacterId.ToString());
                properties.Add("CardName",gameManager.TempCharacter.Name);
                properties.Add("Rank",gameManager.TempCharacter.GetRankString());
                UserDataLogger.LogEvent("E_DRAW_CARD",properties);
				
                // CommonDrawType picks the ten-draw chest, and any other type falls through to the
                // single-card reveal.
                if(gameManager.CommonDrawType==DrawType.FriendDraw10)
				{
					chest2.SetActive(false);
					chest3.SetActive(false);
					chest1.SetActive(true);
					StartCoroutine(ShowTenHero());
				}
				else if(gameManager.CommonDrawType==DrawType.DiamondDraw10)
				{
					chest1.SetActive(false);
					chest3.SetActive(false);
					chest2.SetActive(true);
					StartCoroutine(ShowTenHero());
				}
				else if(gameManager.CommonDrawType==DrawType.BigDiamondDraw10)
				{
					chest2.SetActive(false);
					chest1.SetActive(false);
					chest3.SetActive(true);
					StartCoroutine(ShowTenHero());
				}
				else
				{
					StartCoroutine(waitParticle());
				}
			}
		}
	}
    
	/// <summary>
	/// Runs in two phases. First up to ten cards fly from the chest to the ItemAnchor0 to
	/// ItemAnchor9 children of itemLayout. Then each newly found hero among them is shown one at a
	/// time with its 3D model, before the buttons are re-enabled.
	/// </summary>
	private IEnumerator ShowTenHero()
	{
        IsOpened = true;
        
		// Both colliders stay off until the end of the coroutine, so the player cannot leave
		// mid-animation.
		isDisplayHeroOver = false;
        
		//	禁用按钮
		reactionButton.enabled = false;
		continueButton.enabled = false;
        _picReward.SetActive(false);
		
		particlePrePlay.Play();
		
		yield return new WaitForSeconds(2.0f);
		
		particleStar.Play(true);

		const float cardMoveToDuration = 0.6f;

		const float spawnDuration = 0.1f;
		
		GameObject cardItemTemplate = (GameObject)Resources.Load("UIPrefabs/CardItemTemplate");

		DestroyChestSpawnChildren();
		
		if(gameManager.CommonDrawType==DrawType.FriendDraw10)
		{
			chest1Animator.SetBool("OpenChest",true);
		}
		else if(gameManager.CommonDrawType==DrawType.DiamondDraw10)
		{
			chest2Animator.SetBool("OpenChest",true);
		}
		else if(gameManager.CommonDrawType==DrawType.BigDiamondDraw10)
		{
			chest3Animator.SetBool("OpenChest",true);
		}

		yield return new WaitForSeconds(1);
		
		// DrawTenCharacter is indexed 0 to 9 directly, so it must hold at least ten entries. Null
		// entries are skipped, and no card is spawned for them.
		for (int i=0; i < 10; ++i) {
            Character character = gameManager.DrawTenCharacter[i];
			if(character == null) {
				continue;
			}
			
			GameObject cardItem = UISystem.Instance.LoadUIPrefab(i.ToString(), chestSpawn, cardItemTemplate);
			
			// Each card starts at the chest with zero scale. It then grows to full size in 0.3 s
			// while moving to its anchor in 0.6 s.
			cardItem.transform.localScale = Vector3.zero;

			cardItem.transform.localPosition = Vector3.zero;
			
			ShowToFront showfrontScript = cardItem.AddComponent<ShowToFront>();
			showfrontScript.renderQueue = 10;
			
			CardItemUI cardItemScript = cardItem.GetComponent<CardItemUI>();
			
			cardItemScript.SetCard(new TeamCharacter(character));
			
			iTween.ScaleTo(cardItem, new Vector3(1.0f,1.0f,1.0f), 0.3f);

			iTween.MoveTo(
 				cardItem,
				itemLayout.transform.Find("ItemAnchor"+i.ToString()).position,
				cardMoveToDuration
			);

			yield return new WaitForSeconds(spawnDuration);
		}

		if(gameManager.CommonDrawType==DrawType.FriendDraw10)
		{
			chest1Animator.SetBool("OpenChest",false);
		}
		else if(gameManager.CommonDrawType==DrawType.DiamondDraw10)
		{
			chest2Animator.SetBool("OpenChest",false);
		}
		else if(gameManager.CommonDrawType==DrawType.BigDiamondDraw10)
		{
			chest3Animator.SetBool("OpenChest",false);
		}

		// Waits 0.1 × 10 + 0.6 = 1.6 s after the last spawn, so every move started above has
		// finished before cards are pulled back.
		yield return new WaitForSeconds(spawnDuration*10 + cardMoveToDuration);
		
		//	去除重复的
		for(var i = gameManager.DrawTenCharacter.Count; i > 0; i --) {
			
			// The loop walks backward so that RemoveAt does not shift entries it has not yet
			// visited. Null entries are dropped here.
			if(gameManager.DrawTenCharacter[i - 1] == null) {
				gameManager.DrawTenCharacter.RemoveAt(i - 1);
				continue;
			}
			
			//	如果玩家没有任何一张卡的时候，显示一次
			if(gameManager.CurrentPlayer == null || gameManager.CurrentPlayer.MyCharacter.Count == 0) {
				// A player with no cards keeps every drawn hero in the list, and no found flags
				// are set.
				continue;
			}
			
			var ch = gameManager.DrawTenCharacter[i - 1];
			
			// Heroes already marked as found are removed from the list, and new ones are marked,
			// so only first-time heroes get the full reveal below.
			if(gameManager.CurrentPlayer.IsHeroHaveFound(ch.CharacterId)) {
				gameManager.DrawTenCharacter.Remove(ch);
			} else {
				gameManager.CurrentPlayer.SetHeroFoundFlag(ch.CharacterId);
			}
		}
		
		// If every drawn hero was already known, the reveal ends here. Update then restores the
		// buttons through ShowButton.
		if(gameManager.DrawTenCharacter.Count == 0) {
			//	结束啦
			isDisplayHeroOver = true;			
			yield break;
		}
		
		const float cardMoveBackDuration = 1.0f;
		
		Vector3 cardScaleBack = new Vector3(2f, 2f, 2f);
		
		// Records CharacterIds already revealed, so two copies of one hero in a single draw are
		// shown once.
		List<int> cardshaveshow = new List<int>();
		
		for (int i=chestSpawn.transform.childCount; i > 0; i--)
		{
			GameObject cardItem = chestSpawn.transform.GetChild(i - 1).gameObject;
			CardItemUI cardItemScript = cardItem.GetComponent<CardItemUI>();
			
			Character ch = cardItemScript.GetCard();
			List<int> listCid = new List<int>();
			for(int j = 0; j < gameManager.DrawTenCharacter.Count; j++){
				listCid.Add(gameManager.DrawTenCharacter[j].CharacterId);
			}
			if(!listCid.Contains(ch.CharacterId)){
				continue;
			}
			if(cardshaveshow.Contains(ch.CharacterId)){
				continue;
			}
			cardshaveshow.Add(ch.CharacterId);
			
			heroNameLabel.text = ch.Name;
			
			Vector3 a = cardItem.transform.position;
			
			// Vector3 is a value type, so this keeps the card's slot position after the tweens
			// have moved it.
			Vector3 originPos = new Vector3(a.x, cardItem.transform.position.y, cardItem.transform.position.z);
			
			iTween.MoveTo(cardItem, chestSpawn.transform.position, cardMoveBackDuration);
			
			iTween.ScaleTo(cardItem, cardScaleBack, cardMoveBackDuration);
			
			// Runs alongside the tweens, and the card fades out as it returns to the chest at
			// double scale.
			StartCoroutine(CardAlphaAnimYield(cardItem, cardMoveBackDuration));
			
			// The model appears 0.4 s into the one-second return, while the card is still
			// shrinking into the chest.
			yield return new WaitForSeconds(cardMoveBackDuration * 0.4f);
			
			modelShowStage.SetActive(true);
			
			particleShine.gameObject.SetActive(true);
			particleShine.Play(true);
			
			getHeroTweenScale.ResetToBeginning();
			
			getHeroTweenScale.method = UITweener.Method.BounceIn;
			getHeroTweenScale.PlayForward();

			const float modelShowDuration = 1.5f;
			
			GameObject cardModelTemplate = (GameObject)Resources.Load("Prefabs/CardModelTemplate");
			
			GameObject cardModel = UISystem.Instance.LoadUIPrefab("CardModel", modelSlot, cardModelTemplate);
			cardModel.SetActive(true);
			
			CardModelTemplate cardModelScript = cardModel.GetComponent<CardModelTemplate>();

			TeamCharacter tch = new TeamCharacter(ch);
			
			cardModelScript.SetCard(tch, true, false);
			cardModelScript.SetModelScale(240);
            cardModelScript.SetScale(1.9f);
 			cardModelScript.SetModelSordingOrder(3);
			
			yield return new WaitForSeconds(modelShowDuration);

			// Children are removed from the last index down, so destroying one does not shift the
			// indices still to visit.
			for(int c = modelSlot.transform.childCount; c > 0; c--)
			{
				UISystem.Instance.DestroyUIPrefab(modelSlot.transform.GetChild(c - 1).gameObject);
			}
			
			yield return new WaitForEndOfFrame();
			
			// The card goes back to its slot at normal scale and full opacity, undoing the return
			// animation, so the whole spread stays visible.
			cardItem.transform.position = originPos;
			cardItem.transform.localScale = Vector3.one;
			
			UIWidget[] widgets = cardItem.GetComponentsInChildren<UIWidget>();
			for (int j=0; j < widgets.Length; ++j) {
				widgets[j].alpha = 1.0f;	
			}
			
			modelShowStage.SetActive(false);
			
			yield return new WaitForSeconds(0.5f);
		}
		
		//	当解析完所有item的时候，开启continue按钮
		isRunOver = true;
        // Both flags are set before the one-second pause, and the colliders are enabled directly
        // afterwards.
        isDisplayHeroOver = true;
		
		yield return new WaitForSeconds(1.0f);
		
		continueButton.enabled = true;
		
		reactionButton.enabled = true;
		
		yield return null;
	}
	
	/// <summary>
	/// Unity's Destroy takes effect at the end of the frame, so childCount does not shrink during
	/// this loop and every child is visited.
	/// </summary>
	public void DestroyChestSpawnChildren()
	{
		for(int i = 0; i < chestSpawn.transform.childCount; i ++)
		{
			GameObject go = chestSpawn.transform.GetChild(i).gameObject;
			
			if(go != null)
				Destroy(go);
		}
	}
	
	private IEnumerator CardAlphaAnimYield(GameObject go, float animtime)
	{
		// The rate makes the alpha fall by 1 over animtime. For example, with 1.0 s it loses about
		// deltaTime each frame.
		float step = 1.0f / animtime;
		
		while (animtime > 0) {
			animtime -= Time.deltaTime;
			
			if(go != null)
			{
				UIWidget[] widgets = go.GetComponentsInChildren<UIWidget>();
				for (int i=0; i < widgets.Length; ++i) {
					widgets[i].alpha -= step * Time.deltaTime;
				}
				yield return null;			
			}
		}
		yield return null;
	}
	
	
	/// <summary>
	/// Hides the loading popup, then shows the congratulation message one second later.
	/// </summary>
	IEnumerator waitLoad()
	{
		// 收到数据响应，弹出窗口
		parent.loadingPopup.Hide();
		yield return new WaitForSeconds(1.0f);
		showWarn(true);
		
	}
	
	// 单抽特效卡牌
	IEnumerator waitParticle()
	{
			// All ten-draw chests are hidden, because this reveal uses the card mask and particles
			// instead.
			chest1.SetActive(false);
			chest2.SetActive(false);
			chest3.SetActive(false);
		
			pariticleGetCard.Play(true);
		
			OnName();
		
			getCardTemplate.SetVisible(false);
		
			getCardTemplate.EnableBoxCollider(false);
			continueButton.enabled = false;
		
			cardChillTopSprite.gameObject.SetActive(false);
			cardChillBottomSprite.gameObject.SetActive(false);
			cardMaskSprite.gameObject.SetActive(true);
		
			// The mask sprite plays for 3 s. Then the chill sprites and the drawn card's model
			// replace it.
			yield return new WaitForSeconds(3.0f);
		
			cardChillTopSprite.gameObject.SetActive(true);
			cardChillBottomSprite.gameObject.SetActive(true);
			cardMaskSprite.gameObject.SetActive(false);
			
			getCardTemplate.SetVisible(true);
        
			getCardTemplate.SetCard(gameManager.TempCharacter, true, false);
		
			getCardTemplate.SetModelScale(240);
			getCardTemplate.SetModelSordingOrder(6);
			
			yield return new WaitForEndOfFrame();
		
			// The tutorial event fires only after a frame has passed since the card was set.
			TutorialSystem.Instance.ProcessEvent(new TutorialNewCardEvent());
		
			getCardTemplate.EnableBoxCollider(true);
			continueButton.enabled = true;
		
			// The particle effect stops 3 s after input is re-enabled.
			yield return new WaitForSeconds(3.0f);
		
			pariticleGetCard.Stop(true);
	}
	
	private void ShowMessage(string message)
	{
		string title = LocalizationX.instance.Get("titleGet");
		
		parent.messageBox.Show(title,message,ButtonGroup.OK);
	}
	
	/// <summary>
	/// During the tearmSet_4 tutorial step the tabs become visible again, but the result screen
	/// stays up, because the tutorial continues from there.
	/// </summary>
	public void OnToBack()
	{
		TabController.Instance.SetVisible(true);
		
		if(gameManager.CurrentPlayer.TutorialStep == TutorialStep.tearmSet_4)
		{
			return;
		}
		
		OnDrawCardTab();
		
		pariticleGetCard.Stop(true);
	}
	
	/// <summary>
	/// Opens the attribute view for the card just drawn, which gameManager.TempCharacter holds.
	/// </summary>
	public void OnHeroDetailed()
	{
		OnDrawCardTab();
		
		pariticleGetCard.Stop(true);
		
		MainMenu.instance.SelectedCardInBag = gameManager.TempCharacter;
        parent.DisplyHeroAttribute(gameManager.TempCharacter, MainMenu.HeroListMode.CardShop);
		
		//  新手引导
		if (gameManager.CurrentPlayer.TutorialStep == TutorialStep.tearmSet_4)
        {
            TutorialSystem.Instance.ProcessEvent(new TutorialMainMenuToTearmSet4());
        }
        
	}
	
	/// <summary>
	/// Registers itself as retryFunc, so a retry repeats this check. The loading popup is hidden
	/// once no processes remain, and any error count is only logged.
	/// </summary>
	void emptyFun()
	{
		parent.loadingPopup.retryFunc = emptyFun;
		
		if(gameManager.Process.Count == 0)
		{
			parent.loadingPopup.Hide();
			
			if(gameManager.errorCount == 0)
			{
				return;
			}
			
			Debug.Log("errorCount" + gameManager.errorCount);
		}
	}
	
	/// <summary>
	/// Index 0 is the draw panel, 1 the result, 2 top-up and 3 the purchase list, as used below and
	/// in AfterDrawCard. The index must be within heroControl, or it throws after all panels are
	/// hidden.
	/// </summary>
	public void selectSceen(int index)
	{
		for(int i=0;i<heroControl.Length;i++)
		{
			heroControl[i].SetActive(false);
		}
		
		heroControl[index].SetActive(true);
	}
	
	public void OnDrawCardTab()
	{
		selectSceen(0);
	}
	
	public void OnIapTab()
	{
		// 点击充值则重新加载商城
		selectSceen(2);
		// The shop items are rebuilt and resorted every time the tab opens.
		inventoryUI.CreateShopItems();
		inventoryUI.ResortInventory();
	}
	
	/// <summary>
	/// The ShopSystemUI component must sit on this same GameObject, or GetComponent returns null.
	/// </summary>
	public void OnMasonry()
	{
		selectSceen(3);
		ShopSystemUI shopSystemScript = gameObject.GetComponent<ShopSystemUI>();
		shopSystemScript.CreatePurchaseItems();
	}
	
	/// <summary>
	/// When true, shows the congratulation dialog. When false, shows the not-enough-diamonds
	/// dialog.
	/// </summary>
	private void showWarn(bool show)
	{
		if(show){
			string title = LocalizationX.instance.Get("congratulations");
			string content = LocalizationX.instance.Get("congratulationsT");
			parent.messageBox.Show(title,content,ButtonGroup.OK);
		}else{
			string title = LocalizationX.instance.Get("noDiamondT");
			string content = LocalizationX.instance.Get("noDiamond");
			parent.messageBox.Show(title,content,ButtonGroup.CancelOK);
		}
	}
	
	/// <summary>
	/// Only the "ok" choice opens the purchase list.
	/// </summary>
	public void NoDiamondCallback(string choice)
	{
		if(choice == "ok")
		{
			OnMasonry();
		}
	}
	
	private void OnToBuyMonthCard()
	{
		OnMasonry();
	}
}
