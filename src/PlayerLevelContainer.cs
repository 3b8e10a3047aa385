/*
 * Stores the level table as an ordered list that round-trips through XML, from a file or a string.
 * Lookups take a 1-based level, read position level minus one, and treat each entry's Exp as a
 * total-experience threshold.
 */
using System.Xml.Serialization;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

[XmlRoot("PlayerLevelCollection")]
public class PlayerLevelContainer
{
	[XmlArray("PlayerLevels"), XmlArrayItem("PlayerLevel")]
	public List<PlayerLevel> playerLevels = new List<PlayerLevel>();
	
	public void Save(string path)
	{
		var serializer = new XmlSerializer(typeof(PlayerLevelContainer));
		using(var stream = new FileStream(path, FileMode.Create))
		{
			serializer.Serialize(stream, this);
		}
	}
	
	public static PlayerLevelContainer Load(string path)
	{
		var serializer = new XmlSerializer(typeof(PlayerLevelContainer));
		using(var stream = new FileStream(path, FileMode.Open))
		{
			return serializer.Deserialize(stream) as PlayerLevelContainer;
		}
	}
	
	public static PlayerLevelContainer LoadFromText(string text)
	{
		var serializer = new XmlSerializer(typeof(PlayerLevelContainer));
		return serializer.Deserialize(new StringReader(text)) as PlayerLevelContainer;
	}
	
	public PlayerLevel GetPlayerLevel(int level)
	{
		// A level equal to Count still passes and reads the last entry.
		if (level > playerLevels.Count)
			return null;
		var playerlevel = playerLevels[level - 1];
		return playerlevel;
	}
	public PlayerLevel NextLevel(int current)
	{
		return GetPlayerLevel(current + 1);
	}
	/// <summary>
	/// Returns one below the first entry whose Exp exceeds totalexp: with thresholds 0, 100 and 250
	/// for levels 1 to 3, 120 gives 2, 300 falls through to the last Level, and an empty list gives
	/// 0.
	/// </summary>
	public int GetLevelByTotalExp(int totalexp)
	{
		int level = 0;
		for (int idx=0;idx<playerLevels.Count;idx++)
		{
			var playerlevel = playerLevels[idx];
			level = playerlevel.Level;
			if (totalexp < playerlevel.Exp)
				return level - 1;
		}
		return level;
	}
	
	public PlayerLevel GetTotalBonus(int level)
	{
		var toatlbonus = new PlayerLevel();
		for (int idx=0;idx<level;idx++)
		{
			var playerLevel = playerLevels[idx];
			toatlbonus.LeadershipBonus += playerLevel.LeadershipBonus;
			toatlbonus.MaxfriendBonus += playerLevel.MaxfriendBonus;
			toatlbonus.StaminaBonus += playerLevel.StaminaBonus;
			// Exp is overwritten, not summed, so it ends as the Exp of entry number level.
			toatlbonus.Exp = playerLevel.Exp;
		}
		toatlbonus.Level = level;
		return toatlbonus;
	}
}
