// Stand-in for the AnySDK Unity plug-in (namespace anysdk): answers by SendMessage to the listener's GameObject on a later frame; no sign-in, no payment (AnySDKIAP.TestAnswerPaid is a test-only switch).
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace anysdk
{
    public enum UserActionResultCode
    {
        kInitSuccess = 0, kInitFail, kLoginSuccess, kLoginNetworkError, kLoginNoNeed, kLoginFail, kLoginCancel,
        kLogoutSuccess, kLogoutFail, kPlatformEnter, kPlatformBack, kPausePage, kExitPage, kAntiAddictionQuery,
        kRealNameRegister, kAccountSwitchSuccess, kAccountSwitchFail, kOpenShop
    }

    public enum IAPActionResultCode
    {
        kPaySuccess = 0, kPayFail, kPayCancel, kPayNetworkError, kPayProductionInforIncomplete, kPayInitSuccess,
        kPayInitFail, kPayNowPaying, kPayRechargeSuccess
    }

    public enum ShareActionResultCode { kShareSuccess = 0, kShareFail, kShareCancel, kShareNetworkError }

    // Holds the listener set by setListener and posts "code"/"msg" results to it.
    public abstract class AnySDKPluginBase
    {
        string listenerObject;
        string listenerMethod;

        public void setListener(MonoBehaviour listener, string method)
        {
            listenerObject = listener.gameObject.name;
            listenerMethod = method;
        }

        // The listener is looked up when the answer is delivered, as the plug-in's UnitySendMessage does.
        protected void Answer(int code, string msg)
        {
            string text = AnySDKUtil.dictionaryToString(new Dictionary<string, string> { { "code", code.ToString() }, { "msg", msg } });
            AnySDKCallbackRunner.Post(() =>
            {
                GameObject go = listenerObject == null ? null : GameObject.Find(listenerObject);
                if (go == null)
                {
                    Debug.Log("anysdk stand-in: no listener for " + text);
                    return;
                }
                go.SendMessage(listenerMethod, text);
            });
        }
    }

    public class AnySDK
    {
        static AnySDK instance;
        public static AnySDK getInstance() { return instance ?? (instance = new AnySDK()); }

        /// <summary>
        /// Ignores the secret, private key and server, and answers kInitSuccess to the user
        /// listener; the plug-in starts the native SDK with them.
        /// </summary>
        public void init(string appKey, string appSecret, string privateKey, string oauthLoginServer)
        {
            AnySDKUser.getInstance().AnswerInit(appKey);
        }

        /// <summary>
        /// A fixed channel id here; the plug-in returns the channel of the packaged build.
        /// </summary>
        public string getChannelId() { return "000000"; }
    }

    public class AnySDKUser : AnySDKPluginBase
    {
        static AnySDKUser instance;
        public static AnySDKUser getInstance() { return instance ?? (instance = new AnySDKUser()); }

        internal void AnswerInit(string appKey) { Answer((int)UserActionResultCode.kInitSuccess, "init " + appKey); }

        // No sign-in service here: login fails and no token is made.
        public void login() { Answer((int)UserActionResultCode.kLoginFail, "stand-in: no sign-in service"); }

        /// <summary>
        /// Always false here, since login never succeeds; the plug-in reports the real sign-in
        /// state.
        /// </summary>
        public bool isLogined() { return false; }
    }

    public class AnySDKIAP : AnySDKPluginBase
    {
        // TEST-ONLY: a test sets this to make payForProduct answer kPaySuccess; default false answers kPayFail.
        public static bool TestAnswerPaid = false;

        static AnySDKIAP instance;
        public static AnySDKIAP getInstance() { return instance ?? (instance = new AnySDKIAP()); }

        public List<string> getPluginId() { return new List<string> { "standin_iap" }; }

        public void payForProduct(Dictionary<string, string> info, string pluginId)
        {
            string product;
            info.TryGetValue("Product_Id", out product);
            if (TestAnswerPaid)
            {
                Answer((int)IAPActionResultCode.kPaySuccess, "test answer paid: " + product);
            }
            else
            {
                Answer((int)IAPActionResultCode.kPayFail, "stand-in: no payment made for " + product);
            }
        }
    }

    public class AnySDKShare : AnySDKPluginBase
    {
        static AnySDKShare instance;
        public static AnySDKShare getInstance() { return instance ?? (instance = new AnySDKShare()); }

        /// <summary>
        /// Answers kShareSuccess without sharing anything, where the plug-in opens the share
        /// service.
        /// </summary>
        public void share(Dictionary<string, string> info)
        {
            string title;
            info.TryGetValue("title", out title);
            Answer((int)ShareActionResultCode.kShareSuccess, "shared " + title);
        }
    }

    public class AnySDKPush
    {
        static AnySDKPush instance;
        public static AnySDKPush getInstance() { return instance ?? (instance = new AnySDKPush()); }

        public bool Started { get; private set; }
        public string Alias { get; private set; }

        /// <summary>
        /// startPush, closePush and setAlias only store state and log; no push service is
        /// contacted.
        /// </summary>
        public void startPush() { Started = true; Debug.Log("AnySDKPush.startPush"); }
        public void closePush() { Started = false; Debug.Log("AnySDKPush.closePush"); }
        public void setAlias(string alias) { Alias = alias; Debug.Log("AnySDKPush.setAlias " + alias); }
    }

    // Callback strings are a JSON object of string values, e.g. {"code":"1","msg":"..."}.
    public static class AnySDKUtil
    {
        public static Dictionary<string, string> stringToDictionary(string text)
        {
            return JsonSerializer.Deserialize<Dictionary<string, string>>(text);
        }

        internal static string dictionaryToString(Dictionary<string, string> map)
        {
            return JsonSerializer.Serialize(map, new JsonSerializerOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping });
        }
    }

    // Hidden object that delivers queued answers in its Update, i.e. on the next frame.
    internal class AnySDKCallbackRunner : MonoBehaviour
    {
        static readonly Queue<System.Action> pending = new Queue<System.Action>();
        static AnySDKCallbackRunner runner;

        internal static void Post(System.Action answer)
        {
            pending.Enqueue(answer);
            if (runner == null)
            {
                GameObject go = new GameObject("AnySDKCallbackRunner");
                Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<AnySDKCallbackRunner>();
            }
        }

        void Update()
        {
            int count = pending.Count;
            for (int i = 0; i < count; ++i)
            {
                pending.Dequeue()();
            }
        }
    }
}
