/*
 * Drives one card slot in the hero list: it shows a TeamCharacter's level, rank, frame, thumbnail
 * and status flag. Depending on the list mode, it decides whether the slot is masked and whether
 * it can be tapped, and binds the matching click handler. SetCard paints the base look, and
 * SetCardInBag layers the per-mode state over it. The handlers change shared state on MainMenu and
 * GameManager (the sell list, the level-up material ids, the target hero), then refresh PocketUI
 * or open another screen. CheckLevelupMaterialMask walks every sibling slot in the parent UITable,
 * because one material pick can change whether the others are still allowed.
 */
using UnityEngine;
using System.Collections.Generic;

public class CardItemUI : MonoBehaviour {
    
    public UILabel levelLabel;
    public UISprite backSprite;
    public UISprite frameSprite;
    public UISprite maskSprite;
    public UISprite iconSprite;
    public UISprite flagIcon;
    public UISprite maxIcon;
    public UISprite rankIcon;
    /// <summary>
    /// The card shown by this slot, or null after ResetCard or SetSpecialIcon. Every click handler
    /// returns early when it is null.
    /// </summary>
    private TeamCharacter mCard;
    
    
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
    
    public void SetVisible(bool visible_)
    {
        gameObject.SetActive(visible_);
    }
    
    /// <summary>
    /// When bmax is true the max icon replaces the number, so the label is blanked rather than
    /// showing the level.
    /// </summary>
    public void SetLevel(int level, bool bmax)
    {
        if(bmax)
        {
            maxIcon.gameObject.SetActive(true);
            levelLabel.text = string.Empty;
        }
        else
        {
            maxIcon.gameObject.SetActive(false);
            levelLabel.text = level.ToString();
        }
    }
    
    public void SetRankIcon(string rankstring)
    {
        rankIcon.gameObject.SetActive(true);
        rankIcon.spriteName = rankstring;
    }

    /// <summary>
    /// Builds the frame sprite name from the rank text, so a rank of "A" gives "frame_A", and tints
    /// the frame by card type through Utils.GetColor.
    /// </summary>
    public void SetFrameIcon(string rank, CardType cardtype)
    {
        frameSprite.gameObject.SetActive(true);
        string framename = string.Format("frame_{0}", rank);
        SetFrameSprite(framename);
        frameSprite.color = Utils.GetColor(cardtype);
    }
    
    public void SetFlagIcon(string flagname)
    {
        flagIcon.gameObject.SetActive(true);
        flagIcon.spriteName = flagname;
    }
    
    /// <summary>
    /// A null character falls back to ResetCard, so the slot keeps no previous card. Otherwise it
    /// sets level, rank, background, thumbnail and frame, and always hides the mask.
    /// </summary>
    public void SetCard(TeamCharacter character)
    {
        if(character == null)
        {
            ResetCard();
            return;
        }

        mCard = character;
        // The card counts as maxed only when Level equals MaxLevel exactly, which shows the max
        // icon instead of the number.
        SetLevel(mCard.Level, mCard.Level == mCard.MaxLevel);
        SetRankIcon(mCard.GetRankString());
        backSprite.spriteName = "thumbnail_bk";
        backSprite.gameObject.SetActive(true);
        
        iconSprite.gameObject.SetActive(true);
        iconSprite.spriteName = mCard.Thumbnail;
        
        SetFrameIcon(mCard.GetRankAdd(), character.Type);
        
        maskSprite.gameObject.SetActive(false);
    }
    
