/*
 * A settings menu switches among child screens by activating one entry of screenList and hiding
 * the rest, and each time it is enabled it returns to screen 0. Button handlers choose screen
 * indices. OnAccount chooses 4 when the player has no email, or else 8, where it also shows the
 * email. A password change checks the old and new inputs, stores the new hash on the current
 * player, saves through a coroutine, and then finishes in afterChangePW.
 */
using UnityEngine;
using System;
using System.Security;
using System.Security.Cryptography;
using Newtonsoft.Json;
public class otherMenu : BaseGUI {
	public GameObject[] screenList;
	public UIScrollBar scroll;
	/// <summary>
	/// These are indices into screenList; selectScreen is also called with 8 (the email view) and 9
	/// (the password form).
	/// </summary>
	private int SCREEN_STRATEGY = 0;
	private int SCREEN_ANNOUN = 1;
	private int SCREEN_SETUP = 2;
	private int SCREEN_MAP = 3;
	private int SCREEN_ACCOUNT = 4;
	private int SCREEN_HELP = 5;
	private int SCREEN_DEVELEPMENT = 6;
	private int SCREEN_AGREENMENT = 7;
	public UILabel _emailTxt;
	public MainMenu _parent;
	public GameObject[] _hitTxt_changePW; 
	public UIInput originInput;
	public UIInput newInput;
	public UIInput confirmInput;
		
		
	// Use this for initialization
	void Start ()
    {
        StartCoroutine(webTime.GetTime());
        
	}

    void OnDisable()
    {
        Debug.Log("OnDisable");
    }

	void OnEnable()
	{
		selectScreen( SCREEN_STRATEGY );
		Debug.Log("OnEnable");
	}
	
	// Update is called once per frame
	void Update ()
    {
		
	}
	
	/// <summary>
	/// Every screen is hidden first, so an out-of-range index leaves all of them hidden; for
	/// example, index 9 with eight screens shows none.
	/// </summary>
	void selectScreen( int index )
	{
		for(int i=0; i < screenList.Length; i++)
		{
			screenList[i].SetActive( false );
		}
		
		if( index < 0 || index >= screenList.Length )
			return;
		
		screenList[ index ].SetActive( true );
	}
	
	
	void OnAnnouncement()
	{
		selectScreen( SCREEN_ANNOUN );
	}
	
	void OnSetUp()
	{
		selectScreen( SCREEN_SETUP );
	}
	
	void OnMap()
	{
		selectScreen( SCREEN_MAP );
	}
	void OnAccount()
	{
        if (gameManager.CurrentPlayer.Email == string.Empty)
        {
            selectScreen(SCREEN_ACCOUNT);
        }
        else
        {
            selectScreen(8);
            _emailTxt.text = gameManager.CurrentPlayer.Email;
            
        }
	}
	void OnHelp()
	{
		selectScreen( SCREEN_HELP );
	}
	
	
	void OnDevelement()
	{
		selectScreen( SCREEN_DEVELEPMENT );
	}
	
	void OnAgreement()
	{
		selectScreen( SCREEN_AGREENMENT );
	}
	
	public void OnBack()
	{
		selectScreen(SCREEN_STRATEGY);
	}
	void OnSignOut()
	{
		_parent.OnSignOut();
	}
    void changPassword()
    {
        Debug.Log("changPassword");
   selectScreen(9);
    }
    void onChangPassword()
    {
        Debug.Log("onChangPassword");
        
        // The stored password is compared as a hash, so the typed original goes through
        // Utils.GetMd5Hash and is then compared ignoring case.
        string yanzhenma=Utils.GetMd5Hash(originInput.value);
        if (!yanzhenma.Equals(gameManager.CurrentPlayer.Password, System.StringComparison.CurrentCultureIgnoreCase))
        {
            showChangePWhit(2);
            return;
        }
        if (newInput.value != confirmInput.value)
        {
            showChangePWhit(1);
            return;
        }
        // Passing -1 matches no hint index, so all hints are hidden before saving.
        showChangePWhit(-1);
        string newPasswd = newInput.value;
        newPasswd = Utils.GetMd5Hash(newPasswd);
        gameManager.CurrentPlayer.Password = newPasswd;
        StartCoroutine(gameManager.SavePlayer(gameManager.CurrentPlayer, false, afterChangePW));
    }
    private void afterChangePW()
    {
        // It registers itself as the loading popup's retry action and acts only once
        // gameManager.Process is empty.
        _parent.loadingPopup.retryFunc = afterChangePW;
        if (gameManager.Process.Count == 0)
        {
             _parent.loadingPopup.Hide();

            if (gameManager.errorCount == 0)
            {
                showChangePWhit(0);
                selectScreen(SCREEN_STRATEGY);
            }
            else
            {
                Debug.Log("errorCount"+gameManager.errorCount);
            }
        }
    }
    private void showChangePWhit(int id)
    {
    
        // This shows only the hint at index id; the callers use 0 for success, 1 for a new/confirm
        // mismatch and 2 for a wrong original.
        for (int i = 0; i < _hitTxt_changePW.Length;i++ )
        {
            _hitTxt_changePW[i].SetActive((i == id));
        }
    }
}
