/*
 * One row of a time-card purchase list. AddItem sends a product to the month, season or half-year
 * slot, depending on which PurchaseTable check its internal_id passes. It also finds the task of
 * the matching category and hands that slot the task's reward characters. A product that passes
 * none of the checks is ignored.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using Newtonsoft;
using Newtonsoft.Json;

public class TimeCardRowUI : MonoBehaviour
{
    public UILabel descLabel;
    public UILabel timeLabel;
    public UISprite cardIcon;
    public TimeCardClickableItemUI monthItem;
    public TimeCardClickableItemUI seasonItem;
    public TimeCardClickableItemUI halfyearItem;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SetDesc(string s)
    {
        descLabel.text = s;
    }

    public void SetTimeLabel(string s)
    {
        // The label is activated on every set, so it is shown once a time has been given.
        timeLabel.gameObject.SetActive(true);
        timeLabel.text = s;
    }

    public void AddItem(ProductItem item_)
    {
        var gm = GameManager.GetInstance();

        if (PurchaseTable.Instance.IsMonthReward(item_.internal_id))
        {
            var task = gm.TaskContainer.FindByCategory(TaskCategory.Fmonth);
            var ch = GetCharacter(task);
            monthItem.SetItem(item_, ch);
        }
        else if (PurchaseTable.Instance.IsSeasonReward(item_.internal_id))
        {
            var task = gm.TaskContainer.FindByCategory(TaskCategory.Fseason);
            var ch = GetCharacter(task);
            seasonItem.SetItem(item_, ch);
        }
        else if (PurchaseTable.Instance.IsHalfYearReward(item_.internal_id))
        {
            var task = gm.TaskContainer.FindByCategory(TaskCategory.FHalfYear);
            var ch = GetCharacter(task);
            halfyearItem.SetItem(item_, ch);
        }
    }

    #region private
    /// <summary>
    /// A Card reward gives the single character with id Param1. A Reward reward gives one character
    /// for each id from GetRewardCardIds. Any other reward type gives an empty array. task must not
    /// be null, because its Reward is read at once.
    /// </summary>
    Character[] GetCharacter(Task task)
    {
        GameManager gm = GameManager.GetInstance();

        List<Character> res = new List<Character>();

        if (task.Reward == TaskReward.Card)
        {
            int cid = task.Param1;
            Character ch = null;

            ch = gm.CharacterContainer.GetCharacter(cid, 1);

            res.Add(ch);
        }
        else if (task.Reward == TaskReward.Reward)
        {
            List<int> ids = new List<int>(task.GetRewardCardIds());
            foreach (var id in ids)
            {
                var ch = gm.CharacterContainer.GetCharacter(id, 1);
                res.Add(ch);
            }
        }
        return res.ToArray();
    }

    #endregion
}
