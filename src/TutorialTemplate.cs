/*
 * Runs a tutorial overlay made of a full-screen mask sized to the UI camera, a dialog whose height
 * is set by setPos, and one highlighted target. The target is lifted above the mask by giving it a
 * UIPanel with raised depth and sorting order. ToggleTargetOn saves the target's panel and
 * collider state and ToggleTargetOff restores it, and each new target first clears the previous
 * one. The outline and arrow read the current target, so they are used after ToggleTargetOn.
 * Clicks on the mask or on the target advance the tutorial through TutorialSystem, depending on
 * CanContinueAnywhere.
 */
using UnityEngine;
using System.Collections;

public class TutorialTemplate : MonoBehaviour
{
    public UISprite backMask;
    public GameObject maskArea;
    public GameObject dialogArea;
    public UILabel dialogLabel;
    public GameObject modelSoldier;
    public PointerArrow arrow;
    public TutorialTipFrame targetOutline;
    public GameObject dragAnimObj;
    public GameObject specialBackground;
    /// <summary>
    /// When true, mask clicks advance the tutorial and the target's colliders are switched off;
    /// when false, only a click on the target advances. ToggleTargetOn reads it to choose its mode,
    /// so set it before calling that.
    /// </summary>
    public bool CanContinueAnywhere = true;

    /// <summary>
    /// The highlighted object, set by ToggleTargetOn and cleared by ToggleTargetOff.
    /// </summary>
    private GameObject targetGO;
    /// <summary>
    /// True while a target is highlighted; ToggleTargetOff does nothing unless it is set.
    /// </summary>
    private bool TutToggleOn;
    /// <summary>
    /// Whether the target already had a UIPanel: if so its depth and sorting order are restored
    /// later, otherwise the added panel is destroyed.
    /// </summary>
    private bool TutPanelExist;
    private UIPanel TutPanel;
    private int TutOriginalDepth = 0;
    private int TutOriginalSortOrder = 0;
    private BoxCollider TutBoxCol = null;
    /// <summary>
    /// Whether TutBoxCols, the colliders gathered under the target, is in use instead of the single
    /// TutBoxCol.
    /// </summary>
    private bool hasChildren = false;
    private BoxCollider[] TutBoxCols = null;
    /// <summary>
    /// Set when ToggleTargetOn disabled colliders, so ToggleTargetOff turns them back on.
    /// </summary>
    private bool TutBoxChange = false;
    /// <summary>
    /// Set when a UIEventTrigger had to be added to a collider's object, so toggle off destroys it
    /// again.
    /// </summary>
    private bool newTriggerComponent;
    
    public static TutorialTemplate instance;
    
    /// <summary>
    /// Values are local y positions for dialogArea, used by setPos; for example bottom puts the
    /// dialog at y = -280.
    /// </summary>
    public enum position
    {
        Top = 340, //higher
        middleTop = 140,
        middle = 0,
        middleBottom = -100,
        bottom = -280, //lower
    }
    public enum other
    {
        dragAnim,
        specialBack
    }
    /// <summary>
    /// dragAnim only shows the drag animation; specialBack swaps the mask for specialBackground,
    /// which OnOtherAreaClicked also accepts as a place to click to continue.
    /// </summary>
    public void enableOther(other option)
    {
        if (option == other.dragAnim)
        {
            dragAnimObj.SetActive(true);
        }
        if (option == other.specialBack)
        {
            maskArea.SetActive(false);
            specialBackground.SetActive(true);
        }
    }
    
    IEnumerator fixScreenAfterFrame()
    {
        // Waits until the end of the current frame, then resizes the mask.
        yield return new WaitForEndOfFrame();
        FixScreen();
    }
    public void ForceFixScreen()
    {
        // Started by name, so this string must match the coroutine's method name.
        StartCoroutine("fixScreenAfterFrame");
    }

    public void setPos(position pos = position.middleBottom)
    {
        dialogArea.transform.localPosition = new Vector3(0, (int)pos, 0);
    }
    public void setPos(float pos)
    {
        dialogArea.transform.localPosition = new Vector3(0, pos, 0);//TutorialPosition (y) offset.
    }
    public void setMaskAlpha(float alpha)
    {
        backMask.alpha = alpha;
    }

