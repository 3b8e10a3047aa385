/*
 * Connects the AnySDK plugin to the game through a state machine and string-named callbacks. Awake
 * stores the component as a static instance. Start builds the state machine, with a main state and
 * four child states, and starts it in the idle state. Init starts the SDK and registers the three
 * ExternalCall methods, which the SDK later calls with an encoded "code"/"msg" message. User and
 * init results become state-machine events, payment results go to ShopSystem, and share results
 * set a flag on the ShareUI. InitSuccess is shared by the user and payment paths, and Update feeds
 * every frame's delta time to the state machine.
 */
using UnityEngine;
using anysdk;
using System.Collections.Generic;

using StateChart;


public class AnySDKToolKit : MonoBehaviour
{
    /// <summary>
    /// Backing field for InitSuccess. The user callback and the payment callback both set it on
    /// their init results. Init reads it to avoid starting the SDK twice.
    /// </summary>
    public bool initSuccess = false;
    /// <summary>
    /// Assigned in Awake, so it stays null until some instance has awoken. If more than one
    /// instance exists, the last one to wake replaces the others.
    /// </summary>
    private static AnySDKToolKit mInstance;

    /// <summary>
    /// Only set in Start. Update and every callback dereference it, so none of them may run before
    /// Start.
    /// </summary>
    public IStateMachine<AnySDKStateMachine> IAnySDKFsm { get; set; }
    public bool InitSuccess { get { return this.initSuccess; } set { this.initSuccess = value; } }
    /// <summary>
    /// Asks the SDK on every read instead of caching a value, so it always reflects the current
    /// login state.
    /// </summary>
    public bool IsLogined { get { return AnySDKUser.getInstance().isLogined(); } }

    public static AnySDKToolKit Instance
    {
        get { return mInstance; }
    }

    void Awake()
    {
        mInstance = this;
    }


    // Use this for initialization
    void Start()
    {
        AnySDKStateMachine fsm = new AnySDKStateMachine();
        IAnySDKFsm = fsm;

        // Gives the state machine a back-reference to this component.
        fsm.anySDKToolKitScript = this;

        // define main state
        AnySDKMainState mainState = new AnySDKMainState(null);

        // define child state
        AnySDKIdleState IdelState = new AnySDKIdleState(mainState);
        // Each child state takes mainState as its parent. Apart from IdelState, which goes to
        // fsm.Init, none of these locals is used again in this method.
        AnySDKInitState InitState = new AnySDKInitState(mainState);
        AnySDKLoginState LoginState = new AnySDKLoginState(mainState);
        AnySDKPaymnetState PayState = new AnySDKPaymnetState(mainState);

        // init
        fsm.Init(IdelState);

        AnySDKPush.getInstance().startPush();
    }

    // Update is called once per frame
    void Update()
    {
        // Uses RealTime.deltaTime when GameApplication says to ignore the time scale. Otherwise it
        // uses Time.deltaTime, which Unity scales by Time.timeScale.
        float timeScaleTime = GameApplication.Instance.IsIngoreTimeScale ? RealTime.deltaTime : Time.deltaTime;
        IAnySDKFsm.ProcessEvent(new UpdateEvent(timeScaleTime));
    }

    /// <summary>
    /// Returns early once InitSuccess is true. That flag only changes when the SDK reports back
    /// through a callback, so calls made before that report run the initialization again.
    /// </summary>
    public void Init()
    {
        GameApplication.Instance.Log("AnySDKToolKit try init");
        if (InitSuccess)
        {
            return;
        }
        GameApplication.Instance.Log("AnySDKToolKit.InitNow");

        //game unique id
        string appKey = "YOUR_APP_KEY";
        string appSecret = "YOUR_APP_SECRET";
        string privateKey = "YOUR_PRIVATE_KEY";

        string oauthLoginServer = "http://oauth.anysdk.com/api/OauthLoginDemo/Login.php";
        AnySDK.getInstance().init(appKey, appSecret, privateKey, oauthLoginServer);
        // The callbacks are registered by method name as strings. If UserExternalCall,
        // IAPExternalCall or ShareExternalCall is renamed, its SDK results are no longer
        // delivered.
        AnySDKUser.getInstance().setListener(this, "UserExternalCall");
        AnySDKIAP.getInstance().setListener(this, "IAPExternalCall");

        AnySDKShare.getInstance().setListener(this, "ShareExternalCall");
       
        GameApplication.Instance.Log("AnySDKToolKit set listener ok");

    }