    /// <summary>
    /// Paints the card, then applies the state for viewmode. A later step may overwrite the flag or
    /// mask set by an earlier one, so the order below matters. If no mode branch matches,
    /// extracallback stays the click handler, and when that is null the clicks are cleared.
    /// </summary>
    public void SetCardInBag(TeamCharacter card, MainMenu.HeroListMode viewmode, EventDelegate.Callback extracallback = null)
    {
        SetCard(card);

        if(card == null)
        {
            // An empty slot gets the special icon, which calls ResetCard again and leaves no click
            // handler bound.
            SetSpecialIcon("empDat");
            return;
        }
        // Slots are reused across modes, so the collider and mask are restored first, before any
        // mode decides to disable them.
        SetUnused(false);

        EventDelegate.Callback callback = extracallback;
        if(card.IsInTeam())
        {
            SetFlagIcon("isintime");
        }
        else
        {
            SetFlagIcon(string.Empty);
        }
        if(viewmode == MainMenu.HeroListMode.Display)
        {
            callback = OnHeroDisplay;
        }
        else if(viewmode == MainMenu.HeroListMode.BuildTeam)
        {
            callback = OnBuildTeam;
        
            // In team building, a team member can only be tapped when it is the card selected in
            // the team panel, which it would then remove. Any other team member is disabled.
            if(card.IsInTeam())
            {
                TeamCharacter selectedCardInTeam = MainMenu.instance.heroTeamUI.GetSelectedCard();
                if(selectedCardInTeam != null && selectedCardInTeam.Id == mCard.Id)
                {
                    SetFlagIcon("isremove");
                }
                else
                {
                    SetUnused(true);
                }
            }
            else
            {
                // A card outside the team is disabled when adding or swapping it in would push
                // total cost above the player's leadership.
                if(!IsLeaderShipEnough(card))
                {
                    SetFlagIcon("islackleadership");
                    SetUnused(true);
                }
            }
        }
        else if(viewmode == MainMenu.HeroListMode.Sell)
        {
            callback = OnSell;
            if(card.IsInTeam())
            {
                SetUnused(true);
            }
            
            // Already-chosen cards only get the mask, not SetUnused, so their collider stays on
            // and a second tap can deselect them in OnSell.
            if(MainMenu.instance.SellHeroList.Find(p => p.Id == card.Id) != null)
            {
                EnableMask(true);
                SetFlagIcon("issellect");
            }
            PocketUI.Instance.SetSellInfo();
        }
        else if(viewmode == MainMenu.HeroListMode.LevelupTarget)
        {
            callback = OnSelectLevelUpTarget;
            if(!card.CouldLevelup())
            {
                SetUnused(true);
                SetFlagIcon("isfulllevel");
            }
            
            // A card already picked as a level-up material cannot also be chosen as the target.
            if(GameManager.GetInstance().ElementHeroes.Contains(mCard.Id))
            {
                SetUnused(true);
                SetFlagIcon("issellect");
            }
        }
        else if(viewmode == MainMenu.HeroListMode.LevelupMaterial)
        {
            callback = OnSelectLevelupMaterial;
            
            // A picked material keeps its collider so it can be tapped again to unpick. Unpicked
            // cards are disabled once the pick limit is reached.
            if(GameManager.GetInstance().ElementHeroes.Contains(mCard.Id))
            {
                EnableMask(true);
                SetFlagIcon("issellect");
            }
            else if(IsLevelupMaterialMaxed())
            {
                SetUnused(true);
            }
            

            // These checks come after the material checks and can disable even a picked card: team
            // members and the current target hero are never usable as material.
            if(mCard.IsInTeam())
            {
                SetUnused(true);
            }
   
            if(GameManager.GetInstance().targetHero.Id == mCard.Id)
            {
                SetUnused(true);
                SetFlagIcon("ischoosed");
            }
            
            PocketUI.Instance.SetMaterialInfo();
        }
        else if(viewmode == MainMenu.HeroListMode.EvolutionTarget)
        {
            callback = OnSelectEvolutionTarget;
            if( !card.CouldEvoluted())
            {
                SetUnused(true);
                SetFlagIcon("istopclass");
            }
        }

        // BindEventCallback replaces any handler already on the trigger, so each slot ends up with
        // one click handler at most.
        if(callback != null)
        {
            BindEventCallback(callback);

        }
        else
        {
            ClearEventCallback();
        }
    }
    
