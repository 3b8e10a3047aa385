/*
 * Loads guild level rows (level and liveness threshold) from an encrypted XML table into a lazily
 * created singleton. It maps a liveness total to a level and to the progress made toward the next
 * level.
 */
using System;
using UnityEngine;
using System.IO;
using System.Xml.Linq;
using System.Collections.Generic;

public class GuildConfig
{
	private int level = 1;
	private int liveness;
    
	public int Level 
	{
		get 
		{
			return level;
		}

		set 
		{
			level = value;
		}
	}

	public int Liveness {
		get {
			return liveness;
		}
		set {
			liveness = value;
		}
	}
}

public class GuildConfigTable {

	private static GuildConfigTable mInstance;
	private List<GuildConfig>       guildTable = new List<GuildConfig>();

	public static GuildConfigTable Instance
	{
		get
		{
			if (mInstance == null)
			{
				mInstance = new GuildConfigTable();
			}
			return mInstance;
		}
	}
	public void LoadTable()
	{
		Debug.Log("GuildConfigTable LoadTable");
		string text = Utils.LoadEncryptTable("guild_level_table");
		LoadFromText(text);
	}

	public void LoadFromText(string text)
	{
		XDocument config = new XDocument();
		using (StringReader sr = new StringReader(text)) 
		{
			config = XDocument.Load (sr);
		}

		// Rows are replaced on every load, and each must have integer level and liveness
		// attributes.
		guildTable.Clear();
		{
			XElement root = config.Root;
			{
				XElement return_list = root.Element("levelitems");
				foreach (XElement item in return_list.Elements ()) 
				{
					GuildConfig config1 = new GuildConfig();
					config1.Level = int.Parse(item.Attribute ("level").Value);
					config1.Liveness = int.Parse(item.Attribute ("liveness").Value);
					guildTable.Add(config1);
				}
			}
			config = null;
		}
	}

	public int CalcLevelByLiveness(int liveness)
	{
		// Takes the last row whose threshold is reached. With rows (1,0), (2,100), (3,300), a
		// liveness of 150 gives level 2; below every threshold, it returns 1.
		GuildConfig config = guildTable.FindLast((GuildConfig p) =>{ return p.Liveness <= liveness;});
		if (config == null)
		{
			return 1;
		}
		return config.Level;
	}

	public float GetPercent(int liveness)
	{
		int level = CalcLevelByLiveness (liveness);
		// The last row's level counts as full progress. Otherwise, with the rows above, a liveness
		// of 150 gives (150-100)/(300-100) = 0.25.
		if (level == guildTable [guildTable.Count - 1].Level)
		{
			return 1.0f;
		}
		else
		{

			GuildConfig config1 = guildTable.Find ((GuildConfig p) =>{ return p.Level == level;});
			GuildConfig config2 = guildTable.Find ((GuildConfig p) =>{ return p.Level == level+1;});

			int ret2 = config2.Liveness - config1.Liveness;
			return (float)(liveness - config1.Liveness)/(float)ret2;
		}
	}
}
