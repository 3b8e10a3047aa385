/*
 * Keeps one persistent registry of UI windows keyed by name, where the generic overloads use
 * typeof(T).ToString() as the key. Window loaders instantiate a prefab, from Resources or as an
 * NGUI child, rename the instance to the key and register its UIWindow; a duplicate key destroys
 * the new instance and returns null. GetUIWindow and DestroyUIWindow look up the same keys, so a
 * window must be loaded or added under the name it is later requested by. The rest are
 * unregistered prefab loaders and helpers for widget depth, local movement, atlases and turning UI
 * input off.
 */
using UnityEngine;
using System.Collections.Generic;

public class UISystem : MonoBehaviour {

    /// <summary>
    /// Cached singleton, filled lazily by Instance.
    /// </summary>
    private static UISystem mInstance = null;
    /// <summary>
    /// Registered windows by name; entries leave only through DestroyUIWindow.
    /// </summary>
    private Dictionary<string, UIWindow> mWindows = new Dictionary<string, UIWindow>();

    public static UISystem Instance
    {
        get
        {
            // Reuses a UISystem already in the scene, otherwise creates one on a new GameObject
            // kept across scene loads.
            if (mInstance == null)
            {
                mInstance = GameObject.FindObjectOfType<UISystem>();
                if (mInstance == null)
                {
                    GameObject uiSystemGO = new GameObject("UISystem");
                    DontDestroyOnLoad(uiSystemGO);
                    mInstance = uiSystemGO.AddComponent<UISystem>();
                }
            }

            return mInstance;
        }
    }
    
