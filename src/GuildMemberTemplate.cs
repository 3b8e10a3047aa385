/*
 * Fills one row of a guild list: name, level, a figure in the liveness label, a rank number with a
 * top-three icon, a time-card mark and a leader card. Separate setters take a guild member, either
 * by week or by donation type, or an attack or defense boss rank entry, so one prefab serves
 * several lists. Only SetMember stores the member, which GetMember returns for the manage window's
 * sorting and click handling. BindEventCallback replaces the row's click handler.
 */
using UnityEngine;

public class GuildMemberTemplate : MonoBehaviour
{
	public UILabel nameLabel;

	public UILabel levelLabel;

	public UILabel livenessLabel;

	public UILabel rankLabel;

	public UISprite rankIcon;

	public UISprite gender;

	public UISprite timeCardIcon;

	public CardItemUI cardItemScript;

	private GuildMember curMember;

	private void Start()
	{
	}

	private void Update()
	{
	}

	public void SetDonate(GuildMember defenseRank, int rank, int type)
	{
		this.nameLabel.text = defenseRank.Name;
		this.levelLabel.text = defenseRank.Level.ToString();
		// The type picks which diamond figure fills the liveness label: 1 donated defense, 2
		// donated attack, 3 total defense, 4 total attack; any other value leaves the label as it
		// was.
		switch (type)
		{
		case 1:
			this.livenessLabel.text = defenseRank.DonateDefenseDiamonds.ToString();
			break;
		case 2:
			this.livenessLabel.text = defenseRank.DonateAttackDiamonds.ToString();
			break;
		case 3:
			this.livenessLabel.text = defenseRank.DonateTotalDefenseDiamonds.ToString();
			break;
		case 4:
			this.livenessLabel.text = defenseRank.DonateTotalAttackDiamonds.ToString();
			break;
		}
		this.rankLabel.text = rank.ToString();
		// The sprite name starts as "mark" and gains 2, 3 or 4 for the first matching time-card
		// kind; a time card that matches none of the three keeps plain "mark".
		if (Player.IsTimeCard(defenseRank.MonthTaskType))
		{
			this.timeCardIcon.gameObject.SetActive(true);
			string text = "mark";
			if (Player.IsTimeCard1(defenseRank.MonthTaskType))
			{
				text += "2";
			}
			else if (Player.IsTimeCard2(defenseRank.MonthTaskType))
			{
				text += "3";
			}
			else if (Player.IsTimeCard3(defenseRank.MonthTaskType))
			{
				text += "4";
			}
			this.timeCardIcon.spriteName = text;
		}
		else
		{
			// Here the non-time-card path hides the icon; the time-card path shows it again,
			// as SetMember does.
			this.timeCardIcon.gameObject.SetActive(false);
		}
		// Ranks 1 to 3 show the matching member_N icon; other ranks leave the icon's active state
		// as it was, unlike SetRank.
		if (rank == 1)
		{
			NGUITools.SetActive(this.rankIcon.gameObject, true);
			this.rankIcon.spriteName = "member_1";
		}
		if (rank == 2)
		{
			NGUITools.SetActive(this.rankIcon.gameObject, true);
			this.rankIcon.spriteName = "member_2";
		}
		if (rank == 3)
		{
			NGUITools.SetActive(this.rankIcon.gameObject, true);
			this.rankIcon.spriteName = "member_3";
		}
		// SetDonate does not store the member, so GetMember keeps returning whatever SetMember
		// last set.
		if (defenseRank.Leader != null)
		{
			this.cardItemScript.SetCard(defenseRank.Leader);
		}
	}

	public void SetAttackRank(GuildAttackBossRank defenseRank, int rank)
	{
		this.nameLabel.text = defenseRank.PlayerName;
		this.levelLabel.text = defenseRank.PlayerLevel.ToString();
		// For boss rankings the liveness label shows damage dealt.
		this.livenessLabel.text = defenseRank.Damage.ToString();
		this.rankLabel.text = rank.ToString();
		if (Player.IsTimeCard(defenseRank.MonthTaskType))
		{
			this.timeCardIcon.gameObject.SetActive(true);
			string text = "mark";
			if (Player.IsTimeCard1(defenseRank.MonthTaskType))
			{
				text += "2";
			}
			else if (Player.IsTimeCard2(defenseRank.MonthTaskType))
			{
				text += "3";
			}
			else if (Player.IsTimeCard3(defenseRank.MonthTaskType))
			{
				text += "4";
			}
			this.timeCardIcon.spriteName = text;
		}
		else
		{
			this.timeCardIcon.gameObject.SetActive(false);
		}
		if (rank == 1)
		{
			NGUITools.SetActive(this.rankIcon.gameObject, true);
			this.rankIcon.spriteName = "member_1";
		}
		if (rank == 2)
		{
			NGUITools.SetActive(this.rankIcon.gameObject, true);
			this.rankIcon.spriteName = "member_2";
		}
		if (rank == 3)
		{
			NGUITools.SetActive(this.rankIcon.gameObject, true);
			this.rankIcon.spriteName = "member_3";
		}
		if (defenseRank.Hero != null)
		{
			// This path looks up a CardItemUI among the children instead of using cardItemScript.
			CardItemUI componentInChildren = base.gameObject.GetComponentInChildren<CardItemUI>();
			componentInChildren.SetCard(defenseRank.Hero);
		}
	}

