/*
 * Lazily created singleton that keeps an in-memory list of TeamCharacter cards. It supports
 * adding, removing and looking up cards by Id, and querying the cards in the team.
 */
using System.Collections.Generic;
using System.Xml.Linq;

public class PocketSystem
{
	private static PocketSystem mInstance;
	public static PocketSystem Instance {
		get
		{
			if(mInstance == null)
			{
				mInstance = new PocketSystem();
			}
			return mInstance;
		}
	}
	
	private List<TeamCharacter> mCardList = new List<TeamCharacter>();
	
	public void AddCard(TeamCharacter card, bool checkid)
	{
		// Without checkid the card is appended even if its Id is already present. With checkid,
		// any card with the same Id is replaced and the new card moves to the end.
		if(checkid == false)
		{
			mCardList.Add(card);
		}
		else
		{
			TeamCharacter existcard = mCardList.Find(p=>p.Id == card.Id);
			if(existcard != null)
			{
				mCardList.Remove(existcard);
			}
			mCardList.Add(card);
		}
	}
	
	public void RemoveCard(TeamCharacter card)
	{
		// The card is matched by Id, not by reference.
		TeamCharacter existcard = mCardList.Find(p=>p.Id == card.Id);
		if(existcard != null)
		{
			mCardList.Remove(existcard);
		}
	}
	
	public TeamCharacter FindCardById(int id)
	{
		return mCardList.Find(p=>p.Id==id);
	}
	
	public List<TeamCharacter> GetCardSInTeam()
	{
		// Returns a new list each call.
		return mCardList.FindAll(p=>p.IsInTeam());
	}
	
	public int GetCount()
	{
		return mCardList.Count;
		
	}
}
