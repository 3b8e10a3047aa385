/*
 * Unity component that binds one question in the survey window to a SurveyItem. On Start it
 * creates the item from the inspector id and type, unless SetSurveyItem already supplied one, and
 * numbers its CheckItemUI children. GetSurveyItem later rebuilds the item's answers from the
 * checked children or from the input label.
 */
using UnityEngine;

public class SurveyItemUI : MonoBehaviour
{
    public SurveyItemType mType;
    public int mId = -1;
    public UILabel mQuestionLabel;
    public UILabel mInputLabel;

    private bool mIsAnswered = false;
    SurveyItem mSurveyItem;
	// Use this for initialization
    void Awake()
    {
    }
	void Start () 
    {
        if (mSurveyItem == null)
        {
            mSurveyItem = new SurveyItem();
            mSurveyItem.SetId(mId);
            mSurveyItem.SetType(mType);
        }
        
        BuildCheckItems();   
	}
    
	// Update is called once per frame
	void Update () {
	
	}
    public void Init()
    {
    }
    public SurveyItem GetSurveyItem()
    {
        CheckItemUI[] checkitems = this.gameObject.GetComponentsInChildren<CheckItemUI>();
        // Clearing first keeps repeated calls from piling up answers.
        mSurveyItem.ClearAnswer();
        if (mSurveyItem.GetSurveyType() != SurveyItemType.Commont)
        {
            for (int i = 0; i < checkitems.Length; i++)
            {
                CheckItemUI item = checkitems[i];
                if (item.isChecked)
                {
                    // Answers are 1-based positions in child order, so checking the first and
                    // third children records "1" and "3".
                    mSurveyItem.AddAnswer((i + 1).ToString());
                }
            }
        }
        else
        {
            mSurveyItem.AddAnswer(mInputLabel.text);
        } 
        return mSurveyItem;
    }
    public void SetSurveyItem(SurveyItem item)
    {
        mSurveyItem = item;
        SetQuestionText(item.question);
    }
    public void SetQuestionText(string stext)
    {
        mQuestionLabel.text = stext;
    }
    void BuildCheckItems()
    {
        // This walks the same child order as GetSurveyItem, so index i here matches answer i + 1
        // there.
        CheckItemUI[] checkitems = this.gameObject.GetComponentsInChildren<CheckItemUI>();
        for (int i = 0; i < checkitems.Length; i++)
        {
            CheckItemUI item = checkitems[i];
            item.SetIndex(i);
        }
    }
    #region Msg Handle
    public void OnSubmitCommont(string inputText)
    {
        Debug.Log(inputText);
    }
    #endregion
}
