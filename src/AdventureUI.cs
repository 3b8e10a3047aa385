using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Adventure screen (MainMenu screen 1): lists the scenes of one category, then the quests of the
/// chosen scene, in MainMenu.gameList. Items are named by id; clicks go to MainMenu.OnScene/OnQuest.
/// </summary>
public class AdventureUI : MonoBehaviour
{
    public GameObject sceneItem;
    public GameObject questItem;
    public UILabel titleLabel;

    public TabAgent tabAgent_Scene;
    public TabAgent tabAgent_Quest;

    private Category sceneType = Category.NormalScene;

    public GameObject GetItemGrid()
    {
        return MainMenu.instance.gameList;
    }

    public void SetSceneType(Category category)
    {
        sceneType = category;
    }

    public Category GetSceneType()
    {
        return sceneType;
    }

    public void SetScene(Scene scene)
    {
        titleLabel.text = (scene != null) ? scene.Name : string.Empty;
    }

    public void CreateSceneItems(Category category)
    {
        sceneType = category;
        SetScene(null);
        DestroyAllItem();
        GameManager gm = GameManager.GetInstance();
        foreach (Scene scene in gm.SceneContainer.scenes)
        {
            if (scene.Category != category)
            {
                continue;
            }
            GameObject item = CreateItem(sceneItem, scene.SceneId, scene.Name, scene.Status);
            if (scene.Status != GameStatus.Locked)
            {
                item.GetComponent<UIButton>().onClick.Add(new EventDelegate(() => MainMenu.instance.OnScene(item)));
            }
        }
        GetItemGrid().GetComponent<UIGrid>().repositionNow = true;
    }

    public void CreateQuestItems(Scene scene)
    {
        SetScene(scene);
        DestroyAllItem();
        foreach (Quest quest in scene.QuestList)
        {
            GameObject item = CreateItem(questItem, quest.QuestId, quest.Name, quest.Status);
            if (quest.Status != GameStatus.Locked)
            {
                item.GetComponent<UIButton>().onClick.Add(new EventDelegate(() => MainMenu.instance.OnQuest(item)));
            }
        }
        GetItemGrid().GetComponent<UIGrid>().repositionNow = true;
    }

    // Locked items are listed but disabled and get no click handler.
    private GameObject CreateItem(GameObject prefab, int id, string name, GameStatus status)
    {
        GameObject item = NGUITools.AddChild(GetItemGrid(), prefab);
        item.name = id.ToString();
        item.GetComponent<UILabel>().text = string.Format("{0}  {1}", name, GameManager.GetInstance().GetStatusString(status));
        UIButton button = item.GetComponent<UIButton>();
        button.onClick.Clear();
        button.isEnabled = (status != GameStatus.Locked);
        return item;
    }

    // Destroyed at once, so a lookup by name right after a rebuild finds only the new items.
    private void DestroyAllItem()
    {
        Transform grid = GetItemGrid().transform;
        for (int i = grid.childCount; i > 0; --i)
        {
            DestroyImmediate(grid.GetChild(i - 1).gameObject);
        }
    }

    // Exactly one of the two tab groups is active after either call.
    public void EnableTabAgent_Scene()
    {
        tabAgent_Quest.gameObject.SetActive(false);
        tabAgent_Scene.gameObject.SetActive(true);
    }

    public void EnableTabAgent_Quest()
    {
        tabAgent_Scene.gameObject.SetActive(false);
        tabAgent_Quest.gameObject.SetActive(true);
    }
}
