// Stand-in for NGUI's UIRect, UIWidget, sprites, labels, textures, atlases, panels, UIRoot and UIAnchor: they hold their values.
using UnityEngine;

/// <summary>
/// Stores widget, sprite, label, panel and root settings as plain values, with no drawing, layout
/// or change marking, unlike NGUI, whose widgets rebuild their geometry when these values change. A
/// plain UIWidget's mainTexture here is always null and ignores being set, whereas NGUI reads it
/// from the widget's material.
/// </summary>
public abstract class UIRect : MonoBehaviour
{
    public abstract float alpha { get; set; }

    // The nearest rectangle (widget or panel) above this one.
    public UIRect parent { get { return NGUITools.FindInParents<UIRect>(transform.parent); } }
}

public class UIWidget : UIRect
{
    public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

    Color mColor = Color.white;
    Pivot mPivot = Pivot.Center;
    int mWidth = 100;
    int mHeight = 100;
    int mDepth = 0;

    public Color color { get { return mColor; } set { mColor = value; } }
    public override float alpha { get { return mColor.a; } set { mColor.a = value; } }
    public Pivot pivot { get { return mPivot; } set { mPivot = value; } }
    public int depth { get { return mDepth; } set { mDepth = value; } }
    public int width { get { return mWidth; } set { mWidth = value; } }
    public int height { get { return mHeight; } set { mHeight = value; } }

    public void SetDimensions(int w, int h)
    {
        mWidth = w;
        mHeight = h;
    }

    // Where the pivot sits in the rectangle: (0,0) bottom-left, (1,1) top-right.
    public Vector2 pivotOffset
    {
        get
        {
            int p = (int)mPivot;
            return new Vector2((p % 3) * 0.5f, 1f - (p / 3) * 0.5f);
        }
    }

    // The rectangle in local space: left, bottom, right, top.
    public Vector4 drawingDimensions
    {
        get
        {
            Vector2 po = pivotOffset;
            float x0 = -po.x * mWidth;
            float y0 = -po.y * mHeight;
            return new Vector4(x0, y0, x0 + mWidth, y0 + mHeight);
        }
    }

    public virtual Texture mainTexture { get { return null; } set { } }
}

public class UIBasicSprite : UIWidget
{
    float mFillAmount = 1f;
    bool mInvert = false;

    public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
    public bool invert { get { return mInvert; } set { mInvert = value; } }
}

public class UISprite : UIBasicSprite
{
    UIAtlas mAtlas;
    string mSpriteName;

    public UIAtlas atlas { get { return mAtlas; } set { mAtlas = value; } }
    public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }
}

public class UILabel : UIWidget
{
    public enum Effect { None, Shadow, Outline }
    public enum Overflow { ShrinkContent, ClampContent, ResizeFreely, ResizeHeight }

    [SerializeField] string mText = "";   // serialized as in NGUI: a cloned label keeps its text
    int mFontSize = 16;
    NGUIText.Alignment mAlignment = NGUIText.Alignment.Automatic;
    Overflow mOverflow = Overflow.ShrinkContent;
    Effect mEffectStyle = Effect.None;
    int mSpacingY = 0;

    public string text { get { return mText; } set { mText = value ?? ""; } }
    public int fontSize { get { return mFontSize; } set { mFontSize = value; } }
    public NGUIText.Alignment alignment { get { return mAlignment; } set { mAlignment = value; } }
    public Overflow overflowMethod { get { return mOverflow; } set { mOverflow = value; } }
    public Effect effectStyle { get { return mEffectStyle; } set { mEffectStyle = value; } }
    public int spacingY { get { return mSpacingY; } set { mSpacingY = value; } }
    // The old name of the label's width.
    public int lineWidth { get { return width; } set { width = value; } }
}

public class UITexture : UIWidget
{
    Texture mTexture;

    public override Texture mainTexture { get { return mTexture; } set { mTexture = value; } }
}

// A sprite atlas asset; sprites here refer to it by name only.
public class UIAtlas : MonoBehaviour
{
}

public class UIPanel : UIRect
{
    float mAlpha = 1f;
    int mDepth = 0;
    int mSortingOrder = 0;
    Vector4 mClipRange = new Vector4(0f, 0f, 300f, 200f);

    public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
    public int depth { get { return mDepth; } set { mDepth = value; } }
    public int sortingOrder { get { return mSortingOrder; } set { mSortingOrder = value; } }
    // Clip area: centre x, centre y, width, height.
    public Vector4 clipRange { get { return mClipRange; } set { mClipRange = value; } }
}

public class UIRoot : MonoBehaviour
{
    public int manualHeight = 720;
    public int minimumHeight = 320;
    public int maximumHeight = 1536;
}

public class UIAnchor : MonoBehaviour
{
    public Vector2 relativeOffset;
}
