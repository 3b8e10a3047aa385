/*
 * Data-free WP8 event type that carries nothing beyond its type.
 */
using StateChart;

namespace WP8
{
	public class ToRequestProductDataStateEvent : StateChart.IEvent
	{
		public ToRequestProductDataStateEvent()
		{
		}
	}
}
