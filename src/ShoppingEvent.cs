/*
 * Event types for the shopping machine. ShoppingEvent carries the chosen ProductItem into
 * ShoppingIdleState, and ShoppingSaveToLocalServerSuccessEvent carries the ShoppingMsg whose
 * InternalId, diamond and BookConsumeRecordList drive rewards in ShoppingSaveLocalServerState. The
 * other four carry no data and mark only an outcome or a step.
 */
using StateChart;
using UnityEngine;

public class ShoppingEvent :
	StateChart.IEvent
{
	private ProductItem mProductItem;

	public ShoppingEvent(ProductItem productitem)
	{
		mProductItem = productitem;
	}
	
	public ProductItem productItem {
		get {
			return mProductItem;
		}
	}
}

public class ShoppingFailEvent :
	StateChart.IEvent
{
	public ShoppingFailEvent ()
	{
	}
}

public class ShoppingSuccessEvent :
	StateChart.IEvent
{
	public ShoppingSuccessEvent ()
	{
	}
}

public class ShoppingSDKServerEvent :
	StateChart.IEvent
{
	public ShoppingSDKServerEvent ()
	{
	}
}

public class ShoppingSaveToLocalServerFailEvent :
	StateChart.IEvent
{
	public ShoppingSaveToLocalServerFailEvent ()
	{
	}
}

public class ShoppingSaveToLocalServerSuccessEvent :
	StateChart.IEvent
{
	private ShoppingMsg mShoppingMsg;

	public ShoppingSaveToLocalServerSuccessEvent (ShoppingMsg shoppingmsg)
	{
		mShoppingMsg = shoppingmsg;
	}

	public ShoppingMsg shoppingMsg {
		get {
			return mShoppingMsg;
		}
	}
}
