using System;
using UnityEngine;

/// <summary>
/// Main-menu message box: a title, a text and one of the ButtonGroup button sets. The chosen button
/// reaches MessageCallback as "ok", "cancel", "buy" or "share"; set the callback after Show.
/// </summary>
public class MessagePopup : MonoBehaviour
{
    public UILabel titleLabel;
    public UILabel textLabel;
    public GameObject okButton;
    public GameObject cancelButton;
    public GameObject buyButton;
    public GameObject shareButton;

    public Action<string> MessageCallback;

    public void Show(string title, string text, ButtonGroup group)
    {
        // A callback left from an earlier message must not answer this one.
        MessageCallback = null;
        titleLabel.text = title;
        textLabel.text = text;
        okButton.SetActive(group == ButtonGroup.OK || group == ButtonGroup.CancelOK || group == ButtonGroup.ShareOk);
        cancelButton.SetActive(group == ButtonGroup.CancelOK || group == ButtonGroup.BuyCancel);
        buyButton.SetActive(group == ButtonGroup.BuyCancel);
        shareButton.SetActive(group == ButtonGroup.ShareOk);
        gameObject.SetActive(true);
    }

    public void OnOKButtonClicked()
    {
        Choose("ok");
    }

    public void OnCancelButtonClicked()
    {
        Choose("cancel");
    }

    public void OnBuyButtonClicked()
    {
        Choose("buy");
    }

    public void OnShareButtonClicked()
    {
        Choose("share");
    }

    // Hidden before the callback runs, so a callback may show a new message in this box.
    private void Choose(string choice)
    {
        Action<string> callback = MessageCallback;
        MessageCallback = null;
        gameObject.SetActive(false);
        if (callback != null)
        {
            callback(choice);
        }
    }
}
