/*
 * Event carrying the MNEErrorCode of a failed login, set at construction.
 */
using StateChart;

public class BattleEndLoginFailEvent: IEvent
{
	public BattleEndLoginFailEvent(MNEErrorCode code) {
		this.ErrorCode = code;
	}

    public MNEErrorCode ErrorCode { get; set; }
}
