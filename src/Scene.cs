/*
 * Scene holds one scene's settings and its quest list. SceneContainer keeps all scenes in a list
 * that is read from and written to XML. Availability is decided in two steps:
 * CouldActive(DateTime) requires the moment to fall strictly inside ActiveFrom..ActiveTo, then
 * asks CouldActive(DayOfWeek) to test a weekday mask stored as decimal digits in ActiveWeekday.
 * UnlockNextQuest looks up the current scene and quest through GetScene and GetQuest, picks the
 * following quest and raises its status to Unlocked.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

public class Scene
{
    //场景ID前缀
    public const string SCENE_SCENARIO_PREFIX = "l{0}s{1}";
    public const string SCENE_TOPIC_PREFIX = "l{0}t{1}";
    public const string DESC_PREFIX = "desc";
    public const float DIFFICULTY_MAX = 5.0f;

    //场景ID
    private int sceneId;
    //场景难度
    private short diff;
    //场景名称 
    private string name = string.Empty;
    //场景描述
    private string desc = string.Empty;
    //任务列表
    private List<Quest> questList = new List<Quest>();
    //场景的分类
    private Category category;
    //场景开启时间
    private DateTime activeFrom;
    //场景结束时间
    private DateTime activeTo;
    //场景开启的星期
    private int activeWeekday;
    //状态
    private GameStatus status;

    //场景的显示图标 对于精英场景
    private string icon = string.Empty;

    public Scene()
    {
    }

    public Scene(int key)
    {
        this.SceneId = key;
    }

    public int SceneId
    {
        get
        {
            return sceneId;
        }
        set
        {
            this.sceneId = value;
        }
    }

    public short Diff
    {
        get
        {
            return diff;
        }

        set
        {
            diff = value;
        }
    }

    public string Name
    {
        get
        {
            return name;
        }

        set
        {
            name = value;
        }
    }

    public string Description
    {
        get
        {
            return desc;
        }
        set
        {
            desc = value;
        }
    }

    public List<Quest> QuestList
    {
        get
        {
            return questList;
        }
        set
        {
            questList = value;
        }
    }

    public Category Category
    {
        get
        {
            return category;
        }
        set
        {
            category = value;
        }
    }

    public DateTime ActiveFrom
    {
        get
        {
            return activeFrom;
        }
        set
        {
            activeFrom = value;
        }
    }

    public DateTime ActiveTo
    {
        get
        {
            return activeTo;
        }
        set
        {
            activeTo = value;
        }
    }

    public int ActiveWeekday
    {
        get
        {
            return activeWeekday;
        }
        set
        {
            activeWeekday = value;
        }
    }

    public bool CouldActive(DayOfWeek dayofweek)
    {
        // Selects the weight this day must have in the decoded mask, from Monday 64 down to Sunday
        // 1.
        uint sundaybit = 0;
        
        if (dayofweek == DayOfWeek.Monday)
            sundaybit = 1 << 6;
        else if (dayofweek == DayOfWeek.Tuesday)
            sundaybit = 1 << 5;
        else if (dayofweek == DayOfWeek.Wednesday)
            sundaybit = 1 << 4;
        else if (dayofweek == DayOfWeek.Thursday)
            sundaybit = 1 << 3;
        else if (dayofweek == DayOfWeek.Friday)
            sundaybit = 1 << 2;
        else if (dayofweek == DayOfWeek.Saturday)
            sundaybit = 1 << 1;
        else if (dayofweek == DayOfWeek.Sunday)
            sundaybit = 1 << 0;
        
        // Reads ActiveWeekday as seven decimal digits from right to left, giving the ones digit
        // weight 1 and each higher digit double the previous, up to 64 for the millions digit.
        // Written as seven digits, the leftmost is therefore Monday and the rightmost Sunday. For
        // example 1111100 decodes to 64+32+16+8+4 = 124, so Monday to Friday pass and Saturday
        // (weight 2) fails.
        uint testbit = (uint)activeWeekday;

        uint mondaybit = (testbit % 10) * 1; 
        testbit = testbit / 10;

        uint tuesdaybit = (testbit % 10) * 2;
        testbit = testbit / 10;

        uint wednesdaybit = (testbit % 10) * 4;
        testbit = testbit / 10;

        uint thursdaybit = (testbit % 10) * 8;
        testbit = testbit / 10;

        uint fridaybit = (testbit % 10) * 16;
        testbit = testbit / 10;

        uint saturdaybit = (testbit % 10) * 32;
        testbit = testbit / 10;

        uint sundayday = (testbit % 10) * 64;
        testbit = testbit / 10;

        testbit = sundayday + saturdaybit + fridaybit + thursdaybit + wednesdaybit + tuesdaybit + mondaybit;       

        if ((testbit & sundaybit) == 0)
            return false;
        return true;
    }

    public bool CouldActive(DateTime datetime)
    {
        // Both TotalSeconds tests are strict, so a moment exactly equal to ActiveFrom or ActiveTo
        // is rejected.
        TimeSpan spanfrom = datetime.Subtract(ActiveFrom);
        if (spanfrom.TotalSeconds > 0)
        {
            TimeSpan spanto = datetime.Subtract(ActiveTo);
            if (spanto.TotalSeconds < 0)
            {
                if (CouldActive(datetime.DayOfWeek))
                    return true;
            }
        }
        return false;
    }

    public bool IsHardReviewScene()
    {
        return sceneId==1500;
    }

    public bool IsSportScene()
    {
        // Integer division puts every id from 1800 to 1899 in this group.
        return sceneId / 100 == 18;
    }

    public GameStatus Status
    {
        get
        {
            return status;
        }
        set
        {
            status = value;
        }
    }
    public string Icon
    {
        get
        {
            return icon;
        }
        set
        {
            icon = value;
        }
    }
}

/// <summary>
/// The XML root is SceneCollection, with scenes under Scenes/Scene elements taken from the public
/// scenes field.
/// </summary>
[XmlRoot("SceneCollection")]
public class SceneContainer
{
    [XmlArray("Scenes")]
    [XmlArrayItem("Scene")]
    public List<Scene> scenes = new List<Scene>();
    public SceneContainer() { }

    public void Save(string path)
    {
        XmlSerializer serializer = new XmlSerializer(typeof(SceneContainer));
        // FileMode.Create replaces any existing file at path.
        using (FileStream stream = new FileStream(path, FileMode.Create))
        {
            serializer.Serialize(stream, this);
        }
    }

    public static SceneContainer Load(string path)
    {
        XmlSerializer serializer = new XmlSerializer(typeof(SceneContainer));
        // FileMode.Open throws if the file does not exist.
        using (FileStream stream = new FileStream(path, FileMode.Open))
        {
            return serializer.Deserialize(stream) as SceneContainer;
        }
    }

    public static SceneContainer LoadFromText(string text)
    {
        XmlSerializer serializer = new XmlSerializer(typeof(SceneContainer));
        return serializer.Deserialize(new StringReader(text)) as SceneContainer;
    }

    public Scene GetScene(int sceneId)
    {
        return scenes.Find(s => s.SceneId == sceneId);
    }

    public Quest GetQuest(int sceneId, int questId)
    {
        // Scans every scene whose id matches and returns the first quest with questId, or null if
        // none matches.
        foreach (Scene s in scenes)
        {
            if (s.SceneId == sceneId)
            {
                foreach(Quest q in s.QuestList)
                {
                    if (q.QuestId == questId)
                    {
                        return q;
                    }
                }
            }
        }
        return null;
    }

    public void UnlockNextQuest(int sceneId , int questId)//解锁下一个节点
    {
        // Both ids start as the current ones, so when neither branch below applies, the lookup
        // returns the current quest itself.
        int nextSceneId = sceneId;
        int nextQuestId = questId;

        // Neither result is null-checked before use, so the scene and quest must exist.
        Scene nowScene=GetScene(sceneId);
        Quest nowQuest=GetQuest(sceneId, questId);
        //判断第二个节点
        if (nowQuest.QuestId == nowScene.QuestList.Count - 1&&
            nowQuest.Status == GameStatus.Complete&&
            sceneId < scenes.Count-1)
        {
                // When the current quest is the last in its scene's list, is complete, and a later
                // scene exists, the next target is quest 0 of scene sceneId + 1. This treats scene
                // ids as positions in scenes and quest ids as positions in QuestList. For example,
                // with two scenes of three quests each, completing scene 0 quest 2 unlocks scene 1
                // quest 0.
                nextSceneId = sceneId + 1;
                nextQuestId = 0;        
        }
        else if (questId < nowScene.QuestList.Count - 1)
        {                     
            // Otherwise any quest before the last moves on to questId + 1 in the same scene,
            // whether or not it is complete.
            nextQuestId = questId + 1;
        }

        Quest nextQuest = GetQuest(nextSceneId, nextQuestId);
        if (nextQuest != null)
        {
            // Only a status ordered below Unlocked is raised; a quest already at or past Unlocked
            // is left as it is.
            if (nextQuest.Status < GameStatus.Unlocked)
                nextQuest.Status = GameStatus.Unlocked;
        }
    }

    //根据任务类型和状态返回图标名称
    public string GetTaskIconName(Category category , GameStatus status)
    {
        // Complete wins over category, and a category not listed below falls through to
        // task_normal.
        if (status == GameStatus.Complete)
        {
            return "task_complete";
        }
        else
        {
            if (category == Category.Normal)
                return "task_normal";
            else if (category == Category.MasterScene)
                return "task_master";
            else if (category == Category.HeroScene)
                return "task_hero";
            else if (category == Category.EpicScene)
                return "task_epic";
        }
        return "task_normal";              
    }
}
