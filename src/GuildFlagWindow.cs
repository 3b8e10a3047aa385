/*
 * Drives the guild donation panel, where members give diamonds toward two tracks, attack and
 * defense. Each track has a level (AttackIncrease or DefenseIncrease) and a progress bar whose
 * goal is 2000 plus 1000 per current level. InitWindow resets both bars to zero and requests the
 * member list twice, once per track, and each callback sums the member donations in
 * GameManager.GuildDonateList. The donate buttons run local checks before sending: membership,
 * donation count, diamonds and a boss-level gate. The After callbacks read
 * GameManager.GDonateNetMsg to update the member's count, the guild level and the bar.
 */
using UnityEngine;
public class GuildFlagWindow : GuildbaseUI {

    public UILabel pageLabel;

    public GameObject DefenseDonateRank;
    public GameObject AttackDonateRank;
    public UILabel lblDefenseFillNumber;
    public UILabel lblAttackFillNumber;
    public UISprite defenseProgressSprite;
    public UISprite attackProgressSprite;
    public UILabel lbldefenseLevel;
    public UILabel lblAttackLevel;

    /// <summary>
    /// Only donateAfterShow (defense) and adonateAfterShow (attack) are played in this class.
    /// </summary>
    public ParticleSystem   adonateAfterShow,donateAfterShow,alevelupShow,dlevelupShow;
    
    public GameObject das1,das2,als1,als2;
    private int curPage;
    // Use this for initialization
    void Start () {
        // Start calls InitWindow, so the panel fills itself the first time it is enabled.
        InitWindow();
	}

