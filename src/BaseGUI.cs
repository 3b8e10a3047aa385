/*
 * Base component for GUI scripts. It provides shared GameManager and ServerTime references, clears
 * the manager's timeout flag, and loads a scene asynchronously behind a loading popup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BaseGUI : MonoBehaviour
{
	protected GameManager gameManager = GameManager.GetInstance();
	protected ServerTime webTime = ServerTime.GetNewTime();

    private Action<string> loadSceneEndCallback = null;
    public Action<string> LoadSceneEndCallback
    {
        set { loadSceneEndCallback = value; }
    }

	private void Start()
	{
	}
	
	private void Awake()
	{
	}

	private void Update()
	{
	}
	
	/// <summary>
	/// Only clears the flag when it is set and takes no other action on a timeout.
	/// </summary>
	public void CheckTimeout()
	{
		if(gameManager.IsTimeout)
		{
			gameManager.IsTimeout = false;
		}
	}

    /// <summary>
    /// Has to be run with StartCoroutine. Yielding the AsyncOperation resumes the coroutine after
    /// the level has loaded, and only then is the popup hidden.
    /// </summary>
    public IEnumerator LoadSceneAsync(string sceneName, LoadingPopup loadingPopup)
    {
        // 显示Loading层
        loadingPopup.ShowLoading();
        AsyncOperation asyncOp = Application.LoadLevelAsync(sceneName);
        yield return asyncOp;

        // 隐藏Loading层
        loadingPopup.Hide();
    }
}
