/*
 * Shared context for the shopping states: the shop UI script, and the product being bought, which
 * ShoppingIdleState sets and the save state clears.
 */
using UnityEngine;
using StateChart;

public class ShoppingStateMachine : StateChart.IStateMachine<ShoppingStateMachine>
{

	private ShopSystemUI	mShopSystemScript;

	public ShoppingStateMachine()
	{

	}

	public ShopSystemUI shopSystemUIScript {
		get { return mShopSystemScript; }
		set { mShopSystemScript = value; }
	}

	public ProductItem productItem{get;set;}

}
