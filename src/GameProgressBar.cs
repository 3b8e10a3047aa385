/*
 * ProgressBarStyle bundles display options that GameProgressBar copies onto an NGUI UISlider. The
 * slider's onChange handler writes the label, either as a rounded percentage or as baseNumber, and
 * can move the label to follow the fill edge. When animation is on, Update raises slider.value
 * toward targetValue each frame. SetProgressBar is the usual entry point: it applies the style
 * first, then the data.
 */
using UnityEngine;

public class ProgressBarStyle
{
    /// <summary>
    /// Defaults are left-to-right fill, percentage text, a moving label, a visible description and
    /// no animation.
    /// </summary>
    public ProgressBarStyle(UIProgressBar.FillDirection direction_ = UIProgressBar.FillDirection.LeftToRight, ProgressBarTextType textStyle_ = ProgressBarTextType.Percents,
                                bool autoMovableText_ = true, bool beShowDesc_ = true, bool needanim = false)
    {
        fillDirection = direction_;
        TextStyle = textStyle_;
        AutoMovableText = autoMovableText_;
        BeShowDesc = beShowDesc_;
        NeedAnimation = needanim;
    }

    /// <summary>
    /// 右下文字描述
    /// </summary>
    public bool BeShowDesc { get; set; }
    /// <summary>
    /// 文本移动
    /// </summary>
    public bool AutoMovableText { get; set; }
    /// <summary>
    /// 增长动画
    /// </summary>
    public bool NeedAnimation { get; set; }
    /// <summary>
    /// 显示格式
    /// </summary>
    public ProgressBarTextType TextStyle { get; set; }
    /// <summary>
    /// 进度条方向
    /// </summary>
    public UIProgressBar.FillDirection fillDirection { get; set; }
}

public class GameProgressBar : MonoBehaviour
{
    public UISlider slider;

    public UILabel thumbLabel;
    public UILabel descLabel;

    /// <summary>
    /// Desc: 显示模型
    /// </summary>
    public ProgressBarTextType textType = ProgressBarTextType.Ints;
    /// <summary>
    /// Desc: 文本是否自增补偿
    /// </summary>
    public bool autoMovableText = true;
    /// <summary>
    /// Desc: 右下文字描述
    /// </summary>
    public bool beShowDesc = true;
    /// <summary>
    /// Desc: 进度条方向
    /// </summary>
    public UIProgressBar.FillDirection fillDirection;
    /// <summary>
    /// Desc: 开启动画
    /// </summary>
    public bool needAnimation;
    /// <summary>
    /// Desc: 偏移量
    /// </summary>
    public int offsetPercentText = 32;

    /// <summary>
    /// Desc: 持续动画时间
    /// </summary>
    private float animTime = 2f;
    /// <summary>
    /// Desc: 动画时间
    /// </summary>
    private float tempTime;
    /// <summary>
    /// Desc: 动画时间
    /// </summary>
    public float AnimTime
    {
        get { return animTime; }
        set { animTime = value; }
    }

    /// <summary>
    /// Desc: 记录总值:进度都加载完成 bar.value = 1
    /// </summary>
    private int baseNumber = 100;

    /// <summary>
    /// The fill fraction the animation climbs toward; SetProgressBar sets it only when
    /// needAnimation is on.
    /// </summary>
    private float targetValue;

    private void Awake()
    {
        // Wires onChange from the inspector's textType. Clear leaves exactly one text handler;
        // SetProgressBarStyle repeats this when the style changes.
        switch (textType)
        {
            case ProgressBarTextType.Percents:
                slider.onChange.Clear();
                slider.onChange.Add(new EventDelegate(SetCurrentPercents));
                break;

            case ProgressBarTextType.Ints:
                slider.onChange.Clear();
                slider.onChange.Add(new EventDelegate(SetCurrentInts));
                break;
            default:
                break;
        }
    }

    private void Start()
    {
    }

    private void Update()
    {
        // Runs every frame while animation is on, even after the target is reached.
        if (needAnimation)
        {
            UpdateAnimation();
        }
    }

    /// <summary>
    /// Desc: 百分比格式
    /// </summary>
    private void SetCurrentPercents()
    {
        // The handler returns without changing anything while UIProgressBar.current is null.
        if (UIProgressBar.current == null)
        {
            return;
        }

        // For example, a value of 0.456 becomes "46%".
        thumbLabel.text = Mathf.RoundToInt(slider.value * 100) + "%";
        if (autoMovableText)
        {
            UpdateTextPosition();
        }
    }