    void Start()
    {
        // Registers itself with TutorialSystem, then sizes the mask to the screen.
        TutorialSystem.TutorialTemplate = this;
        FixScreen();
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void SetVisible(bool bvisible)
    {
        gameObject.SetActive(bvisible);
    }

    public void TargetOutline(bool ConsiderInactive_)
    {
        // Frames the current target, so ToggleTargetOn must come first; targetGO is null before it
        // and after ToggleTargetOff.
        targetOutline.AttachTo(targetGO, transform.root, ConsiderInactive_);
        targetOutline.gameObject.SetActive(true);
    }
    //ABOVE/BELLOW definition
    public void TargetArrow(bool ConsiderInactive_, PointerArrow.AboveBellow above_, int offset = 0)
    {
        // The arrow is placed and shown only at the end of the frame, by YieldArrowImpl.
        StartCoroutine(YieldArrowImpl(ConsiderInactive_, above_, offset));
    }

    IEnumerator YieldArrowImpl(bool ConsiderInactive_, PointerArrow.AboveBellow above_, int offset)
    {
        yield return new WaitForEndOfFrame();
        // targetGO is read after the wait, so a target switched later in the same frame is the one
        // pointed at.
        arrow.pointAtTarget(targetGO, transform.root, ConsiderInactive_, above_, offset);
        arrow.gameObject.SetActive(true);
    }

    public void ToNextTutorial()
    {
        Debug.Log("TutTemplate: Going to next tutorial");
        TutorialSystem.Instance.ProcessEvent(new ToTutorialNextEvent());
    }

    public void MoveToFront(GameObject srcObject, int paneldepth, int sortorder)
    {
    }
    public void MoveToBack(GameObject srcObject, int paneldepth, int sortorder)
    {
    }

    public void FixScreen()
    {
        // Uses the first UICamera found; the screen's corners at its near plane are mapped into
        // backMask's parent space to get the visible area in UI units.
        UICamera uicam = (UICamera)FindObjectOfType(typeof(UICamera));
        Camera cam = uicam.GetComponent<Camera>();

        // Screen space corner points in world space
        Vector3 scrnMin = cam.ViewportToWorldPoint(new Vector3(0f, 0f, cam.nearClipPlane));
        Vector3 scrnMax = cam.ViewportToWorldPoint(new Vector3(1f, 1f, cam.nearClipPlane));
        // Convert points to backMask coordinate
        scrnMin = backMask.transform.parent.InverseTransformPoint(scrnMin);
        scrnMax = backMask.transform.parent.InverseTransformPoint(scrnMax);
        // Calculate size
        int w = Mathf.Abs((int)scrnMax.x - (int)scrnMin.x);
        int h = Mathf.Abs((int)scrnMin.y - (int)scrnMax.y);

        backMask.SetDimensions(w + 2, h + 2);
        // Refits maskArea's collider to its widget after the resize.
        NGUITools.UpdateWidgetCollider(maskArea); //this updates the collider I think
    }

    public void SetDialog(string dialogtext)
    {
        dialogLabel.text = dialogtext;
    }
    public void ConinueOnAnywhereClick(bool CanContinueAnyWhere_ = true)
    {
        // Takes effect on the next ToggleTargetOn, which picks between disabling and hooking the
        // target's colliders.
        CanContinueAnywhere = CanContinueAnyWhere_;
    }
    public void OnTargetClicked()
    {
        Debug.Log("tutTemplate: target clicked");
        GameObject go = UIEventTrigger.current.gameObject;

        // Only hooked to the target's triggers when CanContinueAnywhere was false at toggle on;
        // the check is made again here in case the flag changed since.
        if (!CanContinueAnywhere)
        {
            ToNextTutorial();
        }
    }
    public void OnOtherAreaClicked()
    {
        // Must be invoked from a UIEventTrigger callback, since it reads UIEventTrigger.current.
        Debug.Log("tutTemplate: Other area clicked: " + UIEventTrigger.current.gameObject.name);
        GameObject go = UIEventTrigger.current.gameObject;
        // Only the mask or the special background counts as a continue click.
        if (go.Equals(maskArea) || go.Equals(specialBackground))
        {
            if (CanContinueAnywhere)
            {
                ToNextTutorial();
            }
        }
    }
    public void ToggleTargetOn(string targetName, bool children = false)
    {
        // GameObject.Find only finds active objects; if none matches, nothing changes and any
        // current target stays highlighted.
        GameObject targetgo = GameObject.Find(targetName);
        if(targetgo != null)
            ToggleTargetOn(targetgo, children);
    }
    public void ToggleTargetOn(GameObject targetGO_, bool haschildren = false)
    {
        // Restores and forgets the previous target first, so only one object is lifted at a time.
        ToggleTargetOff();
        // ToggleTargetOff also nulls targetGO, so the new target is assigned after it.
        targetGO = targetGO_;
        hasChildren = haschildren;
        // A null target skips all setup and only logs.
        if (!TutToggleOn && targetGO != null)
        {
            // Collider lookup order: the target's own BoxCollider, else every BoxCollider below it
            // when haschildren is set, else the first one found below it.
            TutPanel = targetGO.GetComponent<UIPanel>();
            TutBoxCol = targetGO.GetComponent<BoxCollider>();
            if (TutBoxCol == null)
            {
                if (haschildren)
                {
                    TutBoxCols = targetGO.GetComponentsInChildren<BoxCollider>();
                }
                else
                {
                    TutBoxCol = targetGO.GetComponentInChildren<BoxCollider>();
                }
            }
            // Recomputed here: when the target has its own collider the child list is never
            // gathered, so hasChildren ends false even if the caller passed true.
            hasChildren = TutBoxCols != null;

            // A panel created here is destroyed on toggle off; an existing one has its depth and
            // sorting order saved for restoring.
            if (TutPanel == null)
            {
                Debug.Log("TutPanel(on): doesn't have panel, creating");
                TutPanelExist = false;
                TutPanel = NGUITools.AddMissingComponent<UIPanel>(targetGO);
            }
            else
            {
                Debug.Log("TutPanel(on): has panel saving settings");
                TutPanelExist = true;
                TutOriginalDepth = TutPanel.depth;
                TutOriginalSortOrder = TutPanel.sortingOrder;
            }

            // Continue-anywhere mode: each enabled collider is disabled so the target takes no
            // clicks, and a UIButton's disabled color is set to its default color so it does not
            // look greyed out.
            if (CanContinueAnywhere && (TutBoxCol != null || TutBoxCols != null))
            {
                Debug.LogWarning("TutPanel(on): Has box collider, shouldn't react");
                if (hasChildren)
                {
                    for (int i = 0; i < TutBoxCols.Length; ++i)
                    {
                        if (TutBoxCols[i].enabled)
                        {
                            Debug.Log("TutPanel(on): Turning off boxCollider");
                            TutBoxCols[i].enabled = false;
                            UIButton tempbutton = TutBoxCols[i].gameObject.GetComponent<UIButton>();
                            if (tempbutton != null)
                            {
                                tempbutton.disabledColor = tempbutton.defaultColor;
                            }
                            TutBoxChange = true;
                        }
                    }
                }
                else
                {
                    if (TutBoxCol.enabled)
                    {
                        Debug.Log("TutPanel(on): Turning off boxCollider");
                        TutBoxCol.enabled = false;
                        UIButton tempbutton = TutBoxCol.gameObject.GetComponent<UIButton>();
                        if (tempbutton != null)
                        {
                            tempbutton.disabledColor = tempbutton.defaultColor;
                        }
                        TutBoxChange = true;
                    }
                }

            }
            else if (TutBoxCol != null || (TutBoxCols != null && !CanContinueAnywhere))
            {
                if (hasChildren)
                {
                    for (int i = 0; i < TutBoxCols.Length; ++i)
                    {
                        if (TutBoxCols[i].enabled)
                        {
                            UIEventTrigger trigger = TutBoxCols[i].gameObject.GetComponent<UIEventTrigger>();
                            if (trigger == null)
                            {
                                // This adds the trigger to the child being looped over.
                                trigger = NGUITools.AddMissingComponent<UIEventTrigger>(TutBoxCols[i].gameObject);
                                newTriggerComponent = true;
                            }
                            EventDelegate.Add(trigger.onClick, OnTargetClicked);
                        }
                    }
                }
                else
                {
                    if (TutBoxCol.enabled)
                    {
                        UIEventTrigger trigger = TutBoxCol.gameObject.GetComponent<UIEventTrigger>();
                        if (trigger == null)
                        {
                            trigger = NGUITools.AddMissingComponent<UIEventTrigger>(TutBoxCol.gameObject);
                            newTriggerComponent = true;
                        }
                        EventDelegate.Add(trigger.onClick, OnTargetClicked);
                    }
                }
                setPos(position.middleBottom);
            }
            
            Debug.Log("TutPanel(on): setting new values");
            TutPanel.depth = 20;//Depth for mask + 10
            TutPanel.sortingOrder = 5;//Ng Sprites + 5
            // Deactivating and reactivating the target runs OnDisable and OnEnable on its
            // components with the new panel settings in place.
            targetGO.SetActive(false);
            targetGO.SetActive(true);
            TutToggleOn = true;
        }
        else { Debug.Log("Tutpanel: Panel already on"); }
    }
    public void ToggleTargetOff()
    {
        // Requires an active highlight with a panel; otherwise the stored state is left untouched.
        if (TutToggleOn && TutPanel != null)
        {
            if (TutPanelExist)
            {
                // Puts back the saved values, then resets the saved fields.
                TutPanel.depth = TutOriginalDepth;
                TutPanel.sortingOrder = TutOriginalSortOrder;
                TutOriginalDepth = 1;
                TutOriginalSortOrder = 0;
            }
            else
            {
                // The panel was added by ToggleTargetOn, so it is removed immediately rather than
                // at frame end.
                DestroyImmediate(TutPanel);
            }

            // Colliders switched off by ToggleTargetOn are turned back on.
            if (TutBoxChange && (TutBoxCol != null || TutBoxCols != null))
            {
                if (!hasChildren)
                {
                    TutBoxCol.enabled = true;
                }
                else
                {
                    for (int i = 0; i < TutBoxCols.Length; ++i)
                    {
                        TutBoxCols[i].enabled = true;
                    }
                }
            }
            else if ((!CanContinueAnywhere && TutBoxCol != null) || TutBoxCols != null)
            {
                if (hasChildren)
                {
                    for (int i = 0; i < TutBoxCols.Length; ++i)
                    {
                        if (TutBoxCols[i].enabled)
                        {
                            UIEventTrigger trigger = TutBoxCols[i].gameObject.GetComponent<UIEventTrigger>();
                            if (trigger != null)
                            {
                                EventDelegate.Remove(trigger.onClick, OnTargetClicked);
                                if (newTriggerComponent)
                                {
                                    DestroyImmediate(trigger);
                                }
                            }
                        }
                    }
                }
                else
                {
                    if (TutBoxCol.enabled)
                    {
                        UIEventTrigger trigger = TutBoxCol.gameObject.GetComponent<UIEventTrigger>();
                        if (trigger != null)
                        {
                            EventDelegate.Remove(trigger.onClick, OnTargetClicked);
                            if (newTriggerComponent)
                            {
                                DestroyImmediate(trigger);
                            }
                        }
                    }
                }
            }

            // Hides the outline and clears every stored field so the next ToggleTargetOn starts
            // from a blank state.
            targetOutline.gameObject.SetActive(false);
            hasChildren = false;
            TutToggleOn = false;
            TutPanelExist = false;
            newTriggerComponent = false;
            TutPanel = null;
            TutBoxCol = null;
            TutBoxCols = null;
            TutBoxChange = false;
            targetGO = null;
        }
    }
}
