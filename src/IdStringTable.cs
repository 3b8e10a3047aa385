/*
 * Holds a lazily created, process-wide map from string ids to texts, filled from the idstring text
 * asset in Resources. The XML is read through its root's string_items element, whose child
 * elements each give a desc_id key and a text value.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Linq;

public class IdStringTable
{
	private static IdStringTable mInstance = null;

	public static IdStringTable Instance {
		get {
			if (mInstance == null)
            {
				mInstance = new IdStringTable();
			}
			
			return mInstance;
		}
	}

	private Dictionary<string, string> mIdStrings = new Dictionary<string, string>();

	public void LoadIdStringTable()
    {
        Debug.Log("LoadIdStringTable");
        TextAsset tableText = Resources.Load("idstring") as TextAsset;
        LoadFromText(tableText.text);
	}
	
	public void LoadFromText(string text)
    {
        XDocument xmlDoc = new XDocument();
        using (StringReader textreader = new StringReader(text))
        {
            xmlDoc = XDocument.Load(textreader);
        }

		// Reloading clears earlier entries. Dictionary.Add throws ArgumentException on a duplicate
		// desc_id, and a missing attribute throws on .Value.
		mIdStrings.Clear();

		var idstrings = 
			from info in xmlDoc.Root.Element("string_items").Elements()
				select info;
		foreach (var item in idstrings) {
			
			string key = item.Attribute("desc_id").Value;
			string val = item.Attribute("text").Value;
			mIdStrings.Add(key, val);
		}

        xmlDoc = null;
	}

	public string GetString(string key)
    {
		string ret = string.Empty;
		// TryGetValue sets ret to null on a miss, so an unknown key returns null rather than an
		// empty string.
		mIdStrings.TryGetValue(key, out ret);
		return ret;
    }

	public string GetString(int key) {
		// Integer ids are looked up by their decimal text, so 42 becomes "42".
		string keystr = key.ToString();
		return this.GetString(keystr);
	}




}