    public void OnHeroDisplay()
    {
        Debug.Log("OnHeroDisplay");
        if(mCard == null)
            return;
        
        MainMenu.instance.SelectedCardInBag = mCard;
        MainMenu.instance.ListMode = MainMenu.HeroListMode.Display;
        MainMenu.instance.DisplyHeroAttribute(mCard, MainMenu.HeroListMode.Display);
    }
    
    public void OnBuildTeam()
    {
        Debug.Log("OnBuildTeam");
        
        if(mCard == null)
            return;
        
        MainMenu.instance.SelectedCardInBag = mCard;
        MainMenu.instance.ListMode = MainMenu.HeroListMode.BuildTeam;
        MainMenu.instance.DisplyHeroAttribute(mCard, MainMenu.HeroListMode.BuildTeam);
    }
    
    /// <summary>
    /// Toggles this card in MainMenu.SellHeroList by Id. A new pick is added with mask and flag; an
    /// existing entry is removed and the slot is unmarked. The sell summary is then refreshed
    /// either way.
    /// </summary>
    public void OnSell()
    {
        Debug.Log("OnSell");
        
        if(mCard == null)
            return;
        
        TeamCharacter hero = MainMenu.instance.SellHeroList.Find(p => p.Id == mCard.Id);
        if(hero == null)
        {
            MainMenu.instance.SellHeroList.Add(mCard);
            EnableMask(true);
            SetFlagIcon("issellect");
        }
        else
        {
            MainMenu.instance.SellHeroList.Remove(hero);
            EnableMask(false);
            SetFlagIcon(string.Empty);
        }
        PocketUI.Instance.SetSellInfo();
    }
    
    public void OnSelectLevelUpTarget()
    {
        Debug.Log("OnSelectLevelUpTarget");
        
        if(mCard == null)
            return;
        
        // The target must be stored before the level-up screen is shown and InitHero runs.
        GameManager.GetInstance().targetHero = mCard;
        MainMenu.instance.ShowSelectScreen(8);
        MainMenu.instance.screen[8].GetComponent<LevelUpMenu>().InitHero();
        
        TutorialSystem.Instance.ProcessEvent(new TutorialLevelupReturnEvent());
        
        
    }
    
    /// <summary>
    /// Toggles this card's Id in GameManager.ElementHeroes, updating its own mask and flag. It then
    /// rechecks the sibling slots, since reaching or leaving the limit changes which other cards
    /// are allowed.
    /// </summary>
    public void OnSelectLevelupMaterial()
    {
        Debug.Log("OnSelectLevelupMaterial");
        
        if(mCard == null)
            return;
        
        if(GameManager.GetInstance().ElementHeroes.Contains(mCard.Id))
        {
            GameManager.GetInstance().ElementHeroes.Remove(mCard.Id);
            EnableMask(false);
            SetFlagIcon(string.Empty);
        }
        else
        {
            GameManager.GetInstance().ElementHeroes.Add(mCard.Id);
            EnableMask(true);
            SetFlagIcon("issellect");
            
        }
        
        CheckLevelupMaterialMask();
        PocketUI.Instance.SetMaterialInfo();
        
        TutorialSystem.Instance.ProcessEvent(new TutorialLevelupSelectMaterialEvent());
    }
    
    public void OnSelectEvolutionTarget()
    {
        Debug.Log("OnSelectEvolutionTarget");
        
        if(mCard == null)
            return;
        
        // The evolution menu is reset before the new source hero is set, so no state from an
        // earlier pick carries over.
        MainMenu.instance.screen[9].GetComponent<EvolutionMenu>().Reset();
        GameManager.GetInstance().targetHero = mCard;
        MainMenu.instance.ShowSelectScreen(9);
        MainMenu.instance.screen[9].GetComponent<EvolutionMenu>().SetSourceHero(mCard);
        
        TutorialSystem.Instance.ProcessEvent(new TutorialEvolutionSelectTargetEvent());
    }
    
