/*
 * Debug console. On submit it splits the input on spaces and handles "addcard <id> [level]". That
 * command builds a new TeamCharacter for the current player and saves it through GameManager's
 * coroutine, whose callback reports the outcome. Any other command is ignored.
 */
using UnityEngine;

public class CommandInput : MonoBehaviour {
	
	public UIInput commandInput;
	
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	public void OnSubmit()
	{
		string input = commandInput.value;
		Debug.Log("OnSubmit " + commandInput.value);
		if(input == null || input.Length == 0)		return;
		// RemoveEmptyEntries lets repeated spaces through, so "addcard  101" still gives two
		// items.
		string[] commanditem = input.Split(new char[]{' '}, System.StringSplitOptions.RemoveEmptyEntries);
		if(commanditem.Length == 0)		return;
		string command = commanditem[0];
		if(command == "addcard")
		{
			if(commanditem.Length < 2)		return;
			// int.Parse throws on non-numeric text, which ends the handler at this point.
			int param1 = int.Parse(commanditem[1]);
			Debug.Log(param1);
			
			NetSystem.Message netmsg = new NetSystem.Message();
			TeamCharacter newcard = new TeamCharacter(GameManager.GetInstance().CharacterContainer.GetCharacter(param1, 1));
			newcard.PlayerId = GameManager.GetInstance().CurrentPlayer.PlayerId;
			newcard.ObtainDate = ServerTime.GetNewTime().Now;
			if(commanditem.Length >= 3)
			{
				int level = int.Parse(commanditem[2]);
				// The level is clamped to MaxLevel and Exp is set to match it. For example,
				// "addcard 101 99" with a MaxLevel of 60 gives level 60 and level 60's exp.
				newcard.Level = Mathf.Min(level, newcard.MaxLevel);
				newcard.Exp = newcard.GetLevelExp(newcard.Level);
			}
			netmsg.SetData(newcard);
			StartCoroutine(GameManager.GetInstance().SaveTeamCharacterNew(netmsg, SaveTeamCharacterAfter, false));
		}
	}
	
	void SaveTeamCharacterAfter(NetSystem.Message netmsg)
	{
		if(netmsg.State == NetSystem.Message.EState.NetOK)
		{
			GameLoadingPopupManager.Instance.ShowTip("GET CARD " + netmsg.GetData<TeamCharacter>().CharacterId);
			// On success the bag is reopened in Sell mode, which rebuilds the grid and shows the
			// new card.
			PocketUI.Instance.ShowBagSell();
		}
		else
		{
			GameLoadingPopupManager.Instance.ShowTip("NET_ERROR_TIP");
		}
	}
}
