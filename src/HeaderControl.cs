/*
 * Drives the top-of-screen player header: name, diamonds, coins, level, experience bar, stamina
 * and the day's word progress. Player data is loaded through GameManager.LoadPlayer1 with LoadHero
 * as the callback. Stamina is handled by a state machine fed with enter-game, per-frame update,
 * display, pause and resume events; the display and resume events carry this header. EnterStage
 * and LeaveStage slide the header between two positions with a TweenPosition, and the icon
 * handlers open the shop or the sign-up UI.
 */
using UnityEngine;
using NetSystem;

public class HeaderControl : MonoBehaviour
{


	public Vector3 position_inside = Vector3.zero;
	public Vector3 position_outside = new Vector3(0, 250, 0);
	
	public TweenPosition positionTween;
	
	public UILabel nameLabel;
	public UILabel diamondLabel;
	public UILabel coinLabel;
	public UILabel levelLabel;
	public UILabel expPercentLabel;
	public UILabel staminaLabel;
	public UILabel timerLabel;
	public UISprite expProgressSprite;
	public UISprite staProgressSprite;
	public UILabel wordProgressLabel;
	public SignUpDayUI signUpDayScript;
	
	/// <summary>
	/// Frame counter that Update uses to send the stamina display event only every 30th frame.
	/// </summary>
	private int iskipuirefresh = 0;
	private GameManager gameManager = GameManager.GetInstance();
	protected ServerTime webTime = ServerTime.GetNewTime();

    private StaminaCalcStateMachine staminaCalcStateMachine;

    private void Awake()
    {
		positionTween = gameObject.GetComponent<TweenPosition>();

        staminaCalcStateMachine = new StaminaCalcStateMachine();

        // The idle and main states share one global state, and the machine starts in the idle
        // state.
        StaminaCalcGlobalState globalState = new StaminaCalcGlobalState(null);
        StaminaCalcIdleState idleState = new StaminaCalcIdleState(globalState);
        StaminaCalcMainState mainState = new StaminaCalcMainState(globalState);

        staminaCalcStateMachine.Init(idleState);
	}
	
    private void Start()
    {
		DisplayPlayer();

        // The enter-game event is sent in Start, after Awake has built the state machine.
        staminaCalcStateMachine.ProcessEvent(new StaminaCalcOnEnterGameEvent());
	}
	
	public void SetSortOrder(int order) {
		UIPanel panel = gameObject.GetComponent<UIPanel>();
		if (panel == null) {
			return;
		}
		
		panel.sortingOrder = order;
	}

    public void SetVisible(bool visible_)
    {
        gameObject.SetActive(visible_);
    }

    private void Update()
    {
        // RealTime.deltaTime is passed on every frame, so stamina timing keeps advancing between
        // display refreshes.
        staminaCalcStateMachine.ProcessEvent(new UpdateEvent(RealTime.deltaTime));

		
		iskipuirefresh++;
		// The display event fires when the counter reaches 30, 60, 90 and so on, which is about
		// twice a second at 60 fps.
		if (iskipuirefresh % 30 == 0) {
            staminaCalcStateMachine.ProcessEvent(new StaminaCalcDisplayEvent(this));
		}
	}

    public void OnApplicationPause(bool pauseStatus)
    {
        // Unity calls this with true when the app is paused and with false when it comes back.
        if (pauseStatus)
        {
            staminaCalcStateMachine.ProcessEvent(new StaminaCalcOnPauseEvent());
        }
        else
        {
            staminaCalcStateMachine.ProcessEvent(new StaminaCalcOnResumeEvent(this));
        }
    }

    public void LoadHero()
    {
        Player player = gameManager.CurrentPlayer;
        // When a TempPlayer exists, its diamond count overwrites the current player's before the
        // labels are filled.
        if (gameManager.TempPlayer != null)
        {
            player.Diamond = gameManager.TempPlayer.Diamond;
        }

        nameLabel.text = player.Name;
        diamondLabel.text = player.Diamond.ToString();
        coinLabel.text = player.Coin.ToString();
        levelLabel.text = player.Level.ToString();

		PlayerLevel low = gameManager.PlayerLevelContainer.GetTotalBonus(player.Level);
		PlayerLevel hight = gameManager.PlayerLevelContainer.GetTotalBonus(player.Level + 1);
		PlayerLevel distance = hight.Distance(low);
		
		// Progress within the current level: with low.Exp 1000, distance.Exp 500 and player.Exp
		// 1200, the fill is 200/500 = 0.4.
		expProgressSprite.fillAmount = ((float)(player.Exp - low.Exp)) / ((float)distance.Exp);
        // The fill is scaled to percent, taken modulo 100 and rounded, so 0.4 shows as 40% and
        // 0.457 as 46%.
        expPercentLabel.text = Mathf.RoundToInt((expProgressSprite.fillAmount * 100) % 100) + "%";

		wordProgressLabel.text = WordScheduler.GetInstance().GetTodayProgress().ToString();
    }


