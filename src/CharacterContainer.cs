/*
 * Holds the card templates as an XML list under the root CharacterCollection, loaded from a file
 * path or text and saved to a path. Lookups never return the stored template itself: they return a
 * clone whose HP and attack are either interpolated from a level or taken from the caller.
 */
using UnityEngine;
using System;
using System.IO;
using System.Xml.Serialization;
using System.Collections.Generic;

[XmlRoot("CharacterCollection")]
public class CharacterContainer
{

    [XmlArray("Characters")]
	[XmlArrayItem("Character")]
	public List<Character> characters = new List<Character>();

	public CharacterContainer()
	{

	}

    public void Save(string path)
	{
		XmlSerializer serializer = new XmlSerializer(typeof( CharacterContainer ) );
		// FileMode.Create overwrites any existing file at path.
		using( var stream = new FileStream( path, FileMode.Create ) )
		{
			serializer.Serialize( stream, this );
		}
	}

	public static CharacterContainer Load(string path)
	{
		XmlSerializer serializer = new XmlSerializer(typeof( CharacterContainer ) );
		using( var stream = new FileStream( path, FileMode.Open ) )
		{
			return serializer.Deserialize( stream ) as CharacterContainer;
		}
	}

	public static CharacterContainer LoadFromText(string text) 
	{
		XmlSerializer serializer = new XmlSerializer(typeof( CharacterContainer ) );
		return serializer.Deserialize(new StringReader(text)) as CharacterContainer; 
	}

	/// <summary>
	/// Gets the character.
	/// </summary>
	/// <returns>The character.</returns>
    /// <param name="characterId">Character identifier.</param>
    /// <param name="level">Character level.</param>
    public Character GetCharacter(int characterId, int level)
	{
        // Level 0 returns null before any lookup.
        if( 0 == level )
            return null;

		Character ret = null;
		// The first template with a matching id is used; an unknown id returns null.
		Character p = characters.Find(c=> c.CharacterId == characterId );
		if( p != null )
		{
			ret = p.Clone();  
			// Same truncated interpolation as InitHp and InitAttack, so level 1 gives the start
			// values.
			ret.CurrentHP = p.StartHP + (p.MaxHP - p.StartHP) / p.MaxLevel * (level - 1);
			ret.HP = ret.CurrentHP;
			ret.Attack = p.StartAttack + (p.MaxAttack - p.StartAttack) / p.MaxLevel * (level - 1);
            ret.Level = level;
		}

		return ret;
    }

    public Character GetMonsterCharacter(int characterId, int hp, int attack)
    {
        // Ids larger than the number of templates return null without a search.
        if (characterId > characters.Count)
            return null;
        
        Character ret = null;
        Character p = characters.Find(c => c.CharacterId == characterId);
        if (p != null)
        {
            ret = p.Clone();
            ret.CurrentHP = hp;
            ret.HP = hp;
            ret.Attack = attack;
        }

        return ret;
    }

    public Character GetMonsterCharacter(int characterId, int hp, int maxhp, int attack)
    {
        if (characterId > characters.Count)
            return null;

        Character ret = null;
        Character p = characters.Find(c => c.CharacterId == characterId);
        if (p != null)
        {
            ret = p.Clone();
            ret.CurrentHP = hp;
            // Unlike the three-argument overload, this one sets current and full HP separately,
            // for a card that is already damaged.
            ret.HP = maxhp;
            ret.Attack = attack;
        }

        return ret;
    }
}
