// Stand-in for NGUI's UICamera, buttons, event triggers, toggles, inputs and progress bars: they react to NGUI's messages (OnClick, OnSelect) and hold their values.
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class UICamera : MonoBehaviour
{
    public static List<UICamera> list = new List<UICamera>();
    public static UICamera current;
    public static GameObject hoveredObject;
    static GameObject mSelected;

    public bool useMouse = true;
    public bool useTouch = true;
    public bool useKeyboard = true;

    public Camera cachedCamera { get { return GetComponent<Camera>(); } }

    // The first enabled, active UICamera handles events.
    public static UICamera eventHandler
    {
        get
        {
            foreach (UICamera cam in list)
                if (NGUITools.GetActive(cam)) return cam;
            return null;
        }
    }

    public static Camera mainCamera
    {
        get
        {
            UICamera cam = eventHandler;
            return cam != null ? cam.cachedCamera : null;
        }
    }

    // Selecting an object tells the old one OnSelect(false) and the new one OnSelect(true).
    public static GameObject selectedObject
    {
        get { return mSelected; }
        set
        {
            if (mSelected == value) return;
            GameObject old = mSelected;
            mSelected = value;
            if (old != null) Notify(old, "OnSelect", false);
            if (value != null) Notify(value, "OnSelect", true);
        }
    }

    // Sends an NGUI event message to an active object; a click is Notify(go, "OnClick", null).
    public static void Notify(GameObject go, string funcName, object obj)
    {
        if (NGUITools.GetActive(go)) go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
    }

    void Awake()
    {
        list.Add(this);
    }

    void OnDestroy()
    {
        list.Remove(this);
    }
}

public class UIButtonColor : MonoBehaviour
{
    public enum State { Normal, Hover, Pressed, Disabled }

    public Color hover = new Color(0.88f, 0.88f, 0.88f, 1f);
    public Color pressed = new Color(0.7f, 0.7f, 0.7f, 1f);
    public Color disabledColor = new Color(0.5f, 0.5f, 0.5f, 1f);
    public float duration = 0.2f;

    protected State mState = State.Normal;
    Color mDefaultColor = Color.white;
    bool mInitDone = false;

    // The widget's own colour when first asked (white without a widget).
    public Color defaultColor
    {
        get { Init(); return mDefaultColor; }
        set { Init(); mDefaultColor = value; }
    }

    public virtual bool isEnabled { get { return enabled; } set { enabled = value; } }

    void Init()
    {
        if (mInitDone) return;
        mInitDone = true;
        UIWidget w = NGUITools.Own<UIWidget>(gameObject);
        mDefaultColor = w != null ? w.color : Color.white;
    }

    // The widget takes the state's colour.
    public virtual void SetState(State state, bool instant)
    {
        Init();
        mState = state;
        UIWidget w = NGUITools.Own<UIWidget>(gameObject);
        if (w == null) return;
        if (state == State.Hover) w.color = hover;
        else if (state == State.Pressed) w.color = pressed;
        else if (state == State.Disabled) w.color = disabledColor;
        else w.color = mDefaultColor;
    }
}

public class UIButton : UIButtonColor
{
    public static UIButton current;

    public string hoverSprite;
    public string pressedSprite;
    public string disabledSprite;
    public List<EventDelegate> onClick = new List<EventDelegate>();
    string mNormalSprite;

    // The sprite shown in the normal state; setting it shows it now when the button is in that state.
    public string normalSprite
    {
        get { return mNormalSprite; }
        set
        {
            mNormalSprite = value;
            if (mState == State.Normal) SetSprite(value);
        }
    }

    // A button is enabled while the component and its collider are; setting it switches the collider.
    public override bool isEnabled
    {
        get
        {
            if (!enabled) return false;
            Collider col = GetComponent<Collider>();
            return col != null && col.enabled;
        }
        set
        {
            if (isEnabled == value) return;
            Collider col = GetComponent<Collider>();
            if (col != null)
            {
                col.enabled = value;
                SetState(value ? State.Normal : State.Disabled, false);
            }
            else enabled = value;
        }
    }

    public override void SetState(State state, bool instant)
    {
        base.SetState(state, instant);
        if (state == State.Hover) SetSprite(hoverSprite);
        else if (state == State.Pressed) SetSprite(pressedSprite);
        else if (state == State.Disabled) SetSprite(disabledSprite);
        else SetSprite(mNormalSprite);
    }

    void SetSprite(string sp)
    {
        UISprite sprite = NGUITools.Own<UISprite>(gameObject);
        if (sprite != null && !string.IsNullOrEmpty(sp)) sprite.spriteName = sp;
    }

    protected virtual void OnClick()
    {
        if (current == null && isEnabled)
        {
            current = this;
            EventDelegate.Execute(onClick);
            current = null;
        }
    }
}

public class UIButtonMessage : MonoBehaviour
{
    public enum Trigger { OnClick, OnMouseOver, OnMouseOut, OnPress, OnRelease, OnDoubleClick }

    public GameObject target;
    public string functionName;
    public Trigger trigger = Trigger.OnClick;
    public bool includeChildren = false;

    void OnClick()
    {
        if (enabled && trigger == Trigger.OnClick) Send();
    }

    void OnPress(bool isPressed)
    {
        if (enabled && ((isPressed && trigger == Trigger.OnPress) || (!isPressed && trigger == Trigger.OnRelease))) Send();
    }

