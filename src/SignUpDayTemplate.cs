/*
 * A day cell that keeps an index and a date, shows the date's day of the month, fades all child
 * widgets together and can show an icon taken from an atlas.
 */
using UnityEngine;
using System;

public class SignUpDayTemplate : MonoBehaviour 
{
    public UILabel dayLabel;
    public UISprite signIcon;

    int curIndex = 0;
    DateTime dateTime = new DateTime(1, 1, 1);//1年1月1日
	// Use this for initialization
    void Start()
    {
     }
	
	// Update is called once per frame
	void Update () 
    {
	}

    public DateTime GetTime()
    {
        return dateTime;
    }

    public int GetIndex()
    {
        return curIndex;
    }

    public void SetIndex(int index)
    {
        curIndex = index;
    }

    /// <summary>
    /// Only the day of the month is shown, e.g. a date on the 24th shows "24".
    /// </summary>
    public void SetDate(DateTime daytime)
    {
        dateTime = daytime;
        dayLabel.text = dateTime.Date.Day.ToString();
    }

    public void SetAlpha(float a)
    {
        var widgets = this.gameObject.GetComponentsInChildren<UIWidget>();
        foreach(UIWidget widget in widgets)
        {
            widget.alpha = a;
        }
    }

    /// <summary>
    /// Loads the atlas by path on each call, then shows the icon and assigns the atlas and sprite.
    /// </summary>
    public void SetSignIcon(string atlasFullPath, string spriteName)
    {
        signIcon.gameObject.SetActive(true);
        var atlas = UISystem.Instance.LoadUIAtlas(atlasFullPath);
        signIcon.atlas = atlas;
        signIcon.spriteName = spriteName;
    }
}