    #region public methods
    /// <summary>
    /// Unlike ResetCard, leaves the flag and rank icons and mCard as they were, and deactivates the
    /// frame instead of renaming it.
    /// </summary>
    public void ShowOnlyBackground()
    {
        levelLabel.text = string.Empty;
        maxIcon.gameObject.SetActive(false);
        backSprite.spriteName = "empDat";
        iconSprite.spriteName = string.Empty;
        iconSprite.gameObject.SetActive(false);

        frameSprite.spriteName = string.Empty;
        frameSprite.color = Color.white;
        frameSprite.gameObject.SetActive(false);
        maskSprite.gameObject.SetActive(false);
    }
    
    /// <summary>
    /// Clears every visual and unbinds the card, but leaves the background and frame objects active
    /// and the click handler bound. Those handlers then return early because mCard is null.
    /// </summary>
    public void ResetCard()
    {
        levelLabel.text = string.Empty;
        maxIcon.gameObject.SetActive(false);
        flagIcon.gameObject.SetActive(false);
        rankIcon.gameObject.SetActive(false);
        backSprite.spriteName = "thumbnail_bk";
        iconSprite.spriteName = string.Empty;
        iconSprite.gameObject.SetActive(false);


        frameSprite.spriteName = "empty";
        frameSprite.color = Color.white;
        
        maskSprite.gameObject.SetActive(false);
        
        mCard = null;
    }
    /// <summary>
    /// Shows a lone icon with no background or frame. Because it calls ResetCard first, the slot
    /// holds no card afterwards.
    /// </summary>
    public void SetSpecialIcon(string spriteName)
    {
        ResetCard();
        iconSprite.gameObject.SetActive(true);
        frameSprite.gameObject.SetActive(false);
        backSprite.gameObject.SetActive(false);
        iconSprite.spriteName = spriteName;
    }

    public void SetSpecialIcon(string spriteName, UIAtlas atlas)
    {
        ResetCard();
        iconSprite.gameObject.SetActive(true);
        frameSprite.gameObject.SetActive(false);
        backSprite.gameObject.SetActive(false);
        iconSprite.spriteName = spriteName;
        iconSprite.atlas = atlas;
    }
    
    public void SetIcon(string spritename, string atlasname)
    {
        iconSprite.spriteName = spritename;
        // Resources.Load with "as" leaves the atlas null when no UIAtlas exists at that path.
        iconSprite.atlas = Resources.Load(atlasname, typeof(UIAtlas)) as UIAtlas;
    }
    
    public void EnableMask(bool enable_)
    {
        if(maskSprite.gameObject.activeSelf == enable_)
        {
            return;
        }
        
        maskSprite.gameObject.SetActive(enable_);
    }
    
    /// <summary>
    /// Disabling the BoxCollider, when there is one, stops the slot from being hit. The mask is
    /// shown at the same time so the disabled state is visible.
    /// </summary>
    public void SetUnused(bool unused)
    {
        BoxCollider collider_ = gameObject.GetComponent<BoxCollider>();
        if(collider_ != null)
        {
            collider_.enabled = !unused;
        }
        
        EnableMask(unused);
    }
    
    public void SetScale(float s)
    {
        // Multiplies the current scale, so calls compound: 0.7 applied twice gives 0.49.
        gameObject.transform.localScale = gameObject.transform.localScale * s;
    }
    
    public TeamCharacter GetCard()
    {
        return mCard;
    }
    
    /// <summary>
    /// Expects a UIEventTrigger on the same object, as BindEventCallback does.
    /// </summary>
    public void ClearEventCallback()
    {
        UIEventTrigger trigger = gameObject.GetComponent<UIEventTrigger>();
        trigger.onClick.Clear();
    }
    