    private void UserExternalCall(string msg)
    {
        Debug.Log("UserExternalCall(" + msg + ")");

        // The parsed message must contain both "code" and "msg" keys, or the dictionary indexer
        // throws KeyNotFoundException. A code that is not integer text makes Convert.ToInt32 throw
        // FormatException.
        Dictionary<string, string> dicMsg = AnySDKUtil.stringToDictionary(msg);
        int flag = System.Convert.ToInt32(dicMsg["code"]);
        string contentStr = dicMsg["msg"];

        // Codes with no matching case fall to default and are dropped. Platform enter/back, pause,
        // exit page and open shop are also received but have no effect.
        switch ((UserActionResultCode)flag)
        {
            case UserActionResultCode.kInitSuccess:
                {
                    GameApplication.Instance.Log("kInitSuccess");
                    InitSuccess = true;
                    IAnySDKFsm.ProcessEvent(new AnySDKInitSuccessEvent(flag, contentStr));
                }
                break;
            case UserActionResultCode.kInitFail:
                {
                    GameApplication.Instance.Log("kInitFail");
                    InitSuccess = false;
                    IAnySDKFsm.ProcessEvent(new AnySDKInitFailEvent(flag, contentStr));
                }
                break;


            // Both codes produce the same success event, so the states cannot tell a fresh login
            // from a login that was not needed.
            case UserActionResultCode.kLoginSuccess:
            case UserActionResultCode.kLoginNoNeed:
                {
                    GameApplication.Instance.Log("kLoginSuccess | kLoginNoNeed");
                    IAnySDKFsm.ProcessEvent(new AnySDKLoginSuccessEvent(flag, contentStr));

                }
                break;
            case UserActionResultCode.kLoginNetworkError:
                {
                    GameApplication.Instance.Log("kLoginNetworkError");
                    IAnySDKFsm.ProcessEvent(new AnySDKLoginNetErrorEvent(flag, contentStr));

                }
                break;
            case UserActionResultCode.kLoginCancel:
                {
                    GameApplication.Instance.Log("kLoginCancel");

                    IAnySDKFsm.ProcessEvent(new AnySDKLoginCancelEvent(flag, contentStr));

                }
                break;
            case UserActionResultCode.kLoginFail:
                {
                    GameApplication.Instance.Log("kLoginFail");

                    IAnySDKFsm.ProcessEvent(new AnySDKLoginCancelEvent(flag, contentStr));

                }
                break;
            case UserActionResultCode.kLogoutSuccess:
                {
                    IAnySDKFsm.ProcessEvent(new AnySDKLoginOutSuccessEvent(flag, contentStr));
                }
                break;
            case UserActionResultCode.kLogoutFail:
                {
                    IAnySDKFsm.ProcessEvent(new AnySDKLoginOutFailEvent(flag, contentStr));
                }
                break;
            case UserActionResultCode.kPlatformEnter:
                break;
            case UserActionResultCode.kPlatformBack:
                break;
            case UserActionResultCode.kPausePage:
                break;
            case UserActionResultCode.kExitPage:
                break;
            case UserActionResultCode.kAntiAddictionQuery:

                {
                    IAnySDKFsm.ProcessEvent(new AnySDKAntiAddictionEvent(flag, contentStr));
                }
                break;
            case UserActionResultCode.kRealNameRegister:
                {
                    IAnySDKFsm.ProcessEvent(new AnySDKRealNameEvent(flag, contentStr));
                }
                break;
            case UserActionResultCode.kAccountSwitchSuccess:
                {
                    IAnySDKFsm.ProcessEvent(new AnySDKAccountSwitchSuccessEvent(flag, contentStr));
                }
                break;
            case UserActionResultCode.kAccountSwitchFail:
                {
                    IAnySDKFsm.ProcessEvent(new AnySDKAccountSwitchFailEvent(flag, contentStr));
                }
                break;
            case UserActionResultCode.kOpenShop:
                break;
            default:
                break;
        }

    }

