/*
 * Holds the story and tutorial progress kept on the player: the list of book progress records, the
 * id of the current progress entry, two tutorial step values and a string of unlocked book ids.
 */
using UnityEngine;

public partial class Player
{
    System.Collections.Generic.List<BookProgress> bookRecord = new System.Collections.Generic.List<BookProgress>();
    public System.Collections.Generic.List<BookProgress> BookRecord
    {
        get { return bookRecord; }
        set { bookRecord = value; }
    }

    //[当前书籍]
    int currentBookProgressId;
    public int CurrentBookProgressId
    {
        get { return currentBookProgressId; }
        set { currentBookProgressId = value; }
    }

    //新手任务
    TutorialStep tutorialStep;
    public TutorialStep TutorialStep
    {
        get { return tutorialStep; }
        set { tutorialStep = value; }
    }

    TutorialStep_1 tutorialStep_1;
    public TutorialStep_1 TutorialStep_1
    {
        set { tutorialStep_1 = value; }
        get { return tutorialStep_1; }
    }

    string unlockedBookIds = "0";
    public string UnlockedBookIds
    {
        get
        {
            // A null assigned through the setter is stored as is and replaced with "0" on the next
            // read, so readers of UnlockedBookIds never get null.
            if (unlockedBookIds == null)
            {
                unlockedBookIds = "0";
            }

            return unlockedBookIds;
        }
        set
        {
            unlockedBookIds = value;
        }
    }


}
