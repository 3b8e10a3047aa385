/*
 * Skill is a plain record of a skill's category, id, level, text, type, target, round count and
 * factor. SkillContainer holds the skills list, writes it to and reads it from XML by path or from
 * a string, and looks skills up.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

public class Skill
{	
    //技能分类
    private SkillCategory category;
	//技能ID
	private int id;
    //技能等级
    private int level;
	//技能名称
	private string name = string.Empty;
	//技能描述
	private string description = string.Empty;
    //技能类型
    private SkillType skillType;
    //技能方向
    private int target;
    //回合数
    private int round;
    //加成系数
    private float factor;

    public Skill()
    {
    }

    public SkillCategory Category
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

    public int Id
    {
        get
        {
            return id;
        }
        set
        {
            id = value;
        }
    }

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
            return description;
        }
        set
        {
            description = value;
        }
    }

    public SkillType SkillType
    {
        get
        {
            return skillType;
        }
        set
        {
            skillType = value;
        }
    }

    public int Target
    {
        get
        {
            return target;
        }
        set
        {
            target = value;
        }
    }

    public int Round
    {
        get
        {
            return round;
        }
        set
        {
            round = value;
        }
    }

    public float Factor
    {
        get
        {
            return factor;
        }
        set
        {
            factor = value;
        }
    }
}

/// <summary>
/// TaskContainer uses the same Collection root, so the two files differ only in the Skills or Tasks
/// array element. Deserializing one kind as the other ignores the unknown elements and yields an
/// empty list.
/// </summary>
[XmlRoot("Collection")]
public class SkillContainer
{
    [XmlArray("Skills")]
    [XmlArrayItem("Skill")]
    public List<Skill> skills = new List<Skill>();

    public SkillContainer()
    {
    }

    public void Save(string path)
    {
        XmlSerializer serializer = new XmlSerializer(typeof(SkillContainer));
        // FileMode.Create truncates an existing file before the XML is written.
        using (FileStream stream = new FileStream(path, FileMode.Create))
        {
            serializer.Serialize(stream, this);
        }
    }

    public static SkillContainer Load(string path)
    {
        XmlSerializer serializer = new XmlSerializer(typeof(SkillContainer));
        // FileMode.Open throws when the file is missing instead of returning an empty container.
        using (FileStream stream = new FileStream(path, FileMode.Open))
        {
            return serializer.Deserialize(stream) as SkillContainer;
        }
    }

    public static SkillContainer LoadFromText(string text)
    {
        XmlSerializer serializer = new XmlSerializer(typeof(SkillContainer));
        return serializer.Deserialize(new StringReader(text)) as SkillContainer;
    }

    public Skill Find(SkillCategory category, int id)
    {
        // Both category and id must match, so equal ids in different categories are distinct
        // skills; returns the first match or null.
        return skills.Find(s => s.Category == category && s.Id == id);
    }
}
