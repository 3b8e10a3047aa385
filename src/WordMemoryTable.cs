/*
 * Data holder for a player's record strings and update time.
 */
using UnityEngine;
using System;

public class WordMemoryTable {
	public WordMemoryTable() {
	
	}
	
	public int PlayerId{get; set;}
	public string AllRecord{get; set;}
	public string RightRecord{get; set;}
	public DateTime UpdateDate{get;set;}
}