	public void DisplayPlayer()
	{
		// Nothing loads until a player exists; LoadHero runs only as the LoadPlayer1 callback.
		if (gameManager == null || gameManager.CurrentPlayer == null)
		{
			return;
		}
		
		Player player = gameManager.CurrentPlayer;

		StartCoroutine(gameManager.LoadPlayer1(player.PlayerId, LoadHero));
	}
	
	public void SetStaminaRefreshTime(int seconds)
	{
		// For example, 125 seconds shows as 2:05, and the bar fill becomes 125/300 ≈ 0.42.
		int min = seconds / 60;
		int sec = seconds % 60;
		timerLabel.text = string.Format("{0}:{1:D2}", min, sec);
		
		bool needCountDown = gameManager.CurrentPlayer.CurrentStamina < gameManager.CurrentPlayer.Stamina;
		
		// The timer label and bar only count down while current stamina is below the maximum.
		// Otherwise the label is hidden and the bar is emptied.
		timerLabel.gameObject.SetActive(needCountDown);
		//5 minutes max
		staProgressSprite.fillAmount = seconds / 300f;
		//reset to zero if stamina is not a problem to fill the whole progress-bar
		if (!needCountDown) {
			staProgressSprite.fillAmount = 0;
		}
	}
	
	public void SetStamina(int current, int max)
	{
		staminaLabel.text = string.Format("{0:d}/{1}", current, max);
	}
	
	public void EnterStage()
	{
		// The position is snapped to the start point before the tween is reset and replayed, so
		// the slide begins there even if an earlier tween stopped mid-way.
		transform.position = position_outside;
		positionTween.ResetToBeginning();
		positionTween.to = position_inside;
		positionTween.from = position_outside;
		positionTween.PlayForward();
	}
	
	public void LeaveStage()
	{
		transform.position = position_inside;
		positionTween.ResetToBeginning();
		positionTween.from = position_inside;
		positionTween.to = position_outside;
		positionTween.PlayForward();
	}
	
	
	public void OnDiamondIconClicked()
	{
		// Both currency icons switch MainMenu to screen 3 and then pick a tab on the shop screen's
		// ShopMenu.
		MainMenu.instance.ShowSelectScreen(3);
		ShopMenu shopMenuScript = MainMenu.instance.shopScreen.GetComponent<ShopMenu>();
		shopMenuScript.OnMasonry();
	}
	
	public void OnGoldIconClicked()
	{
		MainMenu.instance.ShowSelectScreen(3);
		ShopMenu shopScript = MainMenu.instance.shopScreen.GetComponent<ShopMenu>();
		shopScript.OnIapTab();
	}
	
	public void OnTodayWordsClicked()
	{
		UICamera parent = GameObject.FindObjectOfType(typeof(UICamera)) as UICamera;
		// The sign-up UI is loaded under the first UICamera found; if the prefab has no
		// SignUpDayUI, the click does nothing more.
		GameObject signupday = UISystem.Instance.LoadUIPrefab("SignUpDayUI", parent.gameObject, "UIPrefabs/SignUpDayUI");
		var sign = signupday.GetComponent<SignUpDayUI>();
		if (sign == null) {
			return;
		}
		Debug.Log("OnTodayWordsClicked");
		sign.SetVisible(true);
		sign.SetDaySigns(ServerTime.GetNewTime().Now);
		sign.SetCompletedDaysLabel();
	}






    public void LoadServerTime()
    {
        GameLoadingPopupManager.Instance.ShowLoadingPopup();
        // The loading popup stays up until LoadServerTimeAfter runs.
        StartCoroutine(GameManager.GetInstance().LoadServerTime(LoadServerTimeAfter));
    }

    private void LoadServerTimeAfter(NetSystem.Message netmsg)
    {
        if (netmsg.State == NetSystem.Message.EState.NetOK)
        {
			GameLoadingPopupManager.Instance.HideLoadingPopup();

            // The machine gets the pause-to-resume event only after a successful server time
            // fetch.
            staminaCalcStateMachine.ProcessEvent(new StaminaCalcPauseToResumeEvent());
        }
        else
        {
            // On failure the tip's callback is LoadServerTime, so confirming retries the whole
            // request.
            GameLoadingPopupManager.Instance.ShowTip(LocalizationX.instance.Get("NET_ERROR_TIP"), LoadServerTime
                , null, GameLoadingPopup.ButtonStyle.OK);
        }
    }
}
