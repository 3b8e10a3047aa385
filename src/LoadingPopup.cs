/*
 * Loading overlay with a 15-second timeout. ShowLoading resets the timer, and Update adds frame
 * time while loading shows. Past 15 s, Update marks GameManager timed out, shows the warning and
 * disposes and clears all pending WWW requests. Hide switches to the warning when GameManager
 * counts errors, else hides after two seconds. Closing runs retryFunc if set.
 */
using UnityEngine;
using System.Collections;
using GameNetMessage;
using System.Collections.Generic;

public class LoadingPopup : MonoBehaviour {
    public GameObject loading;
    public GameObject warning;
    public GameObject closeButton;
    public Utils.GeneralDelegate retryFunc;
    private GameManager gameManager = GameManager.GetInstance();
    private float startTime;
    private bool showLoading;


	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        // 15s timeout
        if (!gameManager.IsTimeout && showLoading) {
            // Counts only while loading shows and no timeout has fired, so the warning and
            // disposal happen once per ShowLoading.
            startTime += Time.deltaTime;
            if (startTime > 15) {
                Debug.Log("time out");
                gameManager.IsTimeout = true;
                ShowWarning();
                //clear all request
                foreach (WWW www in gameManager.Process) {
                    www.Dispose();
                }
                gameManager.Process.Clear();
            }
        }
	}

    public void ShowLoading() {
        // Cancels a pending WaitAndHide so an earlier Hide cannot close this new load.
        StopAllCoroutines();
        gameObject.SetActive(true);
        loading.SetActive(true);
        warning.SetActive(false);
        startTime = 0;
        showLoading = true;
        gameManager.IsTimeout = false;
    }

    public void ShowWarning() {
        gameObject.SetActive(true);
        loading.SetActive(false);
        warning.SetActive(true);
        Utils.EnableButton(closeButton, -3);
        showLoading = false;
    }

    public void Hide() {
        showLoading = false;
        if (GameManager.GetInstance().errorCount > 0) {
            ShowWarning();
        }else if (gameObject.activeSelf) {
            StartCoroutine(WaitAndHide());
        }
    }

    public void OnClose() {
        Debug.Log("OnClose");
        gameObject.SetActive(false);
        if(retryFunc != null) {
            retryFunc();
        }
    }

    IEnumerator WaitAndHide() {
        yield return new WaitForSeconds(2.0f);
        gameObject.SetActive(false);
    }
}
