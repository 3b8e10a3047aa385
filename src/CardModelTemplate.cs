/*
 * Displays a large hero card: name, rank sprites and labels, a type frame and an optional level
 * base. It also spawns a 3D model from modelTemplates into modelArea. SetCard rebuilds everything
 * from a TeamCharacter, destroying the old model first, and Reset clears it back to the default
 * sprites. The remaining methods adjust the spawned model afterwards: scale, position, shadow, and
 * render queue or sort order through its ShowToFront component.
 */
using UnityEngine;

public class CardModelTemplate : MonoBehaviour {

    public GameObject topArea = null;
    public GameObject bottomArea = null;
    public UILabel rankLabel = null;
    public UILabel rankPlusLabel = null;
    public UILabel heroNameLabel = null;
    public UILabel tipLabel = null;
    public UISprite heroTypeSprite = null;
    public UISprite heroTypeMaskSprite = null;
    public UISprite heroRankSprite = null;
    public UISprite heroRankPlusSprite = null;
    public UISprite BottomIcon = null;
    public UILabel levelLabel = null;
    public UISprite heroMaskSprite = null;
    public GameObject modelArea = null;
    public GameObject[] modelTemplates;

    private TeamCharacter heroCard = null;
    /// <summary>
    /// Restored by Reset into the type and type-mask sprites when no card is shown.
    /// </summary>
    string defaultHeroIcon = "out2";
    string defaultMaskIcon = "out1";

	/// <summary>
	/// The rank, rank-plus and name labels start hidden, and SetCard fills their text without
	/// activating them.
	/// </summary>
	void Start () 
    {
        rankLabel.gameObject.SetActive(false);
        heroNameLabel.gameObject.SetActive(false);
        rankPlusLabel.gameObject.SetActive(false);
	}

    void Update() 
    {
	
	}

    public void SetVisible(bool visible_)
    {
        gameObject.SetActive(visible_);
    }

    public void SetScale(float s)
    {
        // Sets an absolute scale with z kept at 1, unlike a multiplying scale, so repeated calls
        // do not compound.
        transform.localScale = new Vector3(s, s, 1);
    }

    public void EnableBoxCollider(bool enable_)
    {
        BoxCollider collider = gameObject.GetComponent<BoxCollider>();
        if(collider != null)
        {
            collider.enabled = enable_;
        }
    }

    public TeamCharacter GetCard()
    {
        return heroCard;
    }

    /// <summary>
    /// The card is stored before the null check, and Reset sets it back to null anyway. showbase
    /// controls the level base and showBackgournd controls the top area with type frame and rank
    /// labels.
    /// </summary>
    public void SetCard(TeamCharacter card, bool showBackgournd = false, bool showbase = false)
    {
        TeamCharacter card_ = card;
        heroCard = card_;

        if(card_ == null)
        {
            Reset();
            return;
        }

        heroNameLabel.text = card_.Name;
         
        // Only ranks 1 to 7 set the rank sprites; any other rank leaves whatever names the sprites
        // already had.
        if(card_.Rank == 1)
        {
            heroRankSprite.spriteName = "cback";
            heroRankPlusSprite.spriteName = "Cgrade";
        }
        if (card_.Rank == 2)
        {
            heroRankSprite.spriteName = "cback";
            heroRankPlusSprite.spriteName = "C+grade";
        }
        if (card_.Rank == 3)
        {
            heroRankSprite.spriteName = "bback";
            heroRankPlusSprite.spriteName = "Bgrade";
        }
        if (card_.Rank == 4)
        {
            heroRankSprite.spriteName = "bback";
            heroRankPlusSprite.spriteName = "B+grade";
        }
        if (card_.Rank == 5)
        {
            heroRankSprite.spriteName = "aback";
            heroRankPlusSprite.spriteName = "Agrade";
        }
        if (card_.Rank == 6)
        {
            heroRankSprite.spriteName = "aback";
            heroRankPlusSprite.spriteName = "A+grade";
        }
        if (card_.Rank == 7)
        {
            heroRankSprite.spriteName = "Sback";
            heroRankPlusSprite.spriteName = "Sgrade";
        }
        if(showbase)
        {
            levelLabel.text = "Lv:" + card_.Level.ToString();
            EnableBottomBase(true);
        }
        else
        {
            EnableBottomBase(false);
        }

        if(showBackgournd)
        {
            topArea.SetActive(true);
            // A type outside these five leaves the previous frame sprite name in place.
            if (card_.Type == CardType.Unknown)
            {
                heroTypeSprite.spriteName = "frame3";
            }
            if (card_.Type == CardType.Black)
            {
                heroTypeSprite.spriteName = "frame5";
            }
            if (card_.Type == CardType.Blue)
            {
                heroTypeSprite.spriteName = "frame2";
            }
            if (card_.Type == CardType.Green)
            {
                heroTypeSprite.spriteName = "frame4";
            }
            if (card_.Type == CardType.White)
            {
                heroTypeSprite.spriteName = "frame1";
            }
            
            rankLabel.text = card_.GetRankAdd();
            rankPlusLabel.text = card_.GetRankPlus();
            heroTypeMaskSprite.spriteName = string.Empty;
            tipLabel.text = string.Empty;
        }
        else
        {
            topArea.SetActive(false);
        }

        // Clear model first.
        int count = modelArea.transform.childCount;
        // Walks from the last child to the first, so the indices still to visit stay valid even
        // when a destroyed child leaves the list at once.
        for(int i = count; i > 0; i--)
        {
            UISystem.Instance.DestroyUIPrefab(modelArea.transform.GetChild(i - 1).gameObject);
        }

        // Add model.
        GameObject model = Utils.GenerateModel(modelArea, modelTemplates, card_.ModelType, card_.MaterialName);
        ShowToFront showToFront = model.GetComponent<ShowToFront>();
        if (showToFront == null)
        {
            model.AddComponent<ShowToFront>();
        }
        // The model is scaled to 320 on x and y and shifted by (0, -25, -100) from the position
        // GenerateModel gave it.
        int iscale = 320;
        model.transform.localScale = new Vector3(iscale, iscale, 1);
        Vector3 scalePos = model.transform.localPosition;
        model.transform.localPosition = (scalePos + new Vector3(0, -25, -100));
    }

