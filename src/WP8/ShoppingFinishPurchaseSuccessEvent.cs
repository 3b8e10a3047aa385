/*
 * Posted and handled by the WP8 purchase state to move on to saving.
 */
using StateChart;

namespace WP8
{
	public class ShoppingFinishPurchaseSuccessEvent : StateChart.IEvent
	{
		public ShoppingFinishPurchaseSuccessEvent()
		{
		}
	}
}
