/*
 * Shows and hides a GameLoadingPopup prefab placed under the scene's UICamera. It is reached
 * through a lazily created singleton. ShowLoadingPopup, ShowTip and GetLoadingPopup work through
 * one cached popup reference, and each show path first calls HideLoadingPopup so the previous
 * popup is disconnected before the reference is replaced. ShowTipAlone and the two ShowImageTip
 * overloads never touch that cached reference. They load a popup and, if an object named
 * GameLoadingPopup already existed, give it a panel depth one above every popup under the camera
 * and set its mask alpha to 0. Every load finds UICamera through FindObjectOfType, so the scene
 * needs a UICamera.
 */
using System;
using UnityEngine;

/// <summary>
/// 游戏Loading菊花
/// </summary>
public class GameLoadingPopupManager
{
    /// <summary>
    /// Created on the first read of Instance. It is a plain class, not a MonoBehaviour, so it is
    /// not tied to any scene.
    /// </summary>
    private static GameLoadingPopupManager mInstance;

    /// <summary>
    /// The popup this manager currently tracks; null means none. It is assigned by GetLoadingPopup
    /// and ShowLoadingPopup and cleared by HideLoadingPopup.
    /// </summary>
    private GameLoadingPopup loadingPopupScript;

    public static GameLoadingPopupManager Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new GameLoadingPopupManager();
            }

            return mInstance;
        }
    }

    /// <summary>
    /// 获取一个加载菊花
    /// </summary>
    /// <returns></returns>
    public GameLoadingPopup GetLoadingPopup()
    {
        // Loads only when nothing is cached, so repeated calls return the same component until
        // HideLoadingPopup clears the reference.
        if (loadingPopupScript == null)
        {
            // If FindObjectOfType finds no UICamera, `as` yields null and ui.gameObject on the
            // next line throws.
            UICamera ui = UnityEngine.Object.FindObjectOfType(typeof(UICamera)) as UICamera;
            GameObject go = UISystem.Instance.LoadUIPrefab("GameLoadingPopup", ui.gameObject, "UIPrefabs/GameLoadingPopup");
            loadingPopupScript = go.GetComponent<GameLoadingPopup>();
        }

        return loadingPopupScript;
    }

    /// <summary>
    /// 显示加载菊花
    /// </summary>
    public void ShowLoadingPopup()
    {
        // Disconnects and forgets any earlier popup first, so the manager tracks at most one
        // connected popup.
        HideLoadingPopup();
        
        UICamera ui = UnityEngine.Object.FindObjectOfType(typeof(UICamera)) as UICamera;
        GameObject go = UISystem.Instance.LoadUIPrefab("GameLoadingPopup", ui.gameObject, "UIPrefabs/GameLoadingPopup");
        loadingPopupScript = go.GetComponent<GameLoadingPopup>();

        // The reference is stored before Connect, so a later HideLoadingPopup reaches this exact
        // popup to disconnect it.
        loadingPopupScript.Connect();
    }

    /// <summary>
    /// 显示加载菊花
    /// </summary>
    /// <param name="okcallback"></param>
    /// <param name="cancelcallback"></param>
    public void ShowLoadingPopup(Utils.GeneralDelegate okcallback, Utils.GeneralDelegate cancelcallback)
    {
        HideLoadingPopup();

        UICamera ui = UnityEngine.Object.FindObjectOfType(typeof(UICamera)) as UICamera;
        GameObject go = UISystem.Instance.LoadUIPrefab("GameLoadingPopup", ui.gameObject, "UIPrefabs/GameLoadingPopup");
        loadingPopupScript = go.GetComponent<GameLoadingPopup>();

        loadingPopupScript.Connect();
    }

    /// <summary>
    /// 隐藏加载菊花
    /// </summary>
    public void HideLoadingPopup()
    {
        // With nothing tracked, the call does nothing, so it can be called repeatedly.
        if (loadingPopupScript != null)
        {
            loadingPopupScript.Disconnect();
            // Clearing the reference makes the next GetLoadingPopup load again instead of
            // returning the disconnected one.
            loadingPopupScript = null;
        }
    }

    public void Connect(NetSystem.Message netmsg)
    {

    }

    public void Disconnect(NetSystem.Message netmsg)
    {

    }

    public void Error(NetSystem.Message netmsg)
    {

    }

    /// <summary>
    /// 提示信息
    /// </summary>
    /// <param name="stext"></param>
    /// <param name="okcallback"></param>
    /// <param name="cancelcallback"></param>
    /// <param name="btnStyle"></param>
    public void ShowTip(string stext,
        Utils.GeneralDelegate okcallback = null,
        Utils.GeneralDelegate cancelcallback = null,
        GameLoadingPopup.ButtonStyle btnStyle = GameLoadingPopup.ButtonStyle.OK)
    {
        // Goes through ShowLoadingPopup, so any previously tracked popup is disconnected and the
        // tip is shown on the newly connected one.
        ShowLoadingPopup();

        if (loadingPopupScript != null)
        {
            loadingPopupScript.ShowTip(stext, okcallback, cancelcallback, btnStyle);
        }
    }

    /// <summary>
    /// 最高菊花提示信息
    /// </summary>
    /// <param name="stext"></param>
    /// <param name="okcallback"></param>
    /// <param name="cancelcallback"></param>
    /// <param name="btnStyle"></param>
    public void ShowTipAlone(string stext,
        Utils.GeneralDelegate okcallback = null,
        Utils.GeneralDelegate cancelcallback = null,
        GameLoadingPopup.ButtonStyle btnStyle = GameLoadingPopup.ButtonStyle.OK)
    {
        // This popup is never stored in loadingPopupScript, so HideLoadingPopup does not
        // disconnect it.
        UICamera ui = UnityEngine.Object.FindObjectOfType(typeof(UICamera)) as UICamera;

        // The check runs before LoadUIPrefab, so it reflects only popups that existed before this
        // call.
        bool exist = GameObject.Find("GameLoadingPopup") != null ? true : false;

        GameObject go = UISystem.Instance.LoadUIPrefab("GameLoadingPopup", ui.gameObject, "UIPrefabs/GameLoadingPopup");
        GameLoadingPopup gamepopup = go.GetComponent<GameLoadingPopup>();

        // Passing true includes inactive children, so hidden popups also count toward the highest
        // depth.
        GameLoadingPopup[] gamePopups = ui.gameObject.GetComponentsInChildren<GameLoadingPopup>(true);
        // Starting at 0 ignores negative depths. For example, depths 3 and 7 give 8, and depths
        // that are all 0 or below give 1.
        int alone = 0;
        //find max depth
        for (int i = 0; i < gamePopups.Length; ++i)
        {
            GameLoadingPopup gp = gamePopups[i];
            int depth = gp.GetComponent<UIPanel>().depth;
            if (depth > alone)
            {
                alone = depth;
            }
        }
        alone = alone + 1;

        // Only when a popup already existed is the loaded one lifted above all of them and its
        // mask alpha set to 0; otherwise depth and mask are left as loaded.
        if (exist)
        {
            gamepopup.GetComponent<UIPanel>().depth = alone;
            gamepopup.SetMaskAlpha(0f);
        }

        gamepopup.ShowTip(stext, okcallback, cancelcallback, btnStyle);
    }

    /// <summary>
    /// 图片提示
    /// </summary>
    /// <param name="itemtype"></param>
    /// <param name="count"></param>
    /// <param name="okcallback"></param>
    /// <param name="cancelcallback"></param>
    /// <param name="btnStyle"></param>
    public void ShowImageTip(EItemType itemtype,
        int count,
        Utils.GeneralDelegate okcallback = null,
        Utils.GeneralDelegate cancelcallback = null,
        GameLoadingPopup.ButtonStyle btnStyle = GameLoadingPopup.ButtonStyle.OK)
    {
        // Uses the same load and depth raising as ShowTipAlone, then shows an item of the given
        // type and count.
        UICamera ui = UnityEngine.Object.FindObjectOfType(typeof(UICamera)) as UICamera;

        bool exist = GameObject.Find("GameLoadingPopup") != null ? true : false;

        GameObject go = UISystem.Instance.LoadUIPrefab("GameLoadingPopup", ui.gameObject, "UIPrefabs/GameLoadingPopup");
        GameLoadingPopup gamepopup = go.GetComponent<GameLoadingPopup>();

        GameLoadingPopup[] gamePopups = ui.gameObject.GetComponentsInChildren<GameLoadingPopup>(true);
        int alone = 0;
        //find max depth
        for (int i = 0; i < gamePopups.Length; ++i)
        {
            GameLoadingPopup gp = gamePopups[i];
            int depth = gp.GetComponent<UIPanel>().depth;
            if (depth > alone)
            {
                alone = depth;
            }
        }
        alone = alone + 1;

        if (exist)
        {
            gamepopup.GetComponent<UIPanel>().depth = alone;
            gamepopup.SetMaskAlpha(0f);
        }

        gamepopup.ShowImageTip(itemtype, count, okcallback, cancelcallback, btnStyle);
    }

    /// <summary>
    /// 人物图片提示
    /// </summary>
    /// <param name="card"></param>
    /// <param name="count"></param>
    /// <param name="okcallback"></param>
    /// <param name="cancelcallback"></param>
    /// <param name="btnStyle"></param>
    public void ShowImageTip(Character card,
        int count,
        Utils.GeneralDelegate okcallback = null,
        Utils.GeneralDelegate cancelcallback = null,
        GameLoadingPopup.ButtonStyle btnStyle = GameLoadingPopup.ButtonStyle.OK)
    {
        // Same steps as the item overload, but passes a Character card to the popup.
        UICamera ui = UnityEngine.Object.FindObjectOfType(typeof(UICamera)) as UICamera;

        bool exist = GameObject.Find("GameLoadingPopup") != null ? true : false;

        GameObject go = UISystem.Instance.LoadUIPrefab("GameLoadingPopup", ui.gameObject, "UIPrefabs/GameLoadingPopup");
        GameLoadingPopup gamepopup = go.GetComponent<GameLoadingPopup>();

        GameLoadingPopup[] gamePopups = ui.gameObject.GetComponentsInChildren<GameLoadingPopup>(true);
        int alone = 0;
        //find max depth
        for (int i = 0; i < gamePopups.Length; ++i)
        {
            GameLoadingPopup gp = gamePopups[i];
            int depth = gp.GetComponent<UIPanel>().depth;
            if (depth > alone)
            {
                alone = depth;
            }
        }
        alone = alone + 1;

        if (exist)
        {
            gamepopup.GetComponent<UIPanel>().depth = alone;
            gamepopup.SetMaskAlpha(0f);
        }

        gamepopup.ShowImageTip(card, count, okcallback, cancelcallback, btnStyle);
    }
}
