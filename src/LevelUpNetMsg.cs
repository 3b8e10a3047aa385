/*
 * Carries a card level-up for a player: the target card and the cards used as material.
 */
using System.Collections.Generic;

	public class LevelUpNetMsg
	{
		int id = 0;
		int playerId = 0;
        TeamCharacter targetCard = null;
        /// <summary>
        /// The material list starts empty, while the target card starts null.
        /// </summary>
        List<TeamCharacter> materialCardList = new List<TeamCharacter>();

        public LevelUpNetMsg ()
		{
		}
		
		public int Id {
			get {
				return id;
			}
			set {
				id = value;
			}
		}
		public int PlayerId {
			get {
				return playerId;
			}
			set {
				playerId = value;
			}
		}
        public TeamCharacter TargetCard
        {
			get {
				return targetCard;
			}
			set {
				targetCard = value;
			}
		}
        public List<TeamCharacter> MaterialCardList
        {
			get {
				return materialCardList;
			}
			set {
				materialCardList = value;
			}
		}
	}
