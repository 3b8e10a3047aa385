/*
 * Lazily created singleton that holds battle-scoped data: the current scene type, the player's
 * battle record, and the lists of monster battle infos and guild boss infos. Each lookup returns
 * null when its list is unassigned; otherwise it returns the first entry that matches, or null if
 * none does.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleSystem
{
    private static BattleSystem mInstance = null;
    public Category CurrentSceneType = Category.UnknownScene;
    /// <summary>
    /// Starts as an empty record, but ResetBattleScene and BattleEndReturnState set it to null, so
    /// readers must allow for null.
    /// </summary>
    private BattlePlayerRecord battleRecord = new BattlePlayerRecord();
    private List<MonsterBattleInfo> monsterBattleInfoes = null;
    private List<GuildBossInfo> guildBossInfoes = null;

    public BattleSystem()
    {

    }

    public static BattleSystem Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new BattleSystem();
            }
            return mInstance;
        }
    }

    public BattlePlayerRecord BattleRecord
    {
        get { return battleRecord; }
        set { battleRecord = value; }
    }

    public List<MonsterBattleInfo> MonsterBattleInfoes
    {
        get { return monsterBattleInfoes; }
        set { monsterBattleInfoes = value; }
    }

    public List<GuildBossInfo> GuildBossInfoes
    {
        get { return guildBossInfoes; }
        set { guildBossInfoes = value; }
    }

    public MonsterBattleInfo GetMonsterBattleInfo(int sceneid, int questid, int groupindex, int teamindex)
    {
        if (monsterBattleInfoes == null)
        {
            return null;
        }

        // All four keys must match. For example, scene 3, quest 2, group 0 and team 1 matches only
        // an entry with exactly those values.
        return monsterBattleInfoes.Find(p => p.SceneId == sceneid && p.QuestId == questid && p.GroupIndex == groupindex && p.TeamIndex == teamindex);
    }

    public MonsterBattleInfo GetMonsterBattleInfoByLocateName(string locatename)
    {
        if (monsterBattleInfoes == null)
        {
            return null;
        }

        return monsterBattleInfoes.Find(p => p.LocateName == locatename);
    }

    public GuildBossInfo GetGuildBossInfoBySceneId(int sceneid)
    {
        if (guildBossInfoes == null)
        {
            return null;
        }

        return guildBossInfoes.Find(c => c.SceneId == sceneid);
    }

    public void ResetBattleScene()
    {
        // Guild boss infos and CurrentSceneType are left unchanged here.
        battleRecord = null;
        monsterBattleInfoes = null;
    }
}