	public void SetDefenseRank(GuildDefenseBossRank defenseRank, int rank)
	{
		this.nameLabel.text = defenseRank.PlayerName;
		this.levelLabel.text = defenseRank.PlayerLevel.ToString();
		this.livenessLabel.text = defenseRank.Damage.ToString();
		this.rankLabel.text = rank.ToString();
		if (Player.IsTimeCard(defenseRank.MonthTaskType))
		{
			this.timeCardIcon.gameObject.SetActive(true);
			string text = "mark";
			if (Player.IsTimeCard1(defenseRank.MonthTaskType))
			{
				text += "2";
			}
			else if (Player.IsTimeCard2(defenseRank.MonthTaskType))
			{
				text += "3";
			}
			else if (Player.IsTimeCard3(defenseRank.MonthTaskType))
			{
				text += "4";
			}
			this.timeCardIcon.spriteName = text;
		}
		else
		{
			this.timeCardIcon.gameObject.SetActive(false);
		}
		if (rank == 1)
		{
			NGUITools.SetActive(this.rankIcon.gameObject, true);
			this.rankIcon.spriteName = "member_1";
		}
		if (rank == 2)
		{
			NGUITools.SetActive(this.rankIcon.gameObject, true);
			this.rankIcon.spriteName = "member_2";
		}
		if (rank == 3)
		{
			NGUITools.SetActive(this.rankIcon.gameObject, true);
			this.rankIcon.spriteName = "member_3";
		}
		if (defenseRank.Hero != null)
		{
			CardItemUI componentInChildren = base.gameObject.GetComponentInChildren<CardItemUI>();
			componentInChildren.SetCard(defenseRank.Hero);
		}
	}

	public void SetMember(GuildMember member, bool thisweek)
	{
		this.curMember = member;
		this.nameLabel.text = member.Name;
		this.levelLabel.text = member.Level.ToString();
		// thisweek true selects Rank and Liveness; false selects OldRank and OldLiveness.
		int num = (!thisweek) ? member.OldRank : member.Rank;
		int num2 = (!thisweek) ? member.OldLiveness : member.Liveness;
		this.livenessLabel.text = num2.ToString();
		this.rankLabel.text = num.ToString();
		this.SetRank(num);
		this.timeCardIcon.gameObject.SetActive(false);
		if (Player.IsTimeCard(member.MonthTaskType))
		{
			this.timeCardIcon.gameObject.SetActive(true);
			string text = "mark";
			if (Player.IsTimeCard1(member.MonthTaskType))
			{
				text += "2";
			}
			else if (Player.IsTimeCard2(member.MonthTaskType))
			{
				text += "3";
			}
			else if (Player.IsTimeCard3(member.MonthTaskType))
			{
				text += "4";
			}
			this.timeCardIcon.spriteName = text;
		}
		else
		{
			this.timeCardIcon.gameObject.SetActive(false);
		}
		if (member.Leader != null)
		{
			this.cardItemScript.SetCard(member.Leader);
		}
		// Rulers get a flag on the card: ismaster for the master and iselder for an elder; if both
		// checks pass, iselder is set last.
		if (member.IsRuler())
		{
			if (member.IsMaster())
			{
				this.cardItemScript.SetFlagIcon("ismaster");
			}
			if (member.IsElder())
			{
				this.cardItemScript.SetFlagIcon("iselder");
			}
		}
	}

	public void SetRank(int rank)
	{
		// The icon is hidden for any rank outside 1 to 3, e.g. 0 or 4.
		this.rankIcon.gameObject.SetActive(true);
		if (rank == 1)
		{
			this.rankIcon.spriteName = "member_1";
		}
		else if (rank == 2)
		{
			this.rankIcon.spriteName = "member_2";
		}
		else if (rank == 3)
		{
			this.rankIcon.spriteName = "member_3";
		}
		else
		{
			this.rankIcon.gameObject.SetActive(false);
		}
	}

	public GuildMember GetMember()
	{
		return this.curMember;
	}

	public void BindEventCallback(EventDelegate.Callback callback)
	{
		UIEventTrigger component = base.gameObject.GetComponent<UIEventTrigger>();
		// Clearing first means rebinding a reused row replaces its click handler instead of adding
		// a second one.
		component.onClick.Clear();
		component.onClick.Add(new EventDelegate(callback));
	}
}
