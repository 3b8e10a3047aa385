/*
 * Runs the character evolution screen. SetSourceHero fills the current and target stat labels and
 * marks each required material slot as owned or lacking. OnConfirmEvolution then checks
 * leadership, level, coin and materials, builds the evolved card, and SaveDataImpl posts it with
 * the collected materials. On success OnSaveDataAfter updates the local card list and coins and
 * plays the particle effect; on failure a tip offers a retry. sourceCard must be set through
 * SetSourceHero before confirming, since the confirm path dereferences it unchecked.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EvolutionMenu : MonoBehaviour {
	public MainMenu parent;
	public UIButton ConfrimEvolutionButton;
	
	public GameObject[] characterModels;
	public UILabel[] attributeValue;
	public UILabel[] attributeToValue;
	public UILabel costLabel;
	public UILabel warningLabel;
	public GameObject itemList;
	public GameObject heroContainer;
	
	public ParticleSystem particleEvolution;

	public CardModelTemplate sourceCardTemplate;

	public CardModelTemplate descCardTemplate;

	/// <summary>
	/// sourceCard is the card being evolved, descCard the card built on confirm, and elementHero
	/// the material cards picked from the player's list by CheckAndSaveMateial.
	/// </summary>
	TeamCharacter sourceCard;
	TeamCharacter descCard;
	List<TeamCharacter> elementHero = new List<TeamCharacter>();
	
	/// <summary>
	/// Resolved once, when the component is created.
	/// </summary>
	GameManager gameManager = GameManager.GetInstance();

	// Use this for initialization
	void Start () {
		// Stays disabled until SetSourceHero finds the level and coin checks passing.
		ConfrimEvolutionButton.isEnabled = false;
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetKeyUp(KeyCode.F2)) {
		}
	}

	public void OnDisable() {
		Debug.Log("EvolutionMenu.OnDisable");
		// Clears the shared target hero and hides the effect so the screen reopens without them.
		gameManager.targetHero = null;
        particleEvolution.gameObject.SetActive(false);
	}
	
	public void OnEvoTabClicked()
	{
		// Does nothing when this menu is already showing; otherwise MainMenu switches to it.
		if (gameObject.activeSelf) {
			return;
		}
		MainMenu.instance.OnEvoTab();
	}
	
	public void OnConfirmEvolution() {
		Debug.Log("OnConfirmEvolution");
		// The evolved form is always looked up at level 1.
		Character evolutionTarget = GameManager.GetInstance().CharacterContainer.GetCharacter(sourceCard.EvolutionTo, 1);
		if (sourceCard.IsInTeam())
		{
			// Only team members count against leadership: the new total is the current total minus
			// the source cost plus the target cost. For example, 50 - 10 + 18 = 58 exceeds a limit
			// of 55, so evolution is refused.
			var totalCall = GameManager.GetInstance().GetTotalTeamLeadership()
				- sourceCard.Cost + evolutionTarget.Cost;
			if (totalCall > GameManager.GetInstance().CurrentPlayer.Leadership)
			{
				GameLoadingPopupManager.Instance.ShowTip(LocalizationX.instance.Get("EVOLUTION_LEADERSHIP_NO_ENOUGH"));
				return;
			}
		}
		
		if (!IsLevelEnough(sourceCard)) {
			string warn = LocalizationX.instance.Get("levelWarn");
			GameLoadingPopupManager.Instance.ShowTip(warn);
			return;
		}
		
		if (!IsCoinEnough(sourceCard)) {
			string warn = LocalizationX.instance.Get("coinWarnEvo");
			GameLoadingPopupManager.Instance.ShowTip(warn);
			return;
		}
		
		// With the default argument this refills elementHero, which SaveDataImpl then sends as
		// materials.
		if (!CheckAndSaveMateial()) {		
			string warn = LocalizationX.instance.Get("materialEvoWarn");
			GameLoadingPopupManager.Instance.ShowTip(warn);
			return;
		}

		// The new card inherits the source's status and team position.
		descCard = new TeamCharacter(evolutionTarget);
		descCard.PlayerId = gameManager.CurrentPlayer.PlayerId;
		descCard.ObtainDate = ServerTime.GetNewTime().Now;
		descCard.Status = sourceCard.Status;
		descCard.TeamPos = sourceCard.TeamPos;
		
		SaveDataNew();
		
		UserDataLogger.LogEvent("E_CLICK_EVO");
		
		// Remains disabled until SetSourceHero is called again.
		ConfrimEvolutionButton.isEnabled = false;
	}
	
	/// <summary>
	/// Turns the effect on and, after 1.7 s, clears the screen and shows the evolved card's stats.
	/// It hides the effect once the further wait ends.
	/// </summary>
	IEnumerator DisplayAnimation() {
        particleEvolution.gameObject.SetActive(true);
        particleEvolution.Play(true);
        yield return new WaitForSeconds(1.7f);
        
        Reset();
        SetDescHero(descCard);
        // Particle exists for 6 seconds. Wait for 6 seconds till particles disappear
        yield return new WaitForSeconds(6f);

        particleEvolution.gameObject.SetActive(false);    
	}
	
	/// <summary>
	/// Also passed as the retry callback when the request fails.
	/// </summary>
	void SaveDataNew() {
		SaveDataImpl();
	}

	void SaveDataImpl()
	{
		Debug.Log("SaveDataImpl");
		// Input stays blocked until OnSaveDataAfter runs, whatever the outcome.
		GameLoadingPopupManager.Instance.ShowLoadingPopup();
		UISystem.Instance.EnableUIEvent(false);
		
		NetSystem.Message netmsg = new NetSystem.Message();
		EvolutionNetMsg evolutionmsg = new EvolutionNetMsg();
		
		evolutionmsg.SourceCard = sourceCard.Clone();
		Character sourceConditionCharacter = gameManager.CharacterContainer.GetCharacter(sourceCard.CharacterId, sourceCard.Level);
		// The clone carries the material list configured for the card's current level, not level 1
		// as used elsewhere here.
		evolutionmsg.SourceCard.EvolutionItem = sourceConditionCharacter.EvolutionItem;
		evolutionmsg.TargetCard = descCard;
		// The target card takes the source's team index and order.
		evolutionmsg.TargetCard.JoinTeam(evolutionmsg.SourceCard.TeamIndex, evolutionmsg.SourceCard.TeamOrder);
		
		for (int i = 0; i < elementHero.Count; i ++) {
			TeamCharacter elementcard = elementHero[i];
			var itemCharacter = gameManager.CharacterContainer.GetCharacter(elementcard.CharacterId, elementcard.Level);
			// Assigned on the material card object itself, which is the same object held in the
			// player's list, before it is cloned into the message.
			elementcard.EvolutionItem = new int[]{ 400, 0, 0, 0, 0, 0, 0, 0};
			evolutionmsg.MaterialCardList.Add(elementcard.Clone());
		}
		
		evolutionmsg.PlayerId = gameManager.CurrentPlayer.PlayerId;
		netmsg.SetData<EvolutionNetMsg>(evolutionmsg);	
	
		// The coroutine posts the message and hands the reply to OnSaveDataAfter.
		StartCoroutine(gameManager.PostMessage_SendEvolutionMesg(netmsg, OnSaveDataAfter));
	}
	
	void OnSaveDataAfter(NetSystem.Message netmsg) {
        UISystem.Instance.EnableUIEvent(true);
		if (netmsg.State == NetSystem.Message.EState.NetOK) {
			GameLoadingPopupManager.Instance.HideLoadingPopup();
			EvolutionNetMsg evolutionMsg = netmsg.GetData<EvolutionNetMsg>();
			// Adds the server's version of the target card, then removes the source card by Id and
			// each material by reference.
			TeamCharacter addhero = evolutionMsg.TargetCard;
			gameManager.CurrentPlayer.MyCharacter.Add(addhero);

			TeamCharacter removehero = gameManager.CurrentPlayer.MyCharacter.Find(c=>c.Id == evolutionMsg.SourceCard.Id);
			if (removehero != null) {
				gameManager.CurrentPlayer.MyCharacter.Remove(removehero);
			}
			
			foreach (var element in elementHero) {
				gameManager.CurrentPlayer.MyCharacter.Remove(element);
			}
			// Coins are deducted locally using the source card's cost.
			gameManager.CurrentPlayer.Coin -= sourceCard.EvolutionCost;
			
			TutorialSystem.Instance.ProcessEvent(new TutorialEvoluteServerResponseEvent());
			
			
			StartCoroutine(DisplayAnimation());
			parent.header.DisplayPlayer();
			
			// Keeps the button disabled for tutorial step 62 or earlier.
			if((short)gameManager.CurrentPlayer.TutorialStep <= 62)
			{
				ConfrimEvolutionButton.isEnabled = false;	
			}

			TutorialSystem.Instance.ProcessEvent(new TutorialEvolutionConfirmEvent());
		} else {
			// Retrying resends the same descCard and elementHero.
			GameLoadingPopupManager.Instance.ShowTip(LocalizationX.instance.Get("NET_ERROR_TIP"), SaveDataNew);
		}
	}

	public void OnMaterialClicked(){
		// UIEventTrigger.current identifies which material slot was clicked, and its card is shown
		// in a traits popup.
		var item = UIEventTrigger.current.gameObject.GetComponent<CardItemUI>();
		var go = UISystem.Instance.LoadUIPrefab("CardTraitsPopup", gameObject, "UIPrefabs/CardTraitsPopup");
		var comp = go.GetComponent<CardTraitsPopup>();
		comp.SetCard(item.GetCard());
	}
	
	public void SetSourceHero(TeamCharacter selected) {
		sourceCard = selected;
		// A null selection leaves every label and slot as it was.
		if (sourceCard == null) {
			return;
		}
		
		// The level check runs first, so a card short on both level and coin only shows the level
		// warning.
		if (!IsLevelEnough(sourceCard)) {
			warningLabel.text = LocalizationX.instance.Get("needlevel");
			ConfrimEvolutionButton.isEnabled = false;
		} else if (!IsCoinEnough(sourceCard)) {
			warningLabel.text = LocalizationX.instance.Get("needcoin");
			ConfrimEvolutionButton.isEnabled = false;
		} else {
			warningLabel.text = string.Empty;
			ConfrimEvolutionButton.isEnabled = true;
		}
		
		costLabel.text = string.Format("{0}", sourceCard.EvolutionCost);
		attributeValue[0].text =string.Format("{0}" , sourceCard.HP);
		attributeValue[1].text =  string.Format("{0}" , sourceCard.Attack);
		attributeValue[2].text = string.Format("{0}" , sourceCard.Level);
		attributeValue[3].text = string.Format("{0}" , sourceCard.Cost);

		UISystem.Instance.DestroyUIPrefabsInChildren(heroContainer.transform);
		sourceCardTemplate.SetCard(sourceCard, true, false);
		sourceCardTemplate.EnableBottomArea(true);
		sourceCardTemplate.SetModelScale(240);
		
		Debug.Log(sourceCard.CharacterId + "-->" + sourceCard.EvolutionTo);
		// Previews the evolved form at level 1.
		TeamCharacter desccharacter  = new TeamCharacter( gameManager.CharacterContainer.GetCharacter(sourceCard.EvolutionTo, 1) );
		Debug.Log(desccharacter.CharacterId);
		SetDescHero(desccharacter);
		
		CardItemUI[] items = itemList.GetComponentsInChildren<CardItemUI>(true);
		// Material ids come from the level-1 config; a 0 hides the slot. Slots beyond the id list
		// are left untouched.
		int[] materials = gameManager.CharacterContainer.GetCharacter(sourceCard.CharacterId, 1).EvolutionItem;
		List<TeamCharacter> herolist = new List<TeamCharacter>();
		herolist.AddRange(gameManager.CurrentPlayer.MyCharacter);
		// The source card cannot be its own material, and each matched card is removed so repeated
		// ids need separate cards. Ids [5, 5] with one owned card 5 mark the second slot as
		// lacking.
		herolist.RemoveAll(c => c.Id == sourceCard.Id);
		for (int i = 0; i < items.Length; i ++) {
			CardItemUI item = items[i];
			if (i + 1 > materials.Length) {
				break;
			}
			if (materials[i] == 0) {
				item.SetVisible(false);
			} else {
				item.SetVisible(true);
				Character connheroconfig = gameManager.CharacterContainer.GetCharacter(materials[i], 1);
				item.SetCard(new TeamCharacter(connheroconfig));
				item.BindEventCallback(OnMaterialClicked);
				
				TeamCharacter findelement = null;
				bool contain = CheckElementHero(herolist, materials[i], out findelement);
				if (!contain) {
					item.EnableMask(true);
					item.SetFlagIcon("islack");
				} else {
					herolist.Remove(findelement);
					item.SetFlagIcon(string.Empty);
				}
			}
		}
	}
	
	public void SetDescHero(TeamCharacter deschero) {
		descCardTemplate.SetCard(deschero, true, false);
		descCardTemplate.EnableBottomArea(true);
		descCardTemplate.SetModelScale(240);
		
		attributeToValue[0].text = string.Format("{0}",  deschero.HP);
		attributeToValue[1].text = string.Format("{0}",  deschero.StartAttack);
		attributeToValue[2].text = string.Format("{0}",  deschero.Level);
		attributeToValue[3].text = string.Format("{0}",  deschero.Cost);
	}
	
	/// <summary>
	/// Empties every label and slot, clears both card templates and elementHero, and disables the
	/// button.
	/// </summary>
	public void Reset() {
		costLabel.text = string.Empty;
		warningLabel.text = string.Empty;
		attributeValue[0].text = string.Empty;
		attributeValue[1].text = string.Empty;
		attributeValue[2].text = string.Empty;
		attributeValue[3].text = string.Empty;
		
		attributeToValue[0].text = string.Empty;
		attributeToValue[1].text = string.Empty;
		attributeToValue[2].text = string.Empty;
		attributeToValue[3].text = string.Empty;
		
		// Without the includeInactive argument, only active slots are found here, unlike
		// SetSourceHero, which passes true.
		CardItemUI[] items = itemList.GetComponentsInChildren<CardItemUI>();
		foreach (CardItemUI item in items) {
			item.ResetCard();
			item.SetVisible(false);
		}
		sourceCardTemplate.Reset();
		descCardTemplate.Reset();
		
		sourceCardTemplate.EnableBottomArea(false);
		descCardTemplate.EnableBottomArea(false);
		
		elementHero.Clear();
		ConfrimEvolutionButton.isEnabled = false;
	}
	
	/// <summary>
	/// Returns the first card in the list with a matching CharacterId.
	/// </summary>
	private bool CheckElementHero(List<TeamCharacter> cardlist, int characterId, out TeamCharacter cardinbag) {
		cardinbag = cardlist.Find(p=>p.CharacterId == characterId);
		return cardinbag != null;
	}
	
	private bool CheckAndSaveMateial(bool needsave = true) {
		// Cleared only when needsave is true, so a CouldEvolute call keeps the materials
		// collected earlier.
		if (needsave) {
			elementHero.Clear();
		}
		if (sourceCard == null) {
			return false;
		}
		
		int[] conditionmaterial = gameManager.CharacterContainer.GetCharacter(sourceCard.CharacterId, 1).EvolutionItem;
		List<TeamCharacter> herolist = new List<TeamCharacter>();
		herolist.AddRange(gameManager.CurrentPlayer.MyCharacter);
		herolist.RemoveAll(c => c.Id == sourceCard.Id);
		// Stops at the first material that cannot be found; elementHero then keeps the cards
		// matched before it.
		for (int i = 0; i < conditionmaterial.Length; i ++) {
			if (conditionmaterial[i] == 0) {
				continue;
			}
			TeamCharacter findelement = null;
			if (CheckElementHero(herolist, conditionmaterial[i], out findelement)) {
				if (needsave) {
					elementHero.Add(findelement);
				}
				herolist.Remove(findelement);
			} else {
				return false;
			}
		}
		
		return true;
	}
	
	public bool CouldEvolute(TeamCharacter sourcecard) {
		// CheckAndSaveMateial reads the sourceCard field, so the argument is swapped in
		// temporarily, and finally restores the selected card even if a check throws.
		TeamCharacter selected = sourceCard;
		sourceCard = sourcecard;
		try {
			return IsLevelEnough(sourcecard) && IsCoinEnough(sourcecard) && CheckAndSaveMateial(false);
		} finally {
			sourceCard = selected;
		}
	}
	
	public bool IsLevelEnough(TeamCharacter sourcecard) {
		// Evolution requires the card to be at its maximum level.
		return sourcecard.Level >= sourcecard.MaxLevel;
	}
	
	public bool IsCoinEnough(TeamCharacter sourcecard) {
		return GameManager.GetInstance().CurrentPlayer.Coin >= sourcecard.EvolutionCost;
	}
}