    /// <summary>
    /// Desc: 整数格式
    /// </summary>
    private void SetCurrentInts()
    {
        if (UIProgressBar.current == null)
        {
            return;
        }

        // Ints mode shows baseNumber as it is, whatever the fill value.
        thumbLabel.text = baseNumber.ToString();
        if (autoMovableText)
        {
            UpdateTextPosition();
        }
    }

    private void UpdateTextPosition()
    {
        UISprite bg = slider.foregroundWidget.GetComponent<UISprite>();

        // Filled width in widget units. For example, a 200-wide sprite at value 0.25 gives 50.
        float width = bg.width * slider.value;

        // Copies this component's direction onto the slider whenever the label moves.
        slider.fillDirection = fillDirection;
        if (fillDirection == UIProgressBar.FillDirection.LeftToRight)
        {
            // With width 200, fill 50 and offset 32, x = 50 - 100 + 32 = -18.
            thumbLabel.transform.localPosition = new Vector3(width - bg.width / 2 + offsetPercentText, 0, 0);
        }
        else if (fillDirection == UIProgressBar.FillDirection.RightToLeft)
        {
            // The mirror image: with the same numbers, x = -50 + 100 - 32 = 18.
            thumbLabel.transform.localPosition = new Vector3(-width + bg.width / 2 - offsetPercentText, 0, 0);
        }
    }

    private void UpdateAnimation()
    {
        if (slider.value < targetValue)
        {
            // Each step is proportional to the target, so filling from 0 takes about animTime
            // seconds whatever the target. For example, target 0.8, animTime 2 and a 0.016 s frame
            // give 0.0064 per frame.
            float offset = RealTime.deltaTime * targetValue / animTime;
            slider.value = slider.value + offset;
        }
        else
        {
            // Once the value reaches or passes the target, it is set exactly to the target.
            slider.value = targetValue;
        }
    }

    /// <summary>
    /// Desc: 设置进度条背景宽高值
    /// </summary>
    public void SetArea(int w, int h)
    {
        UIWidget widget = slider.gameObject.GetComponent<UIWidget>();
        widget.SetDimensions(w, h);
    }

    /// <summary>
    /// Desc: 宽度压缩
    /// </summary>
    public void SetWidthScale(float s)
    {
        UIWidget widget = slider.gameObject.GetComponent<UIWidget>();
        // Scales width only, and the int cast truncates. For example, 301 × 0.5 becomes 150.
        widget.SetDimensions((int)(widget.width * s), widget.height);
    }

    /// <summary>
    /// Desc: 设置数据
    /// </summary>
    /// <param name="data"></param>
    /// <param name="style"></param>
    public void SetProgressBar(LearnProgressData data, ProgressBarStyle style)
    {
        // The style is applied first, so the text handler and needAnimation are in place before
        // the value change fires onChange.
        SetProgressBarStyle(style);

        baseNumber = data.BaseNumber;

        if (descLabel != null)
        {
            descLabel.text = data.Desc;
        }
        if (!needAnimation)
        {
            // Without animation the bar jumps straight to the final fraction.
            slider.value = data.Percent;
        }
        else
        {
            // With animation the bar restarts from 0 and UpdateAnimation fills it toward
            // data.Percent.
            slider.value = 0;
            targetValue = data.Percent;
        }
    }

    /// <summary>
    /// Desc: 设置样式
    /// </summary>
    /// <param name="style"></param>
    public void SetProgressBarStyle(ProgressBarStyle style)
    {
        textType = style.TextStyle;
        fillDirection = style.fillDirection;
        autoMovableText = style.AutoMovableText;
        beShowDesc = style.BeShowDesc;
        needAnimation = style.NeedAnimation;

        switch (textType)
        {
            case ProgressBarTextType.Percents:
                slider.onChange.Clear();
                slider.onChange.Add(new EventDelegate(SetCurrentPercents));
                break;

            case ProgressBarTextType.Ints:
                slider.onChange.Clear();
                slider.onChange.Add(new EventDelegate(SetCurrentInts));
                break;
            default:
                break;
        }

        // The description label is aligned to the side the fill starts from, then shown or hidden
        // by beShowDesc.
        if (descLabel != null)
        {
            if (fillDirection == UIProgressBar.FillDirection.LeftToRight)
            {
                descLabel.alignment = NGUIText.Alignment.Left;
            }
            else if (fillDirection == UIProgressBar.FillDirection.RightToLeft)
            {
                descLabel.alignment = NGUIText.Alignment.Right;
            }

            descLabel.gameObject.SetActive(beShowDesc);
        }

    }
}