    public void InitWindow()
    {
        // das1 and das2 start hidden and are shown when a defense or attack donation is sent.
        NGUITools.SetActive(das1, false);
        NGUITools.SetActive(das2, false);
        GuildModel guild = GuildSystem.Instance.GetMyGuild();
        if (guild != null)
        {
            lbldefenseLevel.text = guild.DefenseIncrease.ToString();
            lblAttackLevel.text = guild.AttackIncrease.ToString();
            // The goal grows with the track's level. For example, DefenseIncrease 3 gives 2000 +
            // 3*1000 = 5000 diamonds.
            int allneednumberD = 2000;
            int allneednumberA = 2000;
            GuildModel myguild = GuildSystem.Instance.GetMyGuild();

            if (myguild != null)
            {
                allneednumberD += myguild.DefenseIncrease * 1000;
                allneednumberA += myguild.AttackIncrease * 1000;
            }
            // Both bars show 0 until the request callbacks supply the real totals.
            int alldonatenumber = 0;
            //防守
            lblDefenseFillNumber.text = alldonatenumber + "/" + allneednumberD;
            // The float cast gives a fractional fill. Integer division would give 0 until the goal
            // is reached.
            defenseProgressSprite.fillAmount = (float)alldonatenumber / allneednumberD;
            //进攻
            lblAttackFillNumber.text = alldonatenumber + "/" + allneednumberA;
            attackProgressSprite.fillAmount = (float)alldonatenumber / allneednumberA;
            // Both requests write the shared GameManager.GuildDonateList, and each callback reads
            // whatever the list holds when it runs. The second argument pairs 1 with the attack
            // callback and 2 with the defense one, the same codes the donate requests pass.
            this.StartCoroutine(GameManager.GetInstance().RequestGuildMemberList(guild.Id, 1, 1, new Utils.GeneralDelegate(GetAttackDonateRankAfter)));
            this.StartCoroutine(GameManager.GetInstance().RequestGuildMemberList(guild.Id, 2, 1, new Utils.GeneralDelegate(GetDefenseDonateRankAfter)));
        }
    }
    private void GetDefenseDonateRankAfter()
    {
        GameManager gameManager = GameManager.GetInstance();
        // A null or empty list leaves the bar at the zero set by InitWindow.
        if (gameManager.GuildDonateList != null && gameManager.GuildDonateList.Count > 0)
        {
            int allneednumberD = 2000;
            GuildModel myguild = GuildSystem.Instance.GetMyGuild();

            if (myguild != null)
            {
                allneednumberD += myguild.DefenseIncrease * 1000;
            }
            int alldonatenumber = 0;
            //防守
            if (gameManager.GuildDonateList != null)
            {
                // The total is the sum of every member's DonateDefenseDiamonds. For example, 300 +
                // 200 against a goal of 2000 fills 0.25 of the bar.
                for (int i = 0; i < gameManager.GuildDonateList.Count; i++)
                {
                    alldonatenumber += gameManager.GuildDonateList[i].DonateDefenseDiamonds;
                }
            }
            lblDefenseFillNumber.text = alldonatenumber + "/" + allneednumberD;
            defenseProgressSprite.fillAmount = (float)alldonatenumber / allneednumberD;
        }
    }
    private void GetAttackDonateRankAfter()
    {
        GameManager gameManager = GameManager.GetInstance();
        if (gameManager.GuildDonateList != null && gameManager.GuildDonateList.Count > 0)
        {
            int allneednumberA = 2000;
            GuildModel myguild = GuildSystem.Instance.GetMyGuild();

            if (myguild != null)
            {
                allneednumberA += myguild.AttackIncrease * 1000;
            }
            int alldonatenumber = 0;
            if (gameManager.GuildDonateList != null)
            {
                for (int i = 0; i < gameManager.GuildDonateList.Count; i++)
                {
                    // Same sum as the defense callback, using each member's DonateAttackDiamonds.
                    alldonatenumber += gameManager.GuildDonateList[i].DonateAttackDiamonds;
                }
            }
            lblAttackFillNumber.text = alldonatenumber + "/" + allneednumberA;
            attackProgressSprite.fillAmount = (float)alldonatenumber / allneednumberA;
        }
    }
    /// <summary>
    /// Local checks run in this order: a member record exists, DefenseDonateCount is below 2, the
    /// player has at least 50 diamonds, then the boss gate. Only a request that passes all of them
    /// starts SendDonateMsg with type 2.
    /// </summary>
    public void OnDefenseBossDonateButtonClicked()
    {
        GameManager gameManager = GameManager.GetInstance();
        Player curPlayer = gameManager.CurrentPlayer;
        GuildMember gm = GuildSystem.Instance.GetMember(gameManager.CurrentPlayer.PlayerId);
        if (gm == null)
        {
            string alreadyfull = LocalizationX.instance.Get("NO_GUILD_MEMBERS");
            GameLoadingPopupManager.Instance.ShowTip(alreadyfull, null, null, GameLoadingPopup.ButtonStyle.OK);
            return;
        }
        if (gm.DefenseDonateCount >= 2)
        {
            string alreadyfull = LocalizationX.instance.Get("REACHED_LIMIT");
            GameLoadingPopupManager.Instance.ShowTip(alreadyfull, null, null, GameLoadingPopup.ButtonStyle.OK);
            return;
        }
        if (curPlayer.Diamond < 50)
        {
            string nodiamond = LocalizationX.instance.Get("DONATE_NODIAMOND");
            GameLoadingPopupManager.Instance.ShowTip(nodiamond, null, null, GameLoadingPopup.ButtonStyle.OK);
            return;
        }
        GuildModel guild = GuildSystem.Instance.GetMyGuild();
        // Donating is allowed only while the defense level is below the current defense boss
        // level. For example, boss level 4 with DefenseIncrease 4 shows the BOSS_DONATE tip
        // instead.
        if (guild.CurDefenseBossLevel > guild.DefenseIncrease)
        {
            // The effect plays as the request is sent, before any reply arrives.
            NGUITools.SetActive(das1, true);
            donateAfterShow.Play(true);
            this.StartCoroutine(gameManager.SendDonateMsg(guild.Id, curPlayer.PlayerId, 2, DefenseDonateAfter));
        }
        else
        {
            string bossdonate = LocalizationX.instance.Get("BOSS_DONATE");
            GameLoadingPopupManager.Instance.ShowTip(bossdonate, null, null, GameLoadingPopup.ButtonStyle.OK);
            return;
        }
        Debug.Log("dbd");
    }
    /// <summary>
    /// Handles the reply in order: nodiamond first, then a LevelUp value of 10, then full, then
    /// success. A reply whose state is not NetOK changes nothing.
    /// </summary>
    public void DefenseDonateAfter(NetSystem.Message netmsg)
    {
        if (netmsg.State == NetSystem.Message.EState.NetOK)
        {
            GameManager gameManager = GameManager.GetInstance();
            if(gameManager.GDonateNetMsg.DStatus == DonateStatus.nodiamond)
            {
                GameLoadingPopupManager.Instance.HideLoadingPopup();
                string tip = LocalizationX.instance.Get("DONNATE_FAILED");
                GameLoadingPopupManager.Instance.ShowTip(tip, null, null, GameLoadingPopup.ButtonStyle.OK);
                return;
            }
            // This branch stores the member's new donation count, writes the level from the reply
            // into the cached guild and resets the bar.
            if(gameManager.GDonateNetMsg.LevelUp == 10)
            {
                GuildSystem.Instance.SetGuildMemberDonate(gameManager.CurrentPlayer.PlayerId, gameManager.GDonateNetMsg.DefenseDonateCount, 2);
                // The new goal uses the level from the reply, so DefenseIncrease 5 gives 7000.
                // Writing the guild back through SetMyGuild lets later goal calculations in this
                // class use the new level.
                int allneednumberD = 2000 + gameManager.GDonateNetMsg.DefenseIncrease * 1000;
                GuildModel guild1 = GuildSystem.Instance.GetMyGuild();
                guild1.DefenseIncrease = gameManager.GDonateNetMsg.DefenseIncrease;
                GuildSystem.Instance.SetMyGuild(guild1);
                lblDefenseFillNumber.text = "0/" + allneednumberD;
                // The bar restarts empty after a level-up.
                defenseProgressSprite.fillAmount = 0 / allneednumberD;
                lbldefenseLevel.text = gameManager.GDonateNetMsg.DefenseIncrease.ToString();
                string tip = LocalizationX.instance.Get("LEVELUP_SUCCESS");
                GameLoadingPopupManager.Instance.ShowTip(tip, null, null, GameLoadingPopup.ButtonStyle.OK);
                return;
            }
            if(gameManager.GDonateNetMsg.DStatus == DonateStatus.full)
            {
                string tip = LocalizationX.instance.Get("DONATE_FULL");
                GameLoadingPopupManager.Instance.ShowTip(tip, null, null, GameLoadingPopup.ButtonStyle.OK);
                return;
            }
            if(gameManager.GDonateNetMsg.DStatus == DonateStatus.success)
            {
                GuildSystem.Instance.SetGuildMemberDonate(gameManager.CurrentPlayer.PlayerId, gameManager.GDonateNetMsg.DefenseDonateCount, 2);
                GameLoadingPopupManager.Instance.HideLoadingPopup();
                // The goal comes from the cached guild level, while the filled amount is the
                // reply's AllDefenseDonateDiamonds.
                int allneednumberD = 2000;
                GuildModel myguild = GuildSystem.Instance.GetMyGuild();

                if (myguild != null)
                {
                    allneednumberD += myguild.DefenseIncrease * 1000;
                }
                lblDefenseFillNumber.text = gameManager.GDonateNetMsg.AllDefenseDonateDiamonds + "/" + allneednumberD;
                defenseProgressSprite.fillAmount = (float)gameManager.GDonateNetMsg.AllDefenseDonateDiamonds / allneednumberD;
                return;
            }
            return;
        }
    }
    /// <summary>
    /// Same reply handling as DefenseDonateAfter but for the attack track with type 1. It checks
    /// nodiamond, then the LevelUp value, then success; any other status leaves the panel
    /// unchanged.
    /// </summary>
    public void AttackDonateAfter(NetSystem.Message netmsg)
    {
        if (netmsg.State == NetSystem.Message.EState.NetOK)
        {
            GameManager gameManager = GameManager.GetInstance();
            if (gameManager.GDonateNetMsg.DStatus == DonateStatus.nodiamond)
            {
                GameLoadingPopupManager.Instance.HideLoadingPopup();
                string tip = LocalizationX.instance.Get("DONNATE_FAILED");
                GameLoadingPopupManager.Instance.ShowTip(tip, null, null, GameLoadingPopup.ButtonStyle.OK);
                return;
            }
            if (gameManager.GDonateNetMsg.LevelUp == 10)
            {
                GuildSystem.Instance.SetGuildMemberDonate(gameManager.CurrentPlayer.PlayerId, gameManager.GDonateNetMsg.AttackDonateCount, 1);
                // For example, AttackIncrease 2 in the reply gives a new goal of 4000, and the bar
                // restarts at 0.
                int allneednumberA = 2000 + gameManager.GDonateNetMsg.AttackIncrease * 1000;
                GuildModel guild2 = GuildSystem.Instance.GetMyGuild();
                guild2.AttackIncrease = gameManager.GDonateNetMsg.AttackIncrease;
                GuildSystem.Instance.SetMyGuild(guild2);
                lblAttackFillNumber.text = "0/" + allneednumberA;
                attackProgressSprite.fillAmount = 0 / allneednumberA;
                lblAttackLevel.text = gameManager.GDonateNetMsg.AttackIncrease.ToString();
                string tip = LocalizationX.instance.Get("LEVELUP_SUCCESS");
                GameLoadingPopupManager.Instance.ShowTip(tip, null, null, GameLoadingPopup.ButtonStyle.OK);
            }
            else if(gameManager.GDonateNetMsg.DStatus == DonateStatus.success)
            {
                int allneednumberA = 2000;
                GuildModel myguild = GuildSystem.Instance.GetMyGuild();
                if (myguild != null)
                {
                    allneednumberA += myguild.AttackIncrease * 1000;
                }
                GuildSystem.Instance.SetGuildMemberDonate(gameManager.CurrentPlayer.PlayerId, gameManager.GDonateNetMsg.AttackDonateCount, 1);
                GameLoadingPopupManager.Instance.HideLoadingPopup();
                // The filled amount comes from the reply's AllAttackDonateDiamonds, not from a new
                // sum of the member list.
                lblAttackFillNumber.text = gameManager.GDonateNetMsg.AllAttackDonateDiamonds + "/" + allneednumberA;
                attackProgressSprite.fillAmount = (float)gameManager.GDonateNetMsg.AllAttackDonateDiamonds / allneednumberA;
            }
        }
    }

