/*
 * A dialog with a title, a message and up to two buttons. ShowMessage fills the labels, stores the
 * callback, activates the buttons for the chosen Style and asks the UIGrid to lay them out again.
 * Either click handler passes the pressed ButtonType to the callback, deactivates the dialog and
 * destroys it 0.5 seconds later. Awake builds the button array that both GetButton and
 * EnableButton index, so it must run before ShowMessage or SetButtonLabel.
 */
using System;
using UnityEngine;

public class GameMessageBox : MonoBehaviour
{
    /// <summary>
    /// The values are array indexes: Confirm is 0 and Cancel is 1, and End (2) is the button count
    /// used as a loop bound. OK and Button_Confirm are aliases of Confirm.
    /// </summary>
    public enum ButtonType
    {
        Confirm, Cancel, End,
        OK = Confirm, Button_Confirm = Confirm
    }
    public enum Style
    {
        Confirm, ConfirmCancel
    }

    /************* field *************/
    public UILabel titleLabel;
    public UILabel msgLabel;
    public UIButton confirmButton;
    public UIButton cancelButton;

    private UIButton[] buttons;
    public delegate void Reaction(ButtonType buttonType);
    public Reaction MessageCallback { get; set; }
    /************* method *************/
    private void Awake()
    {
        // Slot order must match the ButtonType numbers, because GetButton and EnableButton index
        // by casting the enum.
        buttons = new UIButton[2];
        buttons[0] = confirmButton;
        buttons[1] = cancelButton;
    }
    private void Start()
    {
    }

    private void Update()
    {
    }

    /// <summary>
    /// Get button by type
    /// </summary>
    private UIButton GetButton(ButtonType buttonType)
    {
        // There is no range check, so End or any value outside 0–1 throws
        // IndexOutOfRangeException.
        return buttons[(int)buttonType];
    }

    /// <summary>
    /// determine that is active button
    /// </summary>
    /// <param name="types"></param>
    private void EnableButton(params ButtonType[] types)
    {
        // Visits every button up to End and deactivates any that is not listed. For example,
        // EnableButton(Confirm) shows confirm and hides cancel.
        for (int i = 0; i < (int)ButtonType.End; ++i)
        {
            buttons[i].gameObject.SetActive(IsActiveButton((ButtonType)i, types));
        }
    }

    /// <summary>
    /// is active button
    /// </summary>
    /// <param name="target"></param>
    /// <param name="types"></param>
    /// <returns></returns>
    bool IsActiveButton(ButtonType target, ButtonType[] types)
    {
        // A linear search; listing a type twice has no further effect.
        for (int i = 0; i < types.Length; ++i)
        {
            if (types[i] == target)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Show Message
    /// </summary>
    /// <param name="title_"></param>
    /// <param name="msg"></param>
    /// <param name="buttonStyle"></param>
    /// <param name="callback"></param>
    public void ShowMessage(string title_, string msg, Style buttonStyle, Reaction callback = null)
    {
        titleLabel.text = title_;
        msgLabel.text = msg;

        // Replaces any earlier callback. A null callback means clicks only close the box.
        MessageCallback = callback;

        switch (buttonStyle)
        {
            case Style.Confirm:
                EnableButton(ButtonType.Confirm);
                break;
            case Style.ConfirmCancel:
                EnableButton(ButtonType.Confirm, ButtonType.Cancel);
                break;
        }

        // Buttons were just switched on or off, so repositionNow makes the grid re-lay them out.
        UIGrid grid = this.gameObject.GetComponentInChildren<UIGrid>();
        grid.repositionNow = true;
    }

    /// <summary>
    /// set Label text
    /// </summary>
    /// <param name="buttonType"></param>
    /// <param name="buttonText"></param>
    public void SetButtonLabel(ButtonType buttonType, string buttonText)
    {
        UIButton btn = null;
        // Only Confirm and Cancel use buttonText. Any other value, such as End, resets both
        // buttons to their default texts.
        switch (buttonType)
        {
            case ButtonType.Confirm:
                btn = GetButton(buttonType);
                // The label is read from the button's own GameObject, not from a child.
                btn.gameObject.GetComponent<UILabel>().text = buttonText;
                break;
            case ButtonType.Cancel:
                btn = GetButton(buttonType);
                btn.gameObject.GetComponent<UILabel>().text = buttonText;
                break;
            default:
                btn = GetButton(ButtonType.Confirm);
                btn.gameObject.GetComponent<UILabel>().text = "确定";
                btn = GetButton(ButtonType.Cancel);
                btn.gameObject.GetComponent<UILabel>().text = "取消";
                break;
        }
    }

    /// <summary>
    /// confirm button clicked
    /// </summary>
    public void OnConfirmButtonClicked()
    {
        // The callback runs while the box is still active, before it is hidden.
        if (MessageCallback != null)
        {
            MessageCallback(GameMessageBox.ButtonType.Confirm);
        }

        gameObject.SetActive(false);
        // Hidden at once but destroyed half a second later.
        UnityEngine.Object.Destroy(gameObject, 0.5f);
    }

    /// <summary>
    /// cancel button clicked
    /// </summary>
    public void OnCancelButtonClicked()
    {
        // An exception from the callback is caught and discarded, and the finally block still
        // hides and destroys the box.
        try
        {
            if (MessageCallback != null)
            {
                MessageCallback(GameMessageBox.ButtonType.Cancel);
            }
        }
        catch
        {
        }
        finally
        {
            gameObject.SetActive(false);
            UnityEngine.Object.Destroy(gameObject, 0.5f);
        }
    }

}