	// Use this for initialization
    void Awake()
    {
        // Keeps a UISystem placed in a scene alive across scene loads as well.
        DontDestroyOnLoad(gameObject);
    }

	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	
	}

    //保证uiname和prefab名称一致，即设置prefab的name和uiname一致
    public T LoadUIWindow<T>(string path) where T : UIWindow
    {
        // The key is typeof(T).ToString(), which includes any namespace, so non-generic calls must
        // use that same string.
        string uiname = typeof(T).ToString();
        GameObject go = LoadUIWindow(uiname, path);
        if (go == null)
        {
            return null;
        }

        // Null when the instance's UIWindow is not a T, though that window is still registered
        // under this key.
        T uiwindow = go.GetComponent<T>();
        return uiwindow;   
    }

    public GameObject LoadUIWindow(string sname, string path)
    {
        GameObject uiprefab = null;
        // Instantiate only runs when the load succeeds.
        Object prefabobj = Resources.Load(path) as GameObject;
        if (prefabobj != null)
            uiprefab = Object.Instantiate(prefabobj) as GameObject;
        // Covers both a failed load and a failed instantiate.
        if (uiprefab == null)
        {
            Debug.LogError("error when resource.load prefab at path: " + path);
            return null;
        }
        uiprefab.name = sname;//gameobjectname must is th assembly name for get classname
        UIWindow uiwindow = uiprefab.GetComponent<UIWindow>();
        // Objects without a UIWindow are returned but not registered.
        if (uiwindow != null)
        {
            //1.add the cache



            if (mWindows.ContainsKey(sname))
            {
                // A second window with the same name is not kept: the new instance is destroyed at
                // frame end and null is returned.
                Debug.LogError("The UISystem alreay contain a key name: " + sname);
                Destroy(uiprefab);
                return null;
            }
            Debug.Log("Add new uiwindow name: " + sname);
            mWindows.Add(sname, uiwindow);
        }

        return uiprefab;
    }

    public T LoadUIWindow<T>(GameObject uiParent, GameObject uiPrefab) where T : UIWindow
    {
        string uiname = typeof(T).ToString();
        GameObject go = LoadUIWindow(uiname, uiParent, uiPrefab);
        if (go == null)
        {
            return null;
        }

        T uiwindow = go.GetComponent<T>();
        return uiwindow;    
    }

    public GameObject LoadUIWindow(string sname, GameObject uiParent, GameObject uiPrefab)
    {
        GameObject uiobj = null;

        // NGUITools.AddChild parents the copy under uiParent and sets its layer; registration then
        // follows the same rules as the Resources overload.
        uiobj = NGUITools.AddChild(uiParent, uiPrefab);
        uiobj.name = sname;

        UIWindow uiwindow = uiobj.GetComponent<UIWindow>();
        if (uiwindow != null)
        {
            //1.add the cache
            if (mWindows.ContainsKey(sname))
            {
                Debug.LogError("The UISystem alreay contain a key name: " + sname);
                Destroy(uiobj);
                return null;
            }
            Debug.Log("Add new uiwindow name: " + sname);
            mWindows.Add(sname, uiwindow);
        }

        return uiobj;
    }

    //cache uiwindow prefab
    public GameObject LoadUIPrefab(string sname, string path)
    {
        // Same loading as LoadUIWindow but nothing is registered, so the caller keeps and destroys
        // the object.
        GameObject uiprefab = null;
        Object prefabobj = Resources.Load(path) as GameObject;
        if (prefabobj != null)
            uiprefab = Object.Instantiate(prefabobj) as GameObject;
        if (uiprefab == null)
        {
            Debug.LogError("error when resource.load prefab at path: " + path);
            return null;
        }
        uiprefab.name = sname;//gameobjectname must is th assembly name for get classname

        return uiprefab;
    }

    public GameObject LoadUIPrefab(string sname, GameObject uiParent, string path)
    {
        GameObject uiprefab = null;
        Object prefabobj = Resources.Load(path) as GameObject;
        if (prefabobj == null)
        {
            Debug.LogError("error when resource.load prefab at path: " + path);
            return null;
        }
        uiprefab = Object.Instantiate(prefabobj) as GameObject;
        // Renames before the parent check.
        uiprefab.name = sname;
        // With no parent the instance stays at the scene root with the prefab's own transform;
        // with one, its local transform is reset and only the root object takes the parent's
        // layer.
        if(uiprefab != null && uiParent != null)
        {
            Transform uiprefab_t = uiprefab.transform;
            uiprefab_t.parent = uiParent.transform;
            uiprefab_t.localPosition = Vector3.zero;
            uiprefab_t.localRotation = Quaternion.identity;
            uiprefab_t.localScale = Vector3.one;
            uiprefab.layer = uiParent.layer;
            
        }
       
        return uiprefab;
    }

    public GameObject LoadUIPrefab(string sname, GameObject uiParent, GameObject uiPrefab)
    {
        GameObject uiobj = null;

        uiobj = NGUITools.AddChild(uiParent, uiPrefab);
        uiobj.name = sname;

        return uiobj;
    }

    public bool AddUIWindow<T>(T uiwindow)  where T : UIWindow
    {
        string uiname = typeof(T).ToString();
        AddUIWindow(uiname, uiwindow);
        return true;
    }

    public bool AddUIWindow(string sname, UIWindow uiwindow)
    {
        // Returns false without replacing anything when the window is null or the name is taken.
        if (uiwindow == null)
        {
            return false;
        }

        if (mWindows.ContainsKey(sname))
        {
            Debug.LogError("The UISystem alreay contain a ui name: " + sname);
            return false;
        }

        mWindows.Add(sname, uiwindow);
        return true;
    }

    public T GetUIWindow<T>() where T: UIWindow
    {
        string uiname = typeof(T).ToString();
        // as T yields null when the registered window is of another type.
        T uiwindow = GetUIWindow(uiname) as T;
        return uiwindow;
    }

    public UIWindow GetUIWindow(string sname)
    {
        UIWindow uiwindow = null;
        bool result = mWindows.TryGetValue(sname, out uiwindow);
        // An unknown name returns null.
        if (!result)
        {
            return null;
        }

        return uiwindow;
    }

    //Load atlas resource
    public UIAtlas LoadUIAtlas(string atlasFullPath)
    {
        UIAtlas atlas = Resources.Load(atlasFullPath, typeof(UIAtlas)) as UIAtlas;
        // A failed load is logged and null is still returned.
        if (atlas == null)
        {
            Debug.LogError(atlasFullPath + " is null");
        }
        return atlas;
    }

    public void DestroyUIWindow<T>() where T : UIWindow
    {
        string uiname = typeof(T).ToString();
        DestroyUIWindow(uiname);
    }

    public void DestroyUIWindow(string uiname)
    {
        Debug.Log("DestroyUIWindow");
        UIWindow uiwindow = null;
        bool result = mWindows.TryGetValue(uiname, out uiwindow);
        if (!result)
        {
            Debug.LogError("the uiwindow name:" + uiname + " was not existed.");
            return;
        }

        // The entry is removed before the object is destroyed, so the name can be registered again
        // at once.
        mWindows.Remove(uiname);
        
        // Destroys the window's whole GameObject immediately, not at frame end.
        DestroyImmediate(uiwindow.gameObject);

    }

    public void DestroyUIPrefab(GameObject go)
    {
        DestroyImmediate(go);
    }

    public void DestroyUIPrefab(GameObject go, float delay)
    {
        // The object is destroyed after delay seconds.
        DestroyObject(go, delay);
    }

    //destroy all children
    public void DestroyUIPrefabsInChildren(Transform basetransform)
    {
        Debug.Log("DestroyUIPrefab -> " + basetransform.name);
        // Counts down because each DestroyImmediate removes the child at once and shifts later
        // indices; with three children it destroys indices 2, 1, then 0.
        for (int i = basetransform.childCount; i > 0; --i)
        {
            DestroyUIPrefab(basetransform.GetChild(i-1).gameObject);
        }
    }

    //add share function
    //common component menthod
    public T AddUIWindowComponent<T>(GameObject go) where T : UIWindow
    {
        T t = default(T);//init null
        // Returns the existing component when present, so a T is added only when none is found.
        t = go.GetComponent<T>();
        if (t != null)
        {
            return t;
        }
        
        t = go.AddComponent<T>();

        return t;
    }

    //The children depth value pluss d.
    public static void DepthUp(GameObject go, int d)
    {
        // true includes inactive widgets, and a widget on go itself is changed too; with depths 1
        // and 3 and d = 2, DepthUp gives 3 and 5 and DepthDown gives -1 and 1.
        UIWidget[] widgets = go.GetComponentsInChildren<UIWidget>(true);
        foreach (UIWidget widget in widgets)
        {
            widget.depth += d;
        }
    }
    //The children depth value minus d.
    public static void DepthDown(GameObject go, int d)
    {
        UIWidget[] widgets = go.GetComponentsInChildren<UIWidget>(true);
        foreach (UIWidget widget in widgets)
        {
            widget.depth -= d;
        }
    }

    public static void Translate(Transform t, float x, float y, float z)
    {
        Translate(t, new Vector3(x, y, z));
    }

    public static void Translate(Transform t, Vector3 dis)
    {
        // Offsets in the parent's space, not world space.
        Vector3 loc = t.localPosition;
        t.localPosition = loc + dis;
    }

    public int GetRadioWidth()
    {
        // Fixed values; the screen size is not read.
        return 640;
    }
    public int GetRadioHeight()
    {
        return 960;
    }

    /// <summary>
    /// Enable or disable UI interaction entirely
    /// This is useful for animation cutscenes
    /// </summary>
    public void EnableUIEvent(bool enable_)
    {
        // Only the first UICamera found is toggled; disabling it stops NGUI input through that
        // camera.
        UICamera uicam = (UICamera)FindObjectOfType(typeof(UICamera));

        uicam.enabled = enable_;
    }
}