    void OnHover(bool isOver)
    {
        if (enabled && ((isOver && trigger == Trigger.OnMouseOver) || (!isOver && trigger == Trigger.OnMouseOut))) Send();
    }

    // Sends functionName, with this object as the argument, to the target (or this object), and its children if asked.
    void Send()
    {
        if (string.IsNullOrEmpty(functionName)) return;
        GameObject go = target != null ? target : gameObject;
        if (includeChildren)
        {
            foreach (Transform t in go.GetComponentsInChildren<Transform>(true))
                t.gameObject.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
        }
        else go.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
    }
}

public class UIEventTrigger : MonoBehaviour
{
    public static UIEventTrigger current;

    public List<EventDelegate> onClick = new List<EventDelegate>();

    void OnClick()
    {
        if (current != null) return;
        current = this;
        EventDelegate.Execute(onClick);
        current = null;
    }
}

public class UIToggle : MonoBehaviour
{
    public static List<UIToggle> list = new List<UIToggle>();
    public static UIToggle current;

    // Toggles sharing a non-zero group are radio buttons: one on turns the others off.
    public int group = 0;
    public bool startsActive = false;
    public bool optionCanBeNone = false;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    bool mIsActive = true;
    bool mStarted = false;

    // Before Start it only sets the starting state; after, turning off the chosen one of a group is refused.
    public bool value
    {
        get { return mStarted ? mIsActive : startsActive; }
        set
        {
            if (!mStarted) startsActive = value;
            else if (group == 0 || value || optionCanBeNone) Set(value);
        }
    }

    public bool isChecked { get { return value; } set { this.value = value; } }

    void OnEnable() { list.Add(this); }
    void OnDisable() { list.Remove(this); }

    // Start applies the starting state, which runs onChange once.
    void Start()
    {
        mIsActive = !startsActive;
        mStarted = true;
        Set(startsActive);
    }

    void OnClick()
    {
        if (enabled) value = !value;
    }

    // A change turns off the rest of the group, then runs onChange with current set to this toggle.
    public void Set(bool state)
    {
        if (!mStarted)
        {
            mIsActive = state;
            startsActive = state;
            return;
        }
        if (mIsActive == state) return;
        if (group != 0 && state)
        {
            foreach (UIToggle t in list.ToArray())
                if (t != this && t.group == group) t.Set(false);
        }
        mIsActive = state;
        UIToggle prev = current;
        current = this;
        EventDelegate.Execute(onChange);
        current = prev;
    }
}

public class UIInput : MonoBehaviour
{
    public static UIInput current;
    public static UIInput selection;

    public UILabel label;
    public List<EventDelegate> onSubmit = new List<EventDelegate>();
    public List<EventDelegate> onChange = new List<EventDelegate>();

    string mValue = "";
    string mDefaultText = "";
    bool mInitDone = false;

    // Changing the value shows it on the label and runs onChange.
    public string value
    {
        get { Init(); return mValue; }
        set
        {
            Init();
            if (value == null) value = "";
            if (mValue == value) return;
            mValue = value;
            UpdateLabel();
            current = this;
            EventDelegate.Execute(onChange);
            current = null;
        }
    }

    public bool isSelected
    {
        get { return selection == this; }
        set
        {
            if (value) UICamera.selectedObject = gameObject;
            else if (selection == this) UICamera.selectedObject = null;
        }
    }

    // The label's starting text is the hint shown while the input is empty.
    void Init()
    {
        if (mInitDone) return;
        mInitDone = true;
        if (label != null) mDefaultText = label.text;
    }

    void Start()
    {
        Init();
    }

    void UpdateLabel()
    {
        if (label != null) label.text = (mValue.Length == 0 && selection != this) ? mDefaultText : mValue;
    }

    protected virtual void OnSelect(bool isSelected)
    {
        Init();
        if (isSelected) selection = this;
        else if (selection == this) selection = null;
        UpdateLabel();
    }

    // What pressing Enter does: runs onSubmit with current set to this input.
    public void Submit()
    {
        if (!NGUITools.GetActive(this)) return;
        current = this;
        EventDelegate.Execute(onSubmit);
        current = null;
    }
}

public class UIProgressBar : MonoBehaviour
{
    public enum FillDirection { LeftToRight, RightToLeft, BottomToTop, TopToBottom }

    public static UIProgressBar current;

    public List<EventDelegate> onChange = new List<EventDelegate>();

    [SerializeField] protected UIWidget mFG;
    protected float mValue = 1f;
    protected FillDirection mFill = FillDirection.LeftToRight;

    public UIWidget foregroundWidget { get { return mFG; } set { mFG = value; } }
    public FillDirection fillDirection { get { return mFill; } set { mFill = value; } }

    // 0..1; a change on an active bar runs onChange with current set to this bar.
    public float value
    {
        get { return mValue; }
        set
        {
            float v = Mathf.Clamp01(value);
            if (mValue == v) return;
            mValue = v;
            if (current == null && NGUITools.GetActive(this))
            {
                current = this;
                EventDelegate.Execute(onChange);
                current = null;
            }
        }
    }

    // On start the bar reports its value once.
    protected void Start()
    {
        if (current != null) return;
        current = this;
        EventDelegate.Execute(onChange);
        current = null;
    }
}

public class UISlider : UIProgressBar
{
}

public class UIScrollBar : UISlider
{
}
