/*
 * Shows a tutorial mask around a source GameObject. OutlightHoleArea hides any previous mask,
 * stores the target and guard mode, shows the mask, lifts the target's UIPanel above it, builds
 * the outline through UITools and stores the click callback. Clicks on the outline pieces reach
 * OnWrapAreaClicked, which asks CouldReact whether the current GuardType lets that piece respond,
 * then hides the mask and runs the callback. SetVisible pairs showing and hiding the mask with
 * raising and restoring the target's panel.
 */
using UnityEngine;


public class TutorialMask : MonoBehaviour {
	/// <summary>
	/// Decides which outline pieces accept clicks: Hole lets every piece but wrap_hole_middle
	/// react, Wrap only wrap_hole_middle, None every piece, and All none.
	/// </summary>
	public enum GuardType { 
		Hole,
		Wrap,
		All,
		None,
	}
	//outline graphic
	public GameObject mBackgroundPrefab;

	GameObject mSrcTarget;
	GameObject mDesTarget;

	public TutorialTipFrame mTipFrame;

	GuardType guardType = GuardType.None;
	
	/// <summary>
	/// Write-only; OutlightHoleArea overwrites mWrapCallback on each call, so a value set here
	/// before that call is lost.
	/// </summary>
	public EventDelegate.Callback callback
	{
		set {
			mWrapCallback = value;
		}
	}
	
	EventDelegate.Callback mWrapCallback;

	void Start () 
	{
	
	}
	
	void Update () 
	{
	
	}
	
	//============================================================================================================================================
	//Problem one : when our hero UI button was invoked, it overlaped the tutorial panel. Debuging don't Find any problem, depth and sort value are all correct.
	//Solution: We just force finding the HeroPanel, disable and enable, then it works well. Nobody knows why.
	//============================================================================================================================================
	private bool TutToggleOn = false;
	/// <summary>
	/// Records whether the target already had a UIPanel, which decides whether turning off restores
	/// the saved depth and sort order or destroys the added panel.
	/// </summary>
	private bool TutPanelExist = false;
	private UIPanel TutPanel = null;
	private int TutOriginalDepth;
	private int TutOriginalSortOrder;
	private BoxCollider TutBoxCol = null;
	private bool TutBoxChange = false;
	
	/// <summary>
	/// Does nothing but log unless a panel is currently raised; after it runs, the raised state is
	/// cleared so ToggleTutorialDepthOn can raise a new one.
	/// </summary>
	public void ToggleTutorialDepthOff()
	{
		if(TutToggleOn && TutPanel != null)
		{
			Debug.Log("TutPanel: Toggle off - " + TutPanel.gameObject.name);
			if(TutPanelExist) 
			{
				Debug.Log("TutPanel(off): panel existed, restoring settings");
				TutPanel.depth = TutOriginalDepth;
				TutPanel.sortingOrder = TutOriginalSortOrder;
				// The saved values go back to these defaults so they are not reused for the next
				// target.
				TutOriginalDepth = 1;
				TutOriginalSortOrder = 0;
			} 
			else 
			{
				Debug.Log("TutPanel(off): panel didn't exist, destroying panel");
				// This UIPanel was added by ToggleTutorialDepthOn, so it is removed at once rather
				// than left on the target.
				DestroyImmediate(TutPanel);
				bool isNull = (TutPanel == null);
				Debug.Log("TutPanel(Off): Just destroyed panel. is null " + isNull);
			}
			
			Debug.Log("TutPanel(off): reset values");
			TutToggleOn = false;
			TutPanelExist = false;
			TutPanel = null;
			TutBoxCol = null;
			TutBoxChange = false;
		}
		else
		{
			Debug.Log("TutToggleOn: " + TutToggleOn);
			bool isNull = (TutPanel == null);
			Debug.Log("TutPanel is null: " + isNull);
		}
	}
	
	/// <summary>
	/// Restores any earlier target first, then raises go's panel to depth 40 and sorting order 20,
	/// above the 25 and 4 that OutlightHoleArea gives the mask's panel; a panel is added when go
	/// has none.
	/// </summary>
	void ToggleTutorialDepthOn (GameObject go)
	{
		Debug.Log("TutPanel: ensure toggled off");
		ToggleTutorialDepthOff();
		// Still true only when the earlier panel reference was null, in which case the off call
		// changed nothing and go is left as it is.
		if(TutToggleOn == false)
		{
			Debug.Log("TutPanel: Toggle on - " + go.name);
			TutPanel = go.GetComponent<UIPanel>();
			TutBoxCol = go.GetComponent<BoxCollider>();
			if(TutBoxCol == null)
			{
				TutBoxCol = go.GetComponentInChildren<BoxCollider>();
			}
			if(TutPanel == null)
			{
				Debug.Log("TutPanel(on): doesn't have panel, creating");
				TutPanelExist = false;
				TutPanel = NGUITools.AddMissingComponent<UIPanel>(go);
			}
			else
			{
				Debug.Log("TutPanel(on): has panel saving settings");
				TutPanelExist = true;
				TutOriginalDepth = TutPanel.depth;
				TutOriginalSortOrder = TutPanel.sortingOrder;
			}
			
			Debug.Log("TutPanel(on): setting new values");
			TutPanel.depth = 40;
			TutPanel.sortingOrder = 20;
			
			go.SetActive(false);
			go.SetActive(true);
			TutToggleOn = true;
		}
		else
		{
			Debug.Log("Tutpanel: Panel already on");
		}
	}
	//Problem solved
	//============================================================================================================================================


