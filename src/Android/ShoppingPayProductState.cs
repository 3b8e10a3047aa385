/*
 * Defines payment outcome events that carry a code and a message, and the shopping state that
 * starts an in-app payment when entered. On entry it builds a key/value product description from
 * the state machine's productItem and the current player, then hands it to the IAP plugin. The
 * constructor binds only update and success events: update events are forwarded, and a success
 * event moves the machine to ShoppingSaveLocalServerState. The fail, cancel, timeout and
 * incomplete-info events get no reaction from this state.
 */
using UnityEngine;
using System.Collections.Generic;

using anysdk;

namespace Android
{
    /// <summary>
    /// Each outcome event only passes its code and message to AnySDKEventBase, so its type alone
    /// tells the reaction table which outcome occurred.
    /// </summary>
    public class ShoppingPaymentSuccessEvent : AnySDKEventBase
    {
        public ShoppingPaymentSuccessEvent(int code_, string msg_) : base(code_, msg_) {}
    }

    public class ShoppingPaymentFailEvent : AnySDKEventBase 
    {
        public ShoppingPaymentFailEvent(int code_, string msg_) : base(code_, msg_) { }
    }

    public class ShoppingPaymentCancelEvent : AnySDKEventBase 
    {
        public ShoppingPaymentCancelEvent(int code_, string msg_) : base(code_, msg_) {}
    }

    public class ShoppingPaymentTimeoutEvent : AnySDKEventBase 
    {
        public ShoppingPaymentTimeoutEvent(int code_, string msg_) : base(code_, msg_) {}
    }

    public class ShoppingPaymentInforIncompleteEvent : AnySDKEventBase
    {
        public ShoppingPaymentInforIncompleteEvent(int code_, string msg_) : base(code_, msg_) {}
    }

    public class ShoppingPayProductState : StateChart.IState<ShoppingStateMachine>
    {
        public ShoppingPayProductState(StateChart.IState<ShoppingStateMachine> outer) : base(outer) 
        {
            // Reactions are keyed by event type, so an event whose type is not bound here gets no
            // reaction from this state.
            Bind(typeof(UpdateEvent), new StateChart.Reaction<ShoppingStateMachine, StateChart.IEvent>(this.Update));
            Bind(typeof(ShoppingPaymentSuccessEvent), new StateChart.Reaction<ShoppingStateMachine, StateChart.IEvent>(this.ShoppingRequestPaymentSuccess));
        }

        protected override void OnEntry(ShoppingStateMachine fsm)
        {
            GameApplication.Instance.Log("PayProduct State");

            ProductItem item = fsm.productItem;
            Player curPlayer = GameManager.GetInstance().CurrentPlayer;

            Dictionary<string, string> productInfo = new Dictionary<string, string>();
            // The cast drops any fraction, so a real_value of 6.5 is sent as "6".
            productInfo["Product_Price"] = ((int)fsm.productItem.real_value).ToString();
            productInfo["Product_Id"] = fsm.productItem.product_id;
            productInfo["Product_Name"] = fsm.productItem.desc;
            productInfo["Server_Id"] = "1";
            productInfo["Product_Count"] = "1";
            productInfo["Role_Id"] = curPlayer.PlayerId.ToString();
            productInfo["Role_Name"] = curPlayer.Name;
            productInfo["Role_Grade"] = curPlayer.Level.ToString();
            productInfo["Role_Balance"] = curPlayer.Diamond.ToString();

            Dictionary<string, string> extInfo = new Dictionary<string, string>();
            extInfo["sdk_channel"] = AnySDK.getInstance().getChannelId();
            extInfo["game_orderid"] = "123456";

            // The extra fields travel as one string, with '$' as the separator between them.
            productInfo["EXT"] = Utils.dictionaryToString(extInfo, '$');

            // Every plugin id is logged before the choice is made.
            List<string> list = AnySDKIAP.getInstance().getPluginId();
            for (int i = 0; i < list.Count; ++i)
            {
                GameApplication.Instance.Log("plugin: " + list[i]);
            }
            // The plugin id is passed only when exactly one plugin is present; with zero or
            // several plugins, an empty id is passed.
            if (list.Count == 1)
            {
                AnySDKIAP.getInstance().payForProduct(productInfo, list[0]);
            }
            else
            {
                AnySDKIAP.getInstance().payForProduct(productInfo, "");
            }
        }

        protected override void OnExit(ShoppingStateMachine fsm)
        {
        }

        public StateChart.EResult Update(ShoppingStateMachine fsm, StateChart.IEvent evt)
        {
            // Forward passes update events on rather than handling them here.
            return StateChart.EResult.Forward;
        }

        public StateChart.EResult ShoppingRequestPaymentSuccess(ShoppingStateMachine fsm, StateChart.IEvent evt)
        {
            GameApplication.Instance.Log("payment success!");

            // The result of Transit is returned, so the transition outcome becomes this reaction's
            // result.
            return fsm.Transit(typeof(ShoppingSaveLocalServerState));
        }
    }
}
