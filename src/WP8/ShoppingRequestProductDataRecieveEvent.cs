/*
 * Posted and handled by the WP8 request state to reach the purchase step.
 */
using StateChart;

namespace WP8
{
	public class ShoppingRequestProductDataRecieveEvent : StateChart.IEvent
	{
		public ShoppingRequestProductDataRecieveEvent()
		{
		}
	}
}
