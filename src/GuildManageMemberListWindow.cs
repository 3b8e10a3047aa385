/*
 * Manage-window panel class whose InitWindow is empty, so calling it has no effect.
 */
using UnityEngine;

public class GuildManageMemberListWindow : GuildbaseUI
{
	public void InitWindow()
	{
	}
}
