/*
 * Data-free event that moves the IOS purchase state on to saving.
 */
using StateChart;

namespace IOS
{
	public class ShoppingFinishPurchaseSuccessEvent : StateChart.IEvent
	{
		public ShoppingFinishPurchaseSuccessEvent()
		{
		}
	}
}
