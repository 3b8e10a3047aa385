/*
 * Displays the player's own guild summary and the player's member stats. It exposes a static
 * Instance, set in Awake, so other classes such as the hero purchase callbacks can call Refresh.
 * Refresh reads the cached guild and member from GuildSystem and returns early when the player has
 * no guild.
 */
using UnityEngine;

public class GuildInfoPanel : MonoBehaviour
{
    public static GuildInfoPanel Instance;

    public UILabel pesudoIdLabel;
    public UILabel nameLabel;
    public UILabel guildRankLabel;
    public UILabel myRankLabel;
    public UILabel levelLabel;
    public UILabel levelPercentLabel;
    public UISprite levelPercentSprite;
    public UILabel countLabel;
    public UILabel livenessLabel;
    public UILabel myGuilcoin;
    void Awake()
    {
        // Holds the most recently awakened panel; a later panel replaces it.
        Instance = this;
    }
	// Use this for initialization
	void Start () 
    {

	}
	
	// Update is called once per frame
	void Update () 
    {
	
	}

    public void SetVisible(bool visible_)
    {
        gameObject.SetActive(visible_); 
    }

    public void Refresh()
    {
        GuildModel guild = GuildSystem.Instance.GetMyGuild();
        if (guild == null)
        {
            return;
        }

        nameLabel.text = guild.Name;
        guildRankLabel.text = guild.Rank.ToString();
        levelLabel.text = guild.Level.ToString();
        countLabel.text = string.Format("{0}/{1}", guild.Count, guild.GetMaxMember());

        pesudoIdLabel.text = string.Format("{0}",guild.PesudoGuildId().ToString());
        // Precondition: GuildSystem holds a member entry for the current player whenever it holds
        // a guild, because guildMember is read without a null check.
        GuildMember guildMember = GuildSystem.Instance.GetMember(GameManager.GetInstance().CurrentPlayer.PlayerId);
        
        myRankLabel.text = guildMember.Rank.ToString();
        livenessLabel.text = guildMember.Liveness.ToString();

        float percent = GuildConfigTable.Instance.GetPercent(guild.TotalLiveness);
        // The label truncates the fraction, so 0.876 shows "87%", while the sprite keeps the exact
        // value.
        levelPercentLabel.text = ((int)(percent*100)).ToString() + "%";
        levelPercentSprite.fillAmount = percent;
        // The guild-coin label is refreshed here, which lets purchases that spend guild coins
        // update it by calling Refresh.
        myGuilcoin.text = GameManager.GetInstance().CurrentPlayer.GuildCoin.ToString();
    }

    public void OnGuildRankClicked()
    {
        GameLoadingPopupManager.Instance.ShowTip(LocalizationX.instance.Get("GUILD_MYRANK_DESC"), null, null, GameLoadingPopup.ButtonStyle.OK);
    }

    public void OnMyLivenessClicked()
    {
        GameLoadingPopupManager.Instance.ShowTip(LocalizationX.instance.Get("GUILD_MYLIVENESS_DESC"), null, null, GameLoadingPopup.ButtonStyle.OK);
    }
}
