/*
 * Shows two guild-shop hero cards chosen from today's date and lets the player buy either one with
 * guild coins. Start picks the first card from the day of the week and the second from whether the
 * day of the month is even. It builds TeamCharacter models for both and hands them to the two card
 * templates. The buy buttons check for a free character slot and the guild-coin price before
 * starting BuyGuildHero. The After callbacks show the reward for the id chosen in Start and
 * refresh GuildInfoPanel when the reply's status is Success.
 */
using UnityEngine;
using System.Collections.Generic;
public class GuildHero : GuildbaseUI {

    public CardModelTemplate cardModelTemplate1;
    public CardModelTemplate cardModelTemplate2;
    private int characterid = 0;
    private int characterid2 = 0;

    private static Dictionary<string, int> nb;
	// Use this for initialization
	void Start () {
        System.DateTime dt = System.DateTime.Now;

        // Matches on the English enum name: Monday..Friday map to 211..215, Saturday reuses 214
        // and Sunday reuses 215. The default branch leaves characterid at 0.
        switch (dt.DayOfWeek.ToString())
        {

            case "Monday":
                characterid = 211;

                break;
            case "Tuesday":
                characterid = 212;

                break;
            case "Wednesday":
                characterid = 213;

                break;
            case "Thursday":
                characterid = 214;

                break;
            case "Friday":
                characterid = 215;

                break;

            case "Saturday":
                characterid = 214;

                break;
            case "Sunday":
                characterid = 215;

                break;
            default:

                break;
        }
        // The id chosen above is also the one OnBuyHero1ButtonClicked buys and BuyHero1After
        // rewards, so both depend on Start having run.
        Character character = GameManager.GetInstance().CharacterContainer.GetCharacter(characterid, 1);
        TeamCharacter newcard = new TeamCharacter(character);
        SetCard(newcard);

        int cid;
        // The second card alternates with even and odd days of the month, and BuyHero2 buys
        // and rewards the card that is shown.
        if (System.DateTime.Now.Day % 2 == 0)
        {
            // For example, the 12th shows 409 and the 13th shows 381.
            cid = 409;
        }
        else
        {
            cid = 381;
        }
        
        characterid2 = cid;
        Character character1 = GameManager.GetInstance().CharacterContainer.GetCharacter(cid, 1);
        TeamCharacter newcard1 = new TeamCharacter(character1);
        SetCard1(newcard1);

    }

    public void SetCard(TeamCharacter card)
    {

        cardModelTemplate1.SetCard(card, true, false);
        // Both card templates use the same model scale of 240.
        cardModelTemplate1.SetModelScale(240);
    }
    public void SetCard1(TeamCharacter card)
    {

        cardModelTemplate2.SetCard(card, true, false);
        cardModelTemplate2.SetModelScale(240);
    }

    /// <summary>
    /// Shows a reward only for a NetOK reply whose buyGuildHeroNetMsg status is Success; other
    /// statuses do nothing here. A failed request shows the network error tip.
    /// </summary>
    public void BuyHero1After(NetSystem.Message netmsg)
    {

        if (netmsg.State == NetSystem.Message.EState.NetOK)
        {
            Player Curplayer = GameManager.GetInstance().CurrentPlayer;

            
            if(GameManager.GetInstance().buyGuildHeroNetMsg.GuildHeroStatus == BuyGuildHeroStatus.Success)
            {
                RewardDisplayUI rewardDisplayUIScript = MainMenu.instance.rewardDisplayUIScript;
                
                // AddGuildReward takes the player by ref, so it may reassign this local variable.
                rewardDisplayUIScript.AddGuildReward(characterid, ref Curplayer);
                GuildInfoPanel.Instance.Refresh();
            }
        }
        else
        {

            GameLoadingPopupManager.Instance.ShowTip(LocalizationX.instance.Get("NET_ERROR_TIP"), null, null, GameLoadingPopup.ButtonStyle.OK);
        }
    }
    public void BuyHero2After(NetSystem.Message netmsg)
    {

        if (netmsg.State == NetSystem.Message.EState.NetOK)
        {
            Player Curplayer = GameManager.GetInstance().CurrentPlayer;


            if (GameManager.GetInstance().buyGuildHeroNetMsg.GuildHeroStatus == BuyGuildHeroStatus.Success)
            {
                RewardDisplayUI rewardDisplayUIScript = MainMenu.instance.rewardDisplayUIScript;

                rewardDisplayUIScript.AddGuildReward(characterid2, ref Curplayer);
                GuildInfoPanel.Instance.Refresh();
            }
        }
        else
        {

            GameLoadingPopupManager.Instance.ShowTip(LocalizationX.instance.Get("NET_ERROR_TIP"), null, null, GameLoadingPopup.ButtonStyle.OK);
        }
    }

    /// <summary>
    /// Requires a free slot (MyCharacter.Count below MaxCharacterCount) and at least 100 guild
    /// coins. The second argument to BuyGuildHero is 1 for this card and 2 for the other.
    /// </summary>
    public void OnBuyHero1ButtonClicked()
    {
        Player player = GameManager.GetInstance().CurrentPlayer;
        if (player.MyCharacter.Count < player.MaxCharacterCount)
        {
            if (GameManager.GetInstance().CurrentPlayer.GuildCoin >= 100)
            {
                StartCoroutine(GameManager.GetInstance().BuyGuildHero(characterid, 1, BuyHero1After));
            }                   
            else
            {
                string nomoney = LocalizationX.instance.Get("NO_GUILDCOIN");
                GameLoadingPopupManager.Instance.ShowTip(nomoney, null, null, GameLoadingPopup.ButtonStyle.OK);
            }
        }
        else
        {
            // Both strings are fetched, but only boxLessT is shown.
            string boxLess = LocalizationX.instance.Get("boxLess");
            string boxLessT = LocalizationX.instance.Get("boxLessT");
            GameLoadingPopupManager.Instance.ShowTip(boxLessT, null, null, GameLoadingPopup.ButtonStyle.OK);
        }
    }
    /// <summary>
    /// Same flow as the first card, with a 500 guild-coin threshold and characterid2.
    /// </summary>
    public void OnBuyHero2ButtonClicked()
    {
        Player player = GameManager.GetInstance().CurrentPlayer;
        if (player.MyCharacter.Count < player.MaxCharacterCount)
        {
            if (GameManager.GetInstance().CurrentPlayer.GuildCoin >= 500)
            {
                StartCoroutine(GameManager.GetInstance().BuyGuildHero(characterid2, 2, BuyHero2After));
            }
            else
            {
                string nomoney = LocalizationX.instance.Get("NO_GUILDCOIN");
                GameLoadingPopupManager.Instance.ShowTip(nomoney, null, null, GameLoadingPopup.ButtonStyle.OK);
            }
        }
        else
        {
            string boxLess = LocalizationX.instance.Get("boxLess");
            string boxLessT = LocalizationX.instance.Get("boxLessT");
            GameLoadingPopupManager.Instance.ShowTip(boxLessT, null, null, GameLoadingPopup.ButtonStyle.OK);
        }
    }
}
