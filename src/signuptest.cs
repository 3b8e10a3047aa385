/*
 * On each F1 release, creates a Player once with HalfYear1 tasks, saves the daily task flag for a
 * fixed time and opens SignUpDayUI for that day.
 */
using UnityEngine;

public class signuptest : MonoBehaviour {
	public SignUpDayUI signupui;

	/// <summary>
	/// Captured once when the component is created, so every F1 press uses this same time.
	/// </summary>
	System.DateTime datete = System.DateTime.Now;

	private Player player;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetKeyUp(KeyCode.F1)) {
			if (player==null) {
				player = new Player();
				player.MonthTaskType = TaskCategory.HalfYear1;
				GameManager.GetInstance().CurrentPlayer = player;
			}
			player.SaveDailyTaskFlag(datete);

			GameObject signupGameObject = UISystem.Instance.LoadUIPrefab(string.Empty, gameObject, "UIPrefabs/SignUpDayUI");
			signupui = signupGameObject.GetComponent<SignUpDayUI>();
			signupui.SetDaySigns(datete);
		}
	}
}