    /// <summary>
    /// Payment init results go through the same InitSuccess flag and init events as the user path,
    /// so whichever init result arrives last decides the flag. The other payment outcomes bypass
    /// the state machine and go to ShopSystem as Android shopping events.
    /// </summary>
    void IAPExternalCall(string msg)
    {
        GameApplication.Instance.Log("IAPExternalCall(" + msg + ")");
        Dictionary<string, string> dicMsg = AnySDKUtil.stringToDictionary(msg);
        int flag = System.Convert.ToInt32(dicMsg["code"]);
        string contentStr = dicMsg["msg"];
        GameApplication.Instance.Log(string.Format("IAPExternalCall code:{0}---msg:{1}", flag, contentStr));
        switch ((IAPActionResultCode)flag)
        {
            case IAPActionResultCode.kPayInitSuccess:
                {
                    GameApplication.Instance.Log("kPayInitSuccess");
                    InitSuccess = true;
                    IAnySDKFsm.ProcessEvent(new AnySDKInitSuccessEvent(flag, contentStr));
                }
                break;
            case IAPActionResultCode.kPayInitFail:
                {
                    GameApplication.Instance.Log("kPayInitFail");
                    InitSuccess = false;
                    IAnySDKFsm.ProcessEvent(new AnySDKInitFailEvent(flag, contentStr));
                }
                break;
            // A recharge success is only logged and produces no event.
            case IAPActionResultCode.kPayRechargeSuccess:
                {
                    GameApplication.Instance.Log("kPayRechargeSuccess");
                }
                break;
            case IAPActionResultCode.kPaySuccess:
                {
                    GameApplication.Instance.Log("kPaySuccess");
                    ShopSystem.Instance.ProcessEvent(new Android.ShoppingPaymentSuccessEvent(flag, contentStr));
                }
                break;
            case IAPActionResultCode.kPayFail:
                {
                    GameApplication.Instance.Log("kPayFail");
                    ShopSystem.Instance.ProcessEvent(new Android.ShoppingPaymentFailEvent(flag, contentStr));
                }
                break;
            case IAPActionResultCode.kPayCancel:
                {
                    
                    GameApplication.Instance.Log("kPayCancel");
                    ShopSystem.Instance.ProcessEvent(new Android.ShoppingPaymentCancelEvent(flag,contentStr));
                }
                break;
            // A network error reaches ShopSystem as a timeout event.
            case IAPActionResultCode.kPayNetworkError:
                {
                    
                    GameApplication.Instance.Log("kPayNetworkError");
                    ShopSystem.Instance.ProcessEvent(new Android.ShoppingPaymentTimeoutEvent(flag,contentStr));
                }
                break;
            case IAPActionResultCode.kPayProductionInforIncomplete:
                {
                    
                    GameApplication.Instance.Log("kPayProductionInforIncomplete");
                    ShopSystem.Instance.ProcessEvent(new Android.ShoppingPaymentInforIncompleteEvent(flag,contentStr));
                }
                break;
            // A result saying a payment is already in progress is only logged.
            case IAPActionResultCode.kPayNowPaying:
                {
                    GameApplication.Instance.Log("kPayNowPaying");
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Handles only the four share codes, and any other code is ignored. Each handled code sets
    /// serverResponse on the first ShareUI that FindObjectOfType returns. If no ShareUI exists that
    /// call returns null and the assignment throws.
    /// </summary>
    public void ShareExternalCall(string msg)
    {
        Debug.Log("ShareExternalCall(" + msg + ")");
        Dictionary<string, string> dicMsg = AnySDKUtil.stringToDictionary(msg);
        int flag = System.Convert.ToInt32(dicMsg["code"]);
        string contentStr = dicMsg["msg"];
        switch ((ShareActionResultCode)flag)
        {
            case ShareActionResultCode.kShareSuccess:
                Debug.Log("ShareResultCode.kShareSuccess");
                GameObject.FindObjectOfType<ShareUI>().serverResponse = true;
                break;
            // Failures and network errors also log the detail text when it is present.
            case ShareActionResultCode.kShareFail:
                Debug.Log("ShareResultCode.kShareFail");
                if (contentStr != null)
                    Debug.Log(contentStr);
                GameObject.FindObjectOfType<ShareUI>().serverResponse = true;
                break;
            case ShareActionResultCode.kShareCancel:
                Debug.Log("ShareResultCode.kShareCancel");
                GameObject.FindObjectOfType<ShareUI>().serverResponse = true;
                break;
            case ShareActionResultCode.kShareNetworkError:
                Debug.Log("ShareResultCode.kShareNetworkError");
                if (contentStr != null)
                    Debug.Log(contentStr);
                GameObject.FindObjectOfType<ShareUI>().serverResponse = true;
                break;

        }
    }
}
