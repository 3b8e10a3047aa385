/*
 * Holds a long actor id behind a read-write property; the four other methods have empty bodies.
 */
using UnityEngine;

public class GameActor {
	private long mActorId;

	public long ActorId {get{return mActorId;}set{mActorId = value;}}

	public void Create()
	{
		
	}
	
	public void Release()
	{
		
	}
	
	public void ReceiveMessage()
	{
		
	}
	
	public void PostMessage()
	{
		
	}
	
}
