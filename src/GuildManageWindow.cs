/*
 * Runs the guild management screen: a page of member entries plus config and publish panels, with
 * one panel shown at a time. The member page is rebuilt from scratch each time. Old entries are
 * destroyed, GuildSystem resorts the members by title and returns one page through the by-ref
 * curPage and maxPage, and one template is spawned per member with a click callback. The grid then
 * reorders the entries with MemberCompareFunc. When a ruler clicks another member,
 * GuildManageMemberPopup opens, and its actions call back into ShowMemberWindow.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GuildManageWindow : GuildbaseUI
{
	/// <summary>
	/// Indexed by casting EGuildManageWindow, so the enum values must match the order of the three
	/// panels assigned here.
	/// </summary>
	public GuildbaseUI[] mWindows = new GuildbaseUI[3];

	public GameObject itemGrid;

	public UILabel pageLabel;

	public UIInput jumpComponent;

	private GuildMember curMember;

	/// <summary>
	/// Pages count from 1, and InitWindow resets to the first page each time the screen opens.
	/// </summary>
	private int curPage = 1;

	private int maxPage = 1;

	private void Start()
	{
	}

	private void Update()
	{
	}

	public void InitWindow()
	{
		this.curPage = 1;
		this.ShowMemberWindow();
	}

	public void HideWindow()
	{
		for (int i = 0; i < this.mWindows.Length; i++)
		{
			this.mWindows[i].SetVisible(false);
		}
	}

	public void ShowWindowByType(EGuildManageWindow windowtype)
	{
		for (int i = 0; i < this.mWindows.Length; i++)
		{
			// Only currently active panels are hidden before the requested one is shown.
			if (this.mWindows[i].gameObject.activeSelf)
			{
				this.mWindows[i].SetVisible(false);
			}
		}
		// The cast is used directly as an index, so a value outside 0 to 2 throws
		// IndexOutOfRangeException.
		this.mWindows[(int)windowtype].SetVisible(true);
	}

	public void ShowMemberWindow()
	{
		this.ShowWindowByType(EGuildManageWindow.MemberList);
		this.CreateItems();
	}

	public void ShowConfigWindow()
	{
		this.ShowWindowByType(EGuildManageWindow.ConfigPanel);
		// Member entries are destroyed when switching to config, but left in place when switching
		// to publish.
		this.DestroyItems();
		GuildConfigPanel componentInChildren = base.GetComponentInChildren<GuildConfigPanel>();
		componentInChildren.InitWindow();
	}

	public void ShowPublishWindow()
	{
		this.ShowWindowByType(EGuildManageWindow.Publish);
		GuildPublishWindow componentInChildren = base.GetComponentInChildren<GuildPublishWindow>();
		componentInChildren.InitWindow();
	}

	public void LoadMember()
	{
	}

	private GuildMemberTemplate CreateItem(GuildMember member)
	{
		GameObject gameObject = UISystem.Instance.LoadUIPrefab("member", this.itemGrid, "UIPrefabs/GuildMemberTemplate");
		GuildMemberTemplate component = gameObject.GetComponent<GuildMemberTemplate>();
		// Passing true shows this week's rank and liveness rather than the previous figures.
		component.SetMember(member, true);
		component.BindEventCallback(new EventDelegate.Callback(this.OnMemberClicked));
		return component;
	}

	private void CreateItems()
	{
		UnityEngine.Debug.Log("GuildManageWindow.CreateItems");
		this.DestroyItems();
		GuildSystem.Instance.ResortMemberByTitle();
		// Both page values are passed by ref, so the label and jump field below show whatever
		// SelectMembers leaves in them.
		List<GuildMember> list = GuildSystem.Instance.SelectMembers(true, ref this.curPage, ref this.maxPage);
		for (int i = 0; i < list.Count; i++)
		{
			this.CreateItem(list[i]);
		}
		this.SetPageLabel(this.curPage, this.maxPage);
		this.jumpComponent.value = this.curPage.ToString();
		UIScrollView componentInChildren = base.gameObject.GetComponentInChildren<UIScrollView>();
		componentInChildren.ResetPosition();
		UIGrid component = this.itemGrid.GetComponent<UIGrid>();
		// Setting the custom sort and flagging repositionNow makes the grid reorder the new
		// children with MemberCompareFunc.
		component.onCustomSort = new BetterList<Transform>.CompareFunc(this.MemberCompareFunc);
		component.repositionNow = true;
	}

	private int MemberCompareFunc(Transform l, Transform r)
	{
		GuildMemberTemplate component = l.gameObject.GetComponent<GuildMemberTemplate>();
		GuildMemberTemplate component2 = r.gameObject.GetComponent<GuildMemberTemplate>();
		if (component.GetMember() == null || component2.GetMember() == null)
		{
			return 0;
		}
		// Equal titles sort by level ascending: levels 10 and 25 give -15, placing the level-10
		// entry first.
		if (component.GetMember().Title == component2.GetMember().Title)
		{
			return component.GetMember().Level - component2.GetMember().Level;
		}
		// Different titles sort by title value descending: left 2 and right 0 give -2, so the
		// higher title comes first.
		return -(int)component.GetMember().Title + (int)component2.GetMember().Title;
	}

	private void DestroyItems()
	{
		UISystem.Instance.DestroyUIPrefabsInChildren(this.itemGrid.transform);
	}

	public void OnMemberClicked()
	{
		UnityEngine.Debug.Log("GuildManageWindow.OnMemberClicked");
		GuildMemberTemplate component = UIEventTrigger.current.gameObject.GetComponent<GuildMemberTemplate>();
		this.curMember = component.GetMember();
		Player currentPlayer = GameManager.GetInstance().CurrentPlayer;
		// Clicking your own entry does nothing, and neither does a click from a member who is not
		// a ruler.
		if (this.curMember.PlayerId == currentPlayer.PlayerId)
		{
			return;
		}
		GuildMember member = GuildSystem.Instance.GetMember(currentPlayer.PlayerId);
		if (!member.IsRuler())
		{
			return;
		}
		GameObject gameObject = UISystem.Instance.LoadUIPrefab("MemberPopup", base.gameObject, "UIPrefabs/GuildManageMemberPopup");
		GuildManageMemberPopup component2 = gameObject.GetComponent<GuildManageMemberPopup>();
		component2.SetMember(this.curMember);
	}

	public void OnLeftButtonClicked()
	{
		this.curPage--;
		// Clamped at 1, so on page 1 the result stays 1; the right button applies no upper clamp
		// here.
		this.curPage = Mathf.Max(1, this.curPage);
		this.ShowMemberWindow();
	}

	public void OnRightButtonClicked()
	{
		this.curPage++;
		this.ShowMemberWindow();
	}

	private void SetPageLabel(int page, int maxpage)
	{
		this.pageLabel.text = string.Format("{0}/{1}", page, maxpage);
	}

	public void OnJumpButtonClicked()
	{
		if (this.jumpComponent.value.Equals(string.Empty))
		{
			return;
		}
		int page = 0;
		// Empty or non-numeric input is ignored; any parsed integer, including 0 or negatives, is
		// passed on unchanged.
		if (!int.TryParse(this.jumpComponent.value, out page))
		{
			return;
		}
		this.curPage = page;
		this.ShowMemberWindow();
	}
}
