/*
 * Start screen for players with no guild, switching the guild window to its create or apply view.
 */
using UnityEngine;

public class GuildCreateOrApplyWindow : GuildbaseUI
{
	void Start () {
	
	}
	
	void Update () {
	
	}

	public void OnCreateGuildButtonClicked()
	{
		GuildWindow.Instance.ShowWindowByType(EGuildWindow.Create);
	}

	public void OnApplyGuildButtonClicked()
	{
		GuildWindow.Instance.ShowWindowByType (EGuildWindow.Apply);
		GuildWindow.Instance.GetWindow<GuildApplyWindow> ().InitWindow ();
	}
}