    /// <summary>
    /// Destroys the model in the same reverse order as SetCard and restores the default type
    /// sprites. It leaves the active state of the top area and bottom base unchanged.
    /// </summary>
    public void Reset()
    {
        // Clear model first.
        int count = modelArea.transform.childCount; 
        for (int i = count; i > 0; i--)
        {
            UISystem.Instance.DestroyUIPrefab(modelArea.transform.GetChild(i - 1).gameObject);
        }

        heroRankSprite.spriteName = string.Empty;
        heroRankPlusSprite.spriteName = string.Empty;
        rankLabel.text = string.Empty;
        rankPlusLabel.text = string.Empty;
        heroNameLabel.text = string.Empty;
        heroTypeMaskSprite.spriteName = defaultMaskIcon;
        heroTypeSprite.spriteName = defaultHeroIcon;
        levelLabel.text = string.Empty;
        heroCard = null;
        heroMaskSprite.gameObject.SetActive(false);
    }

    public void SetTipLabel(string str)
    {
        tipLabel.text = str;
    }

    public void EnableHeroMask(bool enable_)
    {
        heroMaskSprite.gameObject.SetActive(enable_);
    }

    public void EnableBottomBase(bool enable_)
    {
        BottomIcon.gameObject.SetActive(enable_);
        levelLabel.gameObject.SetActive(enable_);
    }

    public void EnableBottomArea(bool enable_)
    {
        bottomArea.SetActive(enable_);
    }

    /// <summary>
    /// Sets the scale of every direct child of modelArea, which after SetCard is the spawned model.
    /// </summary>
    public void SetModelScale(int iscale)
    {
        int count = modelArea.transform.childCount;
        for (int i = 0; i < count; i++)
        {
            modelArea.transform.GetChild(i).localScale = new Vector3(iscale, iscale, 1);
        }
    }

    public void SetModelPosition(int position)
    {
        // Moves only the y of modelArea and keeps its x and z.
        modelArea.transform.localPosition = new Vector3(modelArea.transform.localPosition.x, position, modelArea.transform.localPosition.z);
    }

    public void EnableModelShadow(bool enable_)
    {
        
        // Inactive renderers are included, so a shadow that was switched off can be found and
        // switched back on.
        MeshRenderer[] meshs = modelArea.GetComponentsInChildren<MeshRenderer>(true);
        for (int i = 0; i < meshs.Length; i++)
        {
            if(meshs[i].gameObject.name.Equals("shadow"))
            {
                meshs[i].gameObject.SetActive(enable_);
            }
        }
    }

    public void SetModelRenderQueue(int queue)
    {
        // Acts on the first ShowToFront found under modelArea, and does nothing when there is no
        // model.
        ShowToFront obj = modelArea.gameObject.GetComponentInChildren<ShowToFront>();
        if (obj != null)
        {
            obj.renderQueue = queue;
        }
    }

    public void AddModelRenderQueue(int iqueue)
    {
        ShowToFront obj = modelArea.gameObject.GetComponentInChildren<ShowToFront>();
        if (obj != null)
        {
            // Adds an offset to the current queue, e.g. 3000 with iqueue 5 becomes 3005. Repeated
            // calls keep stacking.
            obj.renderQueue += iqueue;
        }
    }

    public void SetModelSordingOrder(int order)
    {
        ShowToFront obj = modelArea.gameObject.GetComponentInChildren<ShowToFront>();
        if(obj != null)
        {
            obj.sortOrder = order;
        }
    }

    public void BindEventCallback(EventDelegate.Callback callback)
    {
        UIEventTrigger trigger = gameObject.GetComponent<UIEventTrigger>();
        trigger.onClick.Clear();
        trigger.onClick.Add(new EventDelegate(callback));
    }
}
