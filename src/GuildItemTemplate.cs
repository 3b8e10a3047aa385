/*
 * Renders one row of a guild list. SetGuild caches the model for GetGuild and fills the labels,
 * choosing this week's or last week's liveness and rank. The rank is drawn through GuildFlagItem.
 */
using UnityEngine;

public class GuildItemTemplate : MonoBehaviour
{
    public UILabel pesudoIdLabel;
    public UILabel nameLabel;

    public UILabel levelLabel;
    public UILabel countLabel;
    public UILabel livenessLabel;
    public UISprite guildIcon;

    public GuildFlagItem guildFlagScript;

    private GuildModel curGuild;


	// Use this for initialization
	void Start () 
    {

	}
	
	// Update is called once per frame
	void Update () 
    {
	
	}

    public GuildModel GetGuild()
    {
        return curGuild;
    }
    public void SetGuild(GuildModel guild,bool thisweek)
    {
        curGuild = guild;
        pesudoIdLabel.text = guild.PesudoGuildId().ToString();
        nameLabel.text = guild.Name;
        levelLabel.text = guild.Level.ToString();
        countLabel.text = string.Format("{0}/{1}", guild.Count, guild.GetMaxMember());
        // Passing false for thisweek selects OldLiveness and RankOld, so a past-week list shows
        // last week's standings.
        int liveness = thisweek ? guild.Liveness : guild.OldLiveness;
        livenessLabel.text = liveness.ToString();
        int rank = thisweek ? guild.Rank : guild.RankOld;
        SetRank(rank);
    }

    public void SetRank(int rank)
    {
        guildFlagScript.SetRank(rank);
    }

    public void BindEventCallback(EventDelegate.Callback callback)
    {
        UIEventTrigger eventTrigger = gameObject.GetComponent<UIEventTrigger>();
        // Clearing first stops a reused row from firing an earlier callback alongside the new one.
        eventTrigger.onClick.Clear();
        eventTrigger.onClick.Add(new EventDelegate(callback));
    }
}