	public void OnWrapAreaClicked()
	{
		// Hiding first restores the target's panel before the callback runs.
		if( mWrapCallback != null && CouldReact() )
		{
			SetVisible(false);
			mWrapCallback();
		}
	}


	/// <summary>
	/// Reads the name of the object whose UIEventTrigger fired; objects without wrap_hole_ in their
	/// name never react. For example, with GuardType.Hole a click on wrap_hole_middle returns false
	/// and a click on any other wrap_hole_ piece returns true.
	/// </summary>
	public bool CouldReact()
	{
		string name = UIEventTrigger.current.gameObject.name;	
		if( !name.Contains("wrap_hole_") )
			return false;
		
		
		if( guardType == GuardType.All )
		{
			return false;
		}
		else if( guardType == GuardType.None )
		{
			return true;
		}
		else if( name != "wrap_hole_middle" && guardType == GuardType.Hole )
		{
			return true;
		}
		else if( name == "wrap_hole_middle" && guardType == GuardType.Wrap )
		{
			return true;
		}
		
		return false;
	}
	
	
	
	//animation related stuff
	public void SetTipFrame(GameObject target, Transform rootTransform, bool considerInactive)
	{
		mTipFrame.AttachTo(target, rootTransform, considerInactive);
	}

	/// <summary>
	/// Returns early when the active state already matches, so the panel is not raised or restored
	/// twice.
	/// </summary>
	public void SetVisible(bool visible_) 
	{
		if (gameObject.activeSelf == visible_)
						return;
	
	//toggle depths of the target

	gameObject.SetActive (visible_);
		// Showing raises the panel of mSrcTarget, so mSrcTarget must be assigned before
		// SetVisible(true).
		if (visible_) {
						ToggleTutorialDepthOn (mSrcTarget);
				} else {
						ToggleTutorialDepthOff ();
				}


		// The tip frame is hidden on every change; OutlightHoleArea shows it again afterwards when
		// showFrame is set.
		mTipFrame.SetVisible(false);
    }
	
	//wrap an area with image, area will mute input, and when click, mTipFrame will play animation
	//callback will be executed after key frame animation finished

	public void WrapHoleArea(GameObject srctarget,GameObject destarget, int depth, float colqueue, bool considerInactive, EventDelegate.Callback callback = null , GuardType guardtype_ = GuardType.All, bool showFrame = false)
	{
		// Forwards to OutlightHoleArea with the argument order changed; with the default
		// GuardType.All, CouldReact rejects every click, so OnWrapAreaClicked never runs the
		// callback.
		OutlightHoleArea(srctarget, colqueue, considerInactive, callback, showFrame, guardtype_);
	}
	public void WrapHoleArea(GameObject srctarget, int depth, float colqueue, bool considerInactive, EventDelegate.Callback callback = null , GuardType guardtype_ = GuardType.All, bool showFrame = false)
	{
		OutlightHoleArea(srctarget, colqueue, considerInactive, callback, showFrame, guardtype_);
	}
	public void OutlightHoleArea(GameObject srctarget,float colqueue, bool considerInactive, EventDelegate.Callback callback = null , bool showFrame = false, GuardType guardtype_ = GuardType.All)
	{
		// Hiding first restores the panel of the previous target while mSrcTarget still refers to
		// it.
		SetVisible(false);
	
		mSrcTarget = srctarget;
		mDesTarget = this.gameObject;
	
		//set depth
		UIPanel parent = NGUITools.FindInParents<UIPanel>(mDesTarget);
		UIPanel source = NGUITools.FindInParents<UIPanel>(mSrcTarget);

		guardType = guardtype_;
		// Shown only after guardType and mSrcTarget are set, so the new target's panel is the one
		// raised.
		SetVisible(true);
		// The mask's own panel sits at depth 25 and sorting order 4, below the 40 and 20 given to
		// the target.
		parent.depth = 25;
		parent.sortingOrder = 4;
		
		//find the minimum widget depth of target area
		UIWidget[] widgets = srctarget.GetComponentsInChildren<UIWidget>();
		// Starts at zero, so the result is never above 0: widget depths 3 and 5 give 0, and the
		// outline is then built at depth -1.
		int depth = 0;
		foreach( UIWidget wg in widgets )
		{
			depth = Mathf.Min(wg.depth, depth);
		}
		
		//find the minimum z value of all boxcols of target area
		BoxCollider[] cols = srctarget.GetComponentsInChildren<BoxCollider>();
		float zValue = 0.0f;
		foreach( BoxCollider col in cols )
		{
			zValue = Mathf.Min (colqueue,col.center.z);
		}
	
		GameObject[] go = UITools.OutlightHoleArea(mSrcTarget, mDesTarget, mBackgroundPrefab, depth-1, zValue-1, considerInactive);
		if (showFrame)
        {
			mTipFrame.SetVisible(true);
			mTipFrame.AttachTo(srctarget, mDesTarget.transform, considerInactive);
		}
		
		// Set last, replacing any callback given through the callback property before this call.
		mWrapCallback = callback;
    }
	public void OutlightWrapAreaUnclicked(GameObject srctarget, float colqueue,bool considerInactive, EventDelegate.Callback callback = null)
	{
		// Same as OutlightHoleArea with no frame and GuardType.None, so every wrap_hole_ piece may
		// trigger the callback.
		OutlightHoleArea(srctarget, colqueue, considerInactive, callback, false, GuardType.None);
	}
}
