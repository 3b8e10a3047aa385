/*
 * Drives a popup that shows a loading panel, an error panel, a text tip or an item-image tip, each
 * with its own button row. ShowTip and ShowImageTip pick the panel and the buttons, and store the
 * confirm and cancel callbacks that OnTipConfirm and OnTipClose later run. Hiding the popup
 * deactivates its object, which fires OnDisable and destroys the object one second later.
 */
using UnityEngine;


public class GameLoadingPopup :MonoBehaviour{



	public enum PanelStyle{
		LOADING,
		Tip,
		ImageTip,
		ERROR,
	};
	public enum ButtonStyle{
		OK,
		OKCANCEL,
		NOTHING,
		OKBUY
	};
	
	public GameObject connectPanel;
	public GameObject errorPanel;
	public GameObject tipPanel;
	public GameObject imageTipPanel;
	
	public UILabel tipLabel;
	public  ItemDescTemplate itemDescTemplate;

	public GameObject buttonGrid;
	public GameObject buttonConfrim;
	public UILabel confirmLabel;
	public GameObject buttonClose;
	public UILabel cancelLabel;

	public UISprite alphaMask;
	
	SendNetMessageDelegate mInvoker;
	/// <summary>
	/// Each Show call replaces any pending callbacks, and the confirm and close handlers clear them
	/// after use.
	/// </summary>
	Utils.GeneralDelegate mTipConfirmCallback;
	Utils.GeneralDelegate mTipCancelCallback;
	
	// net message invoker
	public SendNetMessageDelegate NetInvoker{
		set{mInvoker = value;}
	}
	
	/// <summary>
	/// Keeps the popup alive across scene loads until the delayed destroy in OnDisable removes it.
	/// </summary>
	void Awake()
	{
		DontDestroyOnLoad(this);
	}
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Deactivation through SetVisible(false) also lands here, so each hide ends in destruction
	/// after one second.
	/// </summary>
	void OnDisable()
	{
		GameObject.Destroy(gameObject, 1f);
	}
	
	
	void SetVisible(bool enable_)
	{
		gameObject.SetActive(enable_);
	}
	
	public void Connect()
	{
		SetVisible(true);
		SetPanelStyle(PanelStyle.LOADING);
		SetButtonStyle(ButtonStyle.NOTHING);
	}
	
	/// <summary>
	/// Swaps panels and hides the buttons without changing visibility, so the error shows only if
	/// the popup is already active.
	/// </summary>
	public void Error()
	{
		SetPanelStyle(PanelStyle.ERROR);
		SetButtonStyle(ButtonStyle.NOTHING);
	}
	
	public void Disconnect()
	{
		SetVisible(false);
	}
	
	public void SetButtonStyle(ButtonStyle btnstyle)
	{
		if(btnstyle==ButtonStyle.NOTHING)
		{	
			buttonClose.SetActive(false);
			buttonConfrim.SetActive(false);
		}
		else if(btnstyle==ButtonStyle.OK)
		{
			buttonClose.SetActive(false);
			buttonConfrim.SetActive(true);
			confirmLabel.text=LocalizationX.instance.Get("ok");
		}
		else if(btnstyle==ButtonStyle.OKCANCEL)
		{
			buttonClose.SetActive(true);
			cancelLabel.text=LocalizationX.instance.Get("cancel");
			buttonConfrim.SetActive(true);
			confirmLabel.text=LocalizationX.instance.Get("ok");
		}
		else if(btnstyle==ButtonStyle.OKBUY)
		{
			buttonClose.SetActive(true);
			// In this style the second button, used as cancel in OKCANCEL, carries the buy text
			// instead.
			cancelLabel.text=LocalizationX.instance.Get("buy");
			buttonConfrim.SetActive(true);
			confirmLabel.text=LocalizationX.instance.Get("ok");
		}
			

		// Buttons are toggled one by one, so the grid is flagged to re-layout and close the gap a
		// hidden button leaves.
		buttonGrid.GetComponent<UIGrid>().repositionNow=true;		

	}

	public void SetPanelStyle( PanelStyle panelStyle )
	{
		// Each style shows only its own panel and hides every other panel.
		connectPanel.SetActive(panelStyle == PanelStyle.LOADING);
		errorPanel.SetActive( panelStyle == PanelStyle.ERROR );
		tipPanel.SetActive( panelStyle == PanelStyle.Tip );
		imageTipPanel.SetActive( panelStyle == PanelStyle.ImageTip );
	}
	
	public void ShowTip( string stext, Utils.GeneralDelegate okcallback = null, Utils.GeneralDelegate cancelcallback  = null,  ButtonStyle  btnstyle= ButtonStyle.OK)
	{


		SetPanelStyle( PanelStyle.Tip );	
		SetButtonStyle(btnstyle);	
		mTipConfirmCallback=okcallback;

		mTipCancelCallback=cancelcallback;
		tipLabel.text=stext;
	}
	
	public void ShowImageTip( EItemType itemtype ,int count, Utils.GeneralDelegate okcallback = null, Utils.GeneralDelegate cancelcallback  = null,  ButtonStyle  btnstyle= ButtonStyle.OK)
	{	
		SetPanelStyle( PanelStyle.ImageTip );		
		SetButtonStyle(btnstyle);
		
		itemDescTemplate.SetCoinOrDiamondItem(itemtype,count );
		mTipConfirmCallback=okcallback;
		mTipCancelCallback=cancelcallback;
	}
	public void ShowImageTip( Character card ,int count, Utils.GeneralDelegate okcallback = null, Utils.GeneralDelegate cancelcallback  = null,  ButtonStyle  btnstyle= ButtonStyle.OK)
	{	
		SetPanelStyle( PanelStyle.ImageTip );		
		SetButtonStyle(btnstyle);	

		itemDescTemplate.SetCardItem(card,count);
		mTipConfirmCallback=okcallback;
		mTipCancelCallback=cancelcallback;
	}


	public void OnTipConfirm()
	{

		// The callback is cleared whether or not it was set, so it cannot run a second time.
		if(mTipConfirmCallback!=null)
			mTipConfirmCallback();
			mTipConfirmCallback=null;

		SetVisible(false);
	}
	

	
	public void OnTipClose()
	{

		if(mTipCancelCallback!=null)
			mTipCancelCallback();
			mTipCancelCallback=null;
		
		
		SetVisible(false);
	}
	

	public void SetMaskAlpha(float value_)
	{
		alphaMask.alpha=value_;
	}






}
