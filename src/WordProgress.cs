/*
 * Holds one player's learning progress for one word. It tracks answer counters, an SM-2 ease
 * factor, and a bit-packed responseQuality whose low byte stores the last grade and whose higher
 * bits are flags. It also tracks a battle level earned through experience. Update is called once
 * per answer: the 0x0200 bit toggles each time, so every second call grades the last two answers
 * together and adjusts EFactor. AddExp turns answers into experience and level-ups.
 */
using System;
using UnityEngine;

public class WordProgress {
	public const int MAX = 100;
	/// <summary>
	/// Experience multiplier used by BattleLevelRewardExp.
	/// </summary>
	private const int Factor = 10;
	
	public WordProgress() {
		
	}
	
	private int id;
	public int Id {
		get {
			return id;
		}
		set {
			id = value;
		}
	}
	
	private int wordId;
	public int WordId {
		get {
			return wordId;
		}
		set {
			wordId = value;
		}
	}
	
	public string GetRowKey()
	{
		// Zero-pads to 12 digits, so wordId 42 gives "000000000042".
		return wordId.ToString("D12");
	}
	private int bookProgressId;
	public int BookProgressId {
		get {
			return bookProgressId;
		}
		set {
			bookProgressId = value;
		}
	}
	
	private int playerId;
	public int PlayerId {
		get {
			return playerId;
		}
		set {
			playerId = value;
		}
	}
	
	private int rightCount;
	public int RightCount {
		get {
			return rightCount;
		}
		set {
			rightCount = value;
		}
	}
	
	private int wrongCount;
	public int WrongCount {
		get {
			return wrongCount;
		}
		set {
			wrongCount = value;
		}
	}
	
	private int helpCount;
	public int HelpCount {
		get {
			return helpCount;
		}
		set {
			helpCount = value;
		}
	}
	
	private int progress;
	public int Progress {
		get {
			return progress;
		}
		set {
			progress = value;
		}
	}
	
	private int combo;
	public int Combo {
		get {
			return combo;
		}
		set {
			combo = value;
		}
	}
	
	// SM-2 parameter
	private float eFactor = Constants.EFACTOR_DEFAULT;
	public float EFactor {
		get {
			return eFactor;
		}
		set {
			eFactor = value;
		}
	}
	
	// SM-2 quality grade record
	private int responseQuality = 0x0100;
	/// <summary>
	/// The low byte (0xFF) holds the grade from Update, bit 0x0200 flips on every answer, and bit
	/// 0x1000 is read by HasBeenLearntToday.
	/// </summary>
	public int ResponseQuality {
		get {
			return responseQuality;
		}
		set {
			responseQuality = value;
		}
	}
	
	private SelectResult lastResult;
	public SelectResult LastResult {
		get {
			return lastResult;
		}
		set {
			lastResult = value;
		}
	}
	
	/// <summary>
	/// Both dates default to the time the object is created.
	/// </summary>
	private DateTime nextReviewDate = DateTime.Now;
	public DateTime NextReviewDate {
		get {
			return nextReviewDate;
		}
		set {
			nextReviewDate = value;
		}
	}
	
	private DateTime lastUpdate = DateTime.Now;
	public DateTime LastUpdate {
		get {
			return lastUpdate;
		}
		set {
			lastUpdate = value;
		}
	}
	
	private int lastInterval;
	public int LastInterval {
		get {
			return lastInterval;
		}
		set {
			lastInterval = value;
		}
	}
	
	private int battleLevel = 1;
	public int BatteleLevel {
		get {
			return battleLevel;
		}
		set {
			battleLevel = value;
		}
	}
		
	private int exp = 0;
	public int Exp {
		get {
			return exp;
		}
		set {
			exp = value;
		}
	}
	
	private ResponseHistory resHistory = ResponseHistory.None;
	public ResponseHistory ResHistory {
		get {
			return resHistory;
		}
		set {
			resHistory = value;
		}
	}
		
	public float GetWorldLevelDamagePercent() {
		// Ratio of the current level to the maximum, so level 5 of 10 gives 0.5.
		return (float)battleLevel / (float)GlobalData.WordBattleMaxLevel();
	}
	
	/// <summary>
	/// Adds no experience at the maximum level. Otherwise the level is recomputed from total
	/// experience, and true is returned only when it changed.
	/// </summary>
	public bool AddExp(int e) {
		if (battleLevel == GlobalData.WordBattleMaxLevel()) {
			// reach to max level
			return false;
		}
		
		exp += e;
		int nextLevel = GlobalData.WordBattleExpToLevel(exp);
		if (nextLevel != battleLevel) {
			battleLevel = nextLevel;
			return true;
		} else {
			return false;
		}
	}
	
	public bool AddExp(SelectResult result) {
		int expGet = 0;
		expGet = BattleLevelRewardExp(result);
		return AddExp(expGet);
	}
	

