/*
 * Loads card-union records from an encrypted XML table into a lazily created shared instance, then
 * checks a team's character ids against every record and applies each matching record's bonus to
 * the team. LoadTable or LoadFromText must run before matching, because matching scans only the
 * loaded UnionRecords list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Security.Cryptography;
using Newtonsoft.Json;


public class CardUnionTable
{
    private static CardUnionTable mInstance;
    public List<CardUnionRecord> UnionRecords = new List<CardUnionRecord>();
    public CardUnionTable()
    {

    }
    public static CardUnionTable Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new CardUnionTable();
            }
            return mInstance;
        }
    }
    public void LoadTable()
    {
        
        string text = Utils.LoadEncryptTable ("card_union_table");
        this.LoadFromText (text);
    }
    public void LoadFromText(string text)
    {

        XDocument doc;
        using (StringReader stream = new StringReader(text))
        {
            doc = XDocument.Load(stream);
        }
        // XDocument.Load runs before this clear, so malformed XML throws while the previous
        // records are still intact; reloading replaces the records rather than appending to them.
        UnionRecords.Clear();
        var table = doc.Root;
        var datas = table.Element("unions");
        {
            var rows = datas.Elements();
            foreach (var dataRow in rows)
            {
                CardUnionRecord __record = new CardUnionRecord();
                int __id = int.Parse(dataRow.Attribute("id").Value);
                __record.Id = __id;
                string __name = dataRow.Attribute("name").Value;
                __record.Name = __name;
                string __desc = dataRow.Attribute("desc").Value;
                __record.Desc = __desc;
                // BEGIN type is List<int>
                for (int j=1;j<=6;j++) 
                {
                    // Reads the attributes party1 through party6, and a zero skips that slot. For
                    // example, party1=101 and party2=0 give Partners [101]. A missing attribute
                    // throws.
                    int __list_element = int.Parse(dataRow.Attribute("party" + j).Value);
                    if(__list_element!=0)
                    __record.Partners.Add(__list_element);
                }
                // END type is List<int>
                float __hp_percent = float.Parse(dataRow.Attribute("hp_percent").Value);
                __record.HpPercent = __hp_percent;
                float __atk_percent = float.Parse(dataRow.Attribute("atk_percent").Value);
                __record.AtkPercent = __atk_percent;
                UnionRecords.Add(__record);
            }
        }
        doc = null;
    }
    public List<CardUnionRecord> MatchUnion(List<int> cids)
    {
        List<CardUnionRecord> matches = new List<CardUnionRecord>();
        for (int i = 0; i < UnionRecords.Count; ++i)
        {
            if (UnionRecords[i].Match(cids))
                matches.Add(UnionRecords[i]);
        }
        return matches;
    }
    public List<CardUnionRecord> MatchUnion(List<TeamCharacter> cards)
    {
        List<int> cids = new List<int>();
        foreach (TeamCharacter card in cards)
        {
            // Null entries are skipped, so only present characters' ids are passed to the id-based
            // overload.
            if (card != null)
                cids.Add(card.CharacterId);
        }
        return MatchUnion(cids);
    }
    public void ApplyBonus(List<TeamCharacter> cards)
    {
        List<CardUnionRecord> matches = MatchUnion(cards);

        // Every matching record applies its own bonus in list order, so several matching unions
        // stack on the same cards.
        for (int i = 0; i < matches.Count; ++i)
            matches[i].ApplyBonus(cards);
    }
    public void ApplyGuildAddtion(List<TeamCharacter> cards, int hp, int attack)
    {
        for (int i = 0; i < cards.Count; ++i)
        {
            if (cards[i] == null)
                continue;
            // A percentage of the current value is added. For example, attack 10 on Attack 250
            // adds 250*10/100 = 25, giving 275.
            cards[i].Attack += cards[i].Attack * attack / 100;
            cards[i].HP += cards[i].HP * hp / 100;
        }
    }

    public List<CardUnionRecord> FindRecordByCardId(int cid)
    {
        // Returns every record that lists cid as a partner, or an empty list if none does.
        return UnionRecords.FindAll(p => p.Partners.Contains(cid));
    }
}
