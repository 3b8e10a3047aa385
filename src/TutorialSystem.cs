/*
 * Static hub shared by the tutorial states. It caches the tutorial state machine and creates and
 * destroys both the tracked tutorial template and the level-up confirm button through UISystem,
 * under the scene's UICamera. It also switches box colliders under a GameObject on or off. All
 * fields are static, so every state sees the same values until something overwrites them.
 */
using UnityEngine;




public class TutorialSystem : MonoBehaviour
{
	public static bool        tutorialActive = false;
    public static bool wordLevelUpTut = false;
	/// <summary>
	/// Holds the tutorial template instance that was created last. The level-up button is kept
	/// separately in btnHeroLvlUpConfirm.
	/// </summary>
	public static GameObject UIPrefabInstance = null;
	private static StateChart.IStateMachine<TutorialStateMachine> mInstance;
    public static bool isSpeedTutorial = false;
    public static bool isMainMenu2 = false;
	public static GameObject btnHeroLvlUpConfirm = null;   
    public static bool popUpEnabled = true;
    public static TutorialTemplate TutorialTemplate;

	public static StateChart.IStateMachine<TutorialStateMachine> Instance
	{
		// Returns the cached machine when set; otherwise it reads the machine from a
		// TutorialSystemUI in the scene. A null result leaves the cache empty, so the lookup
		// repeats on the next access. With no TutorialSystemUI present, tmp is null and this
		// throws.
		get
		{
			if (mInstance != null)
			{
				return mInstance;
			}
			TutorialSystemUI tmp = GameObject.FindObjectOfType<TutorialSystemUI>();
			mInstance = tmp.ITutorialFSM;
			return mInstance;
		}
		set
		{
			mInstance = value;
		}
	}
    public void Init()
    {
    
    }

	public static void destroyLevelupBtn()
	{
		if (btnHeroLvlUpConfirm != null)
		{
			UISystem.Instance.DestroyUIPrefab(btnHeroLvlUpConfirm);
		}
	}

	public static GameObject createLevelUpBtn()
	{
		UICamera ui_camera = FindObjectOfType(typeof(UICamera)) as UICamera;
		btnHeroLvlUpConfirm = UISystem.Instance.LoadUIPrefab("btnComfirmLevelup", ui_camera.gameObject, "UIPrefabs/btnComfirmLevelup");
		return btnHeroLvlUpConfirm;
	}

	/// <summary>
	/// Each call loads a new instance and overwrites UIPrefabInstance, so DestroyTutorialTemplate
	/// acts only on the most recent template.
	/// </summary>
	public static TutorialTemplate CreateTutorialTemplate()
	{
		UICamera ui_camera = FindObjectOfType(typeof(UICamera)) as UICamera;
		UIPrefabInstance = UISystem.Instance.LoadUIPrefab("TutorialTemplate", ui_camera.gameObject, "UIPrefabs/TutorialTemplate");
		return UIPrefabInstance.GetComponent<TutorialTemplate>();

	}

	public static void DestroyTutorialTemplate()
	{
		if (UIPrefabInstance != null)
		{
			UIPrefabInstance.GetComponent<TutorialTemplate>().ToggleTargetOff();
			UISystem.Instance.DestroyUIPrefab(UIPrefabInstance);
		}
	}



    public static void EnableAllCollider(string goname, bool enable_)
    {
        GameObject go = GameObject.Find(goname);
        if (go  == null)
        {
            return;
        }
        EnableAllCollider(go, enable_);
    }

    /// <summary>
    /// GetComponentsInChildren includes go itself but skips inactive children, and only
    /// BoxColliders are switched.
    /// </summary>
    public static void EnableAllCollider(GameObject go, bool enable_)
    {
        BoxCollider[] box = go.GetComponentsInChildren<BoxCollider>();
        foreach(BoxCollider col in box)
        {
            col.enabled = enable_;
        }
    }

}