	/// <summary>
	/// Right or Excellent answers earn 10 and any other result earns 2, plus 10 per unit of
	/// lastInterval. Right with lastInterval 3 gives 40; Wrong gives 32.
	/// </summary>
	public int BattleLevelRewardExp(SelectResult result) {
		int expGet = 0;
		
		switch (result) {
			case SelectResult.Excellent:
			case SelectResult.Right:
				expGet = Factor;
				break;
			default:
				expGet = 2;
				break;
		}
		
		expGet += lastInterval * Factor;
		return expGet;
	}
	
	public void ResetDailyProgress()
	{
		combo = 0;
		// Restores the initial value, which clears the grade byte, the 0x0200 toggle and the
		// 0x1000 bit.
		responseQuality = 0x0100;
	}
	
	public ResponseHistory GetResponseFlag(ResponseHistory mask)
	{
		return (ResponseHistory)(responseQuality & (int)mask);
	}
	
	// Set flag without clear original flags
	public void SetResponseFlag(int flag)
	{
		responseQuality |= flag;
	}
	
	// Clear flag without clear original flags
	public void ClearResponseFlag(int flag)
	{
		responseQuality &= ~flag;
	}
	
	// Toggle flag without clear original flags
	public void ToggleResponseFlag(int flag)
	{
		responseQuality ^= flag;
	}
	
	public bool IsResponseFlagSet(int flag)
	{
		// True only when every bit in flag is set; a flag of 0 is always true.
		return (responseQuality & flag) == flag;
	}
	
	public bool HasBeenLearntToday()
	{
		return IsResponseFlagSet(0x1000);
	}
		
	public bool IsFreshWord()
	{
		// Help requests are not counted, so a word answered twice or fewer stays fresh.
		return rightCount + wrongCount <= 2;
	}
	
	/// <summary>
	/// Grades two consecutive answers: two Excellent gives Excellent, Excellent with Right gives
	/// Good, two Right gives Average, any single Right or Excellent gives Poor, and otherwise
	/// Wrong. ResponseEnum applies the same ladder but returns the enum.
	/// </summary>
	public static int AssessResponse(SelectResult first, SelectResult second) {
		ResponseHistory grade = ResponseHistory.Wrong;
		if (first == SelectResult.Excellent && second == SelectResult.Excellent) {
			grade = ResponseHistory.Excellent;
		} else if (first == SelectResult.Excellent && second == SelectResult.Right || first == SelectResult.Right && second == SelectResult.Excellent) {
			grade = ResponseHistory.Good;
		} else if (first == SelectResult.Right && second == SelectResult.Right) {
			grade = ResponseHistory.Average;
		} else if (first == SelectResult.Right || second == SelectResult.Right || first == SelectResult.Excellent || second == SelectResult.Excellent) {
			grade = ResponseHistory.Poor;
		}
		
		return (int)grade;
	}
	
	public static ResponseHistory ResponseEnum(SelectResult first, SelectResult second) {
		ResponseHistory res = ResponseHistory.Wrong;
		
		if (first == SelectResult.Excellent && second == SelectResult.Excellent) {
			res = ResponseHistory.Excellent;
		} else if (first == SelectResult.Excellent && second == SelectResult.Right || first == SelectResult.Right && second == SelectResult.Excellent) {
			res = ResponseHistory.Good;
		} else if (first == SelectResult.Right && second == SelectResult.Right) {
			res = ResponseHistory.Average;
		} else if (first == SelectResult.Right || second == SelectResult.Right || first == SelectResult.Excellent || second == SelectResult.Excellent) {
			res = ResponseHistory.Poor;
		}
		
		return res;
	}
			
	public void Update(SelectResult selection) {
		// The bit starts cleared, so the first call sets it and skips grading; the second clears
		// it and grades the pair.
		ToggleResponseFlag(0x0200);
			
		switch(selection) {
		case SelectResult.Right:
		case SelectResult.Excellent:
			++RightCount;
			Combo += 1;
			break;
		case SelectResult.Wrong:
		case SelectResult.Timeout:
			++WrongCount;
			Combo = 0;
			break;
		case SelectResult.AskHelp:
			++HelpCount;
			Combo = 0;
			break;
		}
	
		if (!IsResponseFlagSet(0x0200)) {
			int quality = AssessResponse(lastResult, selection);
			resHistory = ResponseEnum(LastResult, selection);
			
			// Clears the low byte before OR-ing in the new grade so old grade bits do not mix in.
			ClearResponseFlag(0xFF);
			SetResponseFlag(quality);
		
			// SM-2 ease update: a quality of 5 adds 0.1, while 3 gives 0.1 - 2 × (0.08 + 0.04) =
			// -0.14. The result never drops below EFACTOR_MIN_THRESHOLD.
			float newFactor = EFactor + (0.1f - (5 - quality) * (0.08f + Math.Abs((5 - quality) * 0.02f)));
			EFactor = Math.Max(Constants.EFACTOR_MIN_THRESHOLD, newFactor);
		}
		
		// Saved so the next graded call pairs it with the following answer.
		lastResult = selection;
	}
}
