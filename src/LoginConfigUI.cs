/*
 * Name-and-gender form for login setup. Show prefills an empty name field and stores the callback.
 * ConfirmButtonClicked validates the input and passes a LoginConfigInfo to that callback.
 */
using UnityEngine;

[System.Serializable]
public class LoginConfigInfo {
    private string name_;

    public string name {
        get { return name_; }
        set { name_ = value; }
    }

    private Gender gender_;

    public Gender gender {
        get { return gender_; }
        set { gender_ = value; }
    }

    /// <summary>
    /// Defaults to an empty name and Gender.Unknow, so an unchosen gender can be detected.
    /// </summary>
    public LoginConfigInfo() {
        name = string.Empty;
        gender = Gender.Unknow;
    }
}

public class LoginConfigUI : MonoBehaviour {
    public UIInput nameInput;
    public UIToggle boyToggle;
    public UIToggle girlToggle;
    public UILabel titleLabel;

    public LoginConfigDelegate Callback;

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void Show(string userName, LoginConfigDelegate callback_) {
        // A name the player already typed is kept.
        if (nameInput.value.Length == 0) {
            nameInput.value = userName;
        }
        Callback = callback_;
    }

    public void SetTitle(string title) {
        titleLabel.text = title;
    }

    public void ConfirmButtonClicked() {
        Debug.Log("ConfirmButtonClicked");
        titleLabel.text = string.Empty;
        // Checks run in order: empty, longer than 18 characters, then Utils.IsLegalName. Each
        // failure shows a message box and returns without calling back.
        if (nameInput.value.Length == 0) {
            MessageBoxManager.Instance.ShowMessage("错误提示", "请输入名字", GameMessageBox.Style.Confirm);
            return;
        }
        if (nameInput.value.Length > 18) {
            MessageBoxManager.Instance.ShowMessage("错误提示", "只允许输入18个字符", GameMessageBox.Style.Confirm);
            return;
        }
        if (!Utils.IsLegalName(nameInput.value)) {
            MessageBoxManager.Instance.ShowMessage("错误提示", "包含非法字符。只允许输入中英文", GameMessageBox.Style.Confirm);
            return;
        }
        LoginConfigInfo info = new LoginConfigInfo();
        info.name = nameInput.value;
        if (boyToggle.value) {
            info.gender = Gender.Male;
        }
        // If both toggles are on, female wins because it is checked last.
        if (girlToggle.value) {
            info.gender = Gender.Female;
        }

        if (info.gender == Gender.Unknow) {
            MessageBoxManager.Instance.ShowMessage(string.Empty, "请选择性别", GameMessageBox.Style.Confirm);
            return;
        }

        // With no callback, valid input is accepted silently.
        if (Callback != null) {
            Callback(info);
        }
    }

}