    public void BindEventCallback(EventDelegate.Callback callback)
    {
        UIEventTrigger trigger = gameObject.GetComponent<UIEventTrigger>();
        trigger.onClick.Clear();
        trigger.onClick.Add(new EventDelegate(callback));
    }
    
    
    /// <summary>
    /// Stops at the first slot with no card, so slots after it are not visited. Picked materials
    /// are skipped to keep their mask and collider. Every other slot is disabled when the limit is
    /// reached or re-enabled otherwise, then team members and the target hero are disabled again.
    /// </summary>
    private void CheckLevelupMaterialMask()
    {
        UITable table = NGUITools.FindInParents<UITable>(gameObject);
        CardItemUI[] cards = table.GetComponentsInChildren<CardItemUI>();
        foreach(CardItemUI c in cards)
        {
            TeamCharacter card = c.GetCard();
            if(card == null)
                break;
            if(GameManager.GetInstance().ElementHeroes.Contains(card.Id))
                continue;
            
            c.SetUnused(IsLevelupMaterialMaxed());
            
            if(card.IsInTeam())
            {
                c.SetUnused(true);
            }
            
            if(GameManager.GetInstance().targetHero.Id == card.Id)
            {
                c.SetUnused(true);
            }
            
        }
    }
    
    public UISprite GetMaskSprite()
    {
        return maskSprite;
    }
    
    public UISprite GetBackSprite()
    {
        return backSprite;
    }
    
    public void EnableBackSprite(bool enable_)
    {
        backSprite.gameObject.SetActive(enable_);
    }
    
    public void SetBackSprite(string spritename)
    {
        backSprite.spriteName = spritename;
    }
    
    public UISprite GetIconSprite()
    {
        return iconSprite;
    }
    
    public void EnableIconSprite(bool enable_)
    {
        iconSprite.gameObject.SetActive(enable_);
    }
    
    public void SetIconSprite(string spritename)
    {
        iconSprite.spriteName = spritename;
    }
    
    public UISprite GetFrameSprite()
    {
        return frameSprite;
    }
    
    public void EnableFrameSprite(bool enable_)
    {
        frameSprite.gameObject.SetActive(enable_);
    }
    
    public void SetFrameSprite(string spritename)
    {
        frameSprite.spriteName = spritename;
    }

    public void SetFrameSprite(Color c)
    {
        frameSprite.color = c;
    }
    
    /// <summary>
    /// With no card shown there is nothing to add, so this reports enough leadership.
    /// </summary>
    public bool IsLeaderShipEnough()
    {
        if(mCard == null)
            return true;
        else
            return IsLeaderShipEnough(mCard);
    }
    #endregion
    
    #region helper funcs
    /// <summary>
    /// Computes the team's total cost after the move and compares it with the player's Leadership.
    /// With no slot selected in the team panel the card is added, e.g. team 40 + cost 12 = 52
    /// against leadership 50 gives false. With a slot selected, an outside card replaces it, e.g.
    /// 40 + 12 - 10 = 42 gives true. A card already in the team is subtracted instead.
    /// </summary>
    private bool IsLeaderShipEnough(TeamCharacter checkcard)
    {
        GameManager gm = GameManager.GetInstance();
        Player player = gm.CurrentPlayer;
        TeamCharacter teamcard = MainMenu.instance.heroTeamUI.GetSelectedCard();
                                                
        int totalleadership = 0;
        if(teamcard == null)
        {
            totalleadership = gm.GetTotalTeamLeadership() + checkcard.Cost;
        }
        else
        {
            if(checkcard.IsInTeam())
            {
                totalleadership = gm.GetTotalTeamLeadership() - checkcard.Cost;
            }
            else
            {
                totalleadership = gm.GetTotalTeamLeadership() + checkcard.Cost - teamcard.Cost;
            }
        }
        
        return totalleadership <= player.Leadership;
    }
    
    private bool IsLevelupMaterialMaxed()
    {
        // The material limit is reached only at exactly 8 picked ids.
        return GameManager.GetInstance().ElementHeroes.Count == 8;
    }
    #endregion
}
