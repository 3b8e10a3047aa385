/*
 * Carries a card-sale message for one player: message id, player id, the TeamCharacter cards, a
 * timestamp and a packet string. No field is initialized, so Cards and PacketString are null until
 * set.
 */
using System;
using System.Collections.Generic;

public class SellCardNetMsg {
	private int id;
	private int playerId;
	private List<TeamCharacter> cards;
	private DateTime timpStamp;
	private string packetString;
	
	public SellCardNetMsg() {
	}
	
	public int Id{
		get{
			return id;
		}
		set {
			id = value;
		}
	}
	
	public int PlayerId{
		get{
			return playerId;
		}
		set {
			playerId = value;
		}
	}
	
	public List<TeamCharacter> Cards {
		get{
			return cards;
		}
		set {
			cards = value;
		}
	}
	
	public DateTime TimeStamp {
		get{
			return timpStamp;
		}
		set {
			timpStamp = value;
		}
	}

	public string PacketString{
		get{
			return packetString;
		}
		set {
		packetString = value; 
		}
	}
}
