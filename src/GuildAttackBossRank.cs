/*
 * Stores one record of a player's damage against a guild boss: ids, player name and level, damage,
 * boss level and last update time, plus month task type, gender, hero id and hero. It holds data
 * only, and every property just reads or writes its value.
 */
using SimpleJSON;
using System;

public class GuildAttackBossRank
{
    Gender gender;
    int heroId;
    TeamCharacter hero;
    /// <summary>
    /// Initialised to Unknown, so a record whose month task type is never assigned reports Unknown.
    /// </summary>
    TaskCategory monthTaskType = TaskCategory.Unknown;

    public GuildAttackBossRank()
    {
    } 
    public int GuildAttackBossRankId { get; set; }
    public int PlayerId { get; set; }
    public int GuildModelId { get; set; }
    public string PlayerName { get; set; }
    public int PlayerLevel { get; set; }
    public int Damage { get; set; }
    public int BossLevel { get; set;}
    public DateTime UpdateDate { get; set; }

    public TaskCategory MonthTaskType
    {
        get { return monthTaskType; }
        set { monthTaskType = value; }
    }

    public Gender Gender
    {
        get { return gender; }
        set { gender = value; }
    }

    public int HeroId
    {
        get { return heroId; }
        set { heroId = value; }
    }

    public TeamCharacter Hero
    {
        get { return hero; }
        set { hero = value; }
    }
}