    /// <summary>
    /// Runs the same checks as the defense button, but against AttackDonateCount and
    /// CurAttackBossLevel. A request that passes sends type 1 and shows das2 with its particle
    /// effect.
    /// </summary>
    public void OnAttackBossDonateButtonClicked()
    {
        GameManager gameManager = GameManager.GetInstance();
        Player curPlayer = gameManager.CurrentPlayer;
        GuildMember gm = GuildSystem.Instance.GetMember(gameManager.CurrentPlayer.PlayerId);
        if (gm == null)
        {
            string alreadyfull = LocalizationX.instance.Get("NO_GUILD_MEMBERS");
            GameLoadingPopupManager.Instance.ShowTip(alreadyfull, null, null, GameLoadingPopup.ButtonStyle.OK);
            return;
        }
        if (gm.AttackDonateCount >= 2)
        {
            string alreadyfull = LocalizationX.instance.Get("REACHED_LIMIT");
            GameLoadingPopupManager.Instance.ShowTip(alreadyfull, null, null, GameLoadingPopup.ButtonStyle.OK);
            return;
        }
        if (curPlayer.Diamond < 50)
        {
            string nodiamond = LocalizationX.instance.Get("DONATE_NODIAMOND");
            GameLoadingPopupManager.Instance.ShowTip(nodiamond, null, null, GameLoadingPopup.ButtonStyle.OK);
            return;
        }

        GuildModel guild = GuildSystem.Instance.GetMyGuild();
        if (guild.CurAttackBossLevel > guild.AttackIncrease)
        {
            NGUITools.SetActive(das2, true);
            adonateAfterShow.Play(true);
            this.StartCoroutine(gameManager.SendDonateMsg(guild.Id, curPlayer.PlayerId, 1, AttackDonateAfter));
        }
        else
        {
            string bossdonate = LocalizationX.instance.Get("BOSS_DONATE");
            GameLoadingPopupManager.Instance.ShowTip(bossdonate, null, null, GameLoadingPopup.ButtonStyle.OK);
            return;
        }

    }
   
}
