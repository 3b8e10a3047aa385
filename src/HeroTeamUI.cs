/*
 * Lays out and fills the team formation screen, where each slot in memberTrans holds a
 * CardModelTemplate that is reset, given a team member and placed in a branching layout. SetTeamUI
 * takes the current player's team or a given list and places each card by its TeamIndex. It totals
 * the team's cost for the leadership label on the parent ShowStageShortcutUI, and plays union
 * particles and the union banner only when GameManager flags a union change. SortPositionAndScale
 * then re-applies positions, scales, render queues and the click callback, so it runs after the
 * cards are set. A click on a card records that card and hands its slot to MainMenu.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.EventSystems;

public class HeroTeamUI : MonoBehaviour
{
	/// <summary>
	/// Slot roots, ordered so that slot i hangs off slot max(i-2,0). SetTeamUI indexes this array
	/// by TeamIndex, so there must be a slot for every team index in use.
	/// </summary>
	public Transform[] memberTrans;
    /// <summary>
    /// SetTeamUI picks a particle by the member's position in its list.
    /// </summary>
    public ParticleSystem[] memberUnionParticle;
    /// <summary>
    /// Per-height layout values: x is the sideways offset from the parent, y the vertical offset
    /// and z the x/y scale. It needs entries for heights 0 up to memberTrans.Length / 2.
    /// </summary>
    public Vector3[] transformFactors;
    /// <summary>
    /// Set by OnHeroButtonClicked and read back through GetSelectedCard.
    /// </summary>
    private TeamCharacter selectedCard;

    // Use this for initialization
	public void Awake()
	{
		
	}

    void Start()
    {
        SortPositionAndScale();
    }
	
	// Update is called once per frame
	void Update()
	{
	
	}

	/// <summary>
	/// Logs the material, main texture and shader name of every mesh under each slot.
	/// </summary>
	public void OnDebugButtonClicked()
	{
		for(int i = 0; i < memberTrans.Length; i++){
			GameObject slotui = memberTrans[i].gameObject;
			foreach( MeshRenderer render in slotui.GetComponentsInChildren<MeshRenderer>()){
				Debug.Log(string.Format("{0} {1} {2}",render.material.name, render.material.mainTexture.name, render.material.shader.name));
			}
		}
	}

    public TeamCharacter GetSelectedCard()
    {
        return this.selectedCard;
    }

    /// <summary>
    /// Places each slot relative to its parent slot. Odd indices go to negative x and even ones to
    /// positive x, and deeper slots get the scale and render queue of their height. For five slots:
    /// slot 0 has height 0 and is its own parent, slots 1 and 2 have height 1 under 0, slot 3 has
    /// height 2 under 1, and slot 4 has height 2 under 2. Their queues are 300, 200, 200, 100 and
    /// 100. Parents have lower indices, so each parent is placed before its children.
    /// </summary>
    public void SortPositionAndScale()
    {
        for (int i = 0; i < memberTrans.Length; i++)
        {
            Transform trans = memberTrans[i];
            if (trans == null)
            {
                continue;
            }

            int parentindex = GetParentIndex(i);
            Transform parent = memberTrans[parentindex];
            if (parent == null)
            {
                continue;
            }

            int height = GetHeight(i);

            // z keeps the slot's own value. Slot 0 is its own parent, so its offset is added to
            // its current position.
            trans.localPosition = new Vector3(parent.localPosition.x + transformFactors[height].x * (((i % 2) == 1) ? -1 : 1), parent.localPosition.y + transformFactors[height].y, trans.localPosition.z);
            trans.localScale = new Vector3(transformFactors[height].z, transformFactors[height].z, trans.localScale.z);
			CardModelTemplate card = trans.gameObject.GetComponentInChildren<CardModelTemplate>();
            if (card != null)
            {
                card.SetModelRenderQueue(300 - height * 100);
				// Because the binding is redone here, every layout pass also wires the card to
				// OnHeroButtonClicked.
				card.BindEventCallback(OnHeroButtonClicked);
            }
        }
    }

    /// <summary>
    /// Steps two back in the index, clamped at 0: 3 gives 1, 4 gives 2, and both 1 and 2 give 0.
    /// </summary>
    int GetParentIndex(int curindex)
    {
        return Mathf.Max(curindex - 2, 0);
    }

    /// <summary>
    /// Integer division pairs the indices: 0 gives 0, 1 and 2 give 1, 3 and 4 give 2.
    /// </summary>
    int GetHeight(int curindex)
    {
        return (curindex + 1) / 2;
    }

    /// <summary>
    /// Reads the current player's team, ordered by TeamIndexCompareFunc, and does nothing when no
    /// player is loaded.
    /// </summary>
    public void SetTeamUI()
	{
	   GameManager gameManager = GameManager.GetInstance();
       Player player = gameManager.CurrentPlayer;
       if (player == null)
           return;
       List<TeamCharacter> members = player.GetCardsInTeam(Player.TeamIndexCompareFunc);
       SetTeamUI(members);
	}
    
    /// <summary>
    /// Every slot is reset and masked first, so slots with no member stay masked; each member then
    /// unmasks the slot at its TeamIndex. Every slot must hold a CardModelTemplate, and a
    /// ShowStageShortcutUI must be an ancestor.
    /// </summary>
    public void SetTeamUI(List<TeamCharacter> members)
    {
       ShowStageShortcutUI showstageui = NGUITools.FindInParents<ShowStageShortcutUI>(gameObject);
       for (int i = 0; i < memberTrans.Length; i++)
       {
		   CardModelTemplate cardmodel = memberTrans[i].gameObject.GetComponentInChildren<CardModelTemplate>();
		   cardmodel.Reset();
		   cardmodel.EnableHeroMask(true);
       }
       
       // Unions are matched on the whole team, and they decide which members' particles play.
       List<CardUnionRecord> unions = CardUnionTable.Instance.MatchUnion(members);
       int costsum =0;
       for (int i = 0; i < members.Count; i++)
       {
           TeamCharacter card = members[i];
           
           CardModelTemplate cardmodel = memberTrans[card.TeamIndex].gameObject.GetComponentInChildren<CardModelTemplate>();
           cardmodel.SetCard(card,false,true);
           cardmodel.EnableHeroMask(false);
           cardmodel.SetModelPosition(-40);
		   cardmodel.EnableModelShadow( false );
           
           // The summed cost is shown against the player's Leadership. For example, costs 12, 15
           // and 20 with Leadership 60 show "47 / 60".
           costsum += card.Cost;

           // Particles play only right after a union change; a member in any matched union plays
           // its particle once.
           if (unions.Count > 0 && GameManager.GetInstance().HasBeenChangedTeamUnion)
           {
               foreach (CardUnionRecord union in unions)
               {
                   if (union.ContainParty(card.CharacterId))
                   {
                       memberUnionParticle[i].Play(true);
                       break;
                   }
               }
           }

       }

        //play union anim
        if ( GameManager.GetInstance().HasBeenChangedTeamUnion )
        {
            List<string> unionEffectNames = new List<string>();
            foreach(CardUnionRecord union in unions){
                unionEffectNames.Add(union.Name);
            }
            // The coroutine runs on ShowStageShortcutUI, so deactivating that object stops it.
            StartCoroutine(showstageui.PlayUnionEffect(unionEffectNames));
        }

        //reset state flag
        GameManager.GetInstance().HasBeenChangedTeamUnion = false;

        //set leadership
        int maxleadership = 0;
        if (GameManager.GetInstance().CurrentPlayer != null)
        {
            maxleadership = GameManager.GetInstance().CurrentPlayer.Leadership;
        }
        showstageui.SetLeadership(costsum, maxleadership);

        //resort
        SortPositionAndScale();
        
	}

    /// <summary>
    /// Reached through the callback bound in SortPositionAndScale. UIEventTrigger.current is the
    /// clicked card's object, and its parent (the slot) is passed to MainMenu.OnChangeHero.
    /// </summary>
    public void OnHeroButtonClicked()
    {
        GameObject button = UIEventTrigger.current.gameObject;
        this.selectedCard = button.GetComponent<CardModelTemplate>().GetCard();

        MainMenu mainmenu = NGUITools.FindInParents<MainMenu>(gameObject);
        mainmenu.OnChangeHero(button.transform.parent.gameObject);
    }

	/// <summary>
	/// Returns the first slot whose card has the given CharacterId, or null if no slot matches.
	/// </summary>
	public CardModelTemplate GetCardByCharacterId( int characterid )
	{
		for (int i = 0; i < memberTrans.Length; i++)
		{			
			CardModelTemplate card = memberTrans[i].gameObject.GetComponentInChildren<CardModelTemplate>();
			if( card.GetCard().CharacterId == characterid)
			{
				return card;
			}
		}
		return null;
	}
	
	/// <summary>
	/// An out-of-range index returns null.
	/// </summary>
	public GameObject GetSlotUIByIndex( int index )
	{
		if( index < 0 || index >= memberTrans.Length )
		{
			return null;
		}
		else
		{
			return memberTrans[index].gameObject;
		}
	}
	
	/// <summary>
	/// Adds the offset to each card's render queue; slots without a CardModelTemplate are skipped.
	/// </summary>
	public void AddAllModelRenderQueue( int iqueue)
	{
		for (int i = 0; i < memberTrans.Length; i++)
		{
			CardModelTemplate card = memberTrans[i].gameObject.GetComponentInChildren<CardModelTemplate>();
			if(card!=null){
				card.AddModelRenderQueue(iqueue);
			}
		}
	}

    public void SetAllModelSortingOrder(int order)
    {
        for (int i = 0; i < memberTrans.Length; i++)
        {
            CardModelTemplate card = memberTrans[i].gameObject.GetComponentInChildren<CardModelTemplate>();
            if (card != null)
            {
                card.SetModelSordingOrder(order);
            }
        }
    }
}
