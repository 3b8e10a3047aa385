/*
 * Carries a message's long id, its type and an int actor mask.
 */
using UnityEngine;
public class GameMessage
{
	public long		Id;
    public GameMessageType MessageType;
    public int ActorMask;

}
