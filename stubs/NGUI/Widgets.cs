// Stand-in for NGUI's widgets (UIWidget, UISprite, UITexture, UI2DSprite, UILabel, UIAtlas): nothing is drawn; sizes, colours and corners are kept.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }
    public enum AspectRatioSource { Free, BasedOnWidth, BasedOnHeight }

    [SerializeField] protected Color mColor = Color.white;
    [SerializeField] protected int mWidth = 100;
    [SerializeField] protected int mHeight = 100;
    [SerializeField] protected int mDepth;
    [SerializeField] protected Pivot mPivot = Pivot.Center;

    public AspectRatioSource keepAspectRatio = AspectRatioSource.Free;
    public float aspectRatio = 1f;

    public Color color { get { return this.mColor; } set { this.mColor = value; } }
    public float alpha { get { return this.mColor.a; } set { Color c = this.mColor; c.a = value; this.mColor = c; } }
    public int depth { get { return this.mDepth; } set { this.mDepth = value; } }
    public Pivot pivot { get { return this.mPivot; } set { this.mPivot = value; } }
    public Vector2 pivotOffset { get { return new Vector2((int)this.mPivot % 3 * 0.5f, 1f - (int)this.mPivot / 3 * 0.5f); } }

    public int width
    {
        get { return this.mWidth; }
        set
        {
            this.mWidth = value;
            if (this.keepAspectRatio == AspectRatioSource.BasedOnWidth)
                this.mHeight = Mathf.RoundToInt(value / this.aspectRatio);
        }
    }

    public int height
    {
        get { return this.mHeight; }
        set
        {
            this.mHeight = value;
            if (this.keepAspectRatio == AspectRatioSource.BasedOnHeight)
                this.mWidth = Mathf.RoundToInt(value * this.aspectRatio);
        }
    }

    public Vector2 localSize { get { return new Vector2(this.mWidth, this.mHeight); } }

    public void SetDimensions(int w, int h)
    {
        this.mWidth = w;
        this.mHeight = h;
    }

    public Vector3[] localCorners
    {
        get
        {
            Vector2 o = this.pivotOffset;
            float x0 = -o.x * this.mWidth, y0 = -o.y * this.mHeight;
            float x1 = x0 + this.mWidth, y1 = y0 + this.mHeight;
            return new[] { new Vector3(x0, y0), new Vector3(x0, y1), new Vector3(x1, y1), new Vector3(x1, y0) };
        }
    }

    public Vector3[] worldCorners
    {
        get
        {
            Vector3[] c = this.localCorners;
            for (int i = 0; i < 4; i++)
                c[i] = this.transform.TransformPoint(c[i]);
            return c;
        }
    }

    /// <summary>
    /// Empty bodies here; in NGUI these change the widget's size or geometry, which this stub never
    /// draws.
    /// </summary>
    public virtual void MakePixelPerfect() { }
    public void MarkAsChanged() { }
    public void Update() { }
}

public class UIBasicSprite : UIWidget
{
    /// <summary>
    /// Only Nothing here; NGUI's Flip also has Horizontally, Vertically and Both.
    /// </summary>
    public enum Flip { Nothing }

    public Flip flip = Flip.Nothing;
}

public class UIAtlas : MonoBehaviour
{
}

public class UISprite : UIBasicSprite
{
    [SerializeField] private string mSpriteName = "";
    [SerializeField] private UIAtlas mAtlas;

    public string spriteName { get { return this.mSpriteName; } set { this.mSpriteName = value; } }
    public UIAtlas atlas { get { return this.mAtlas; } set { this.mAtlas = value; } }
}

public class UITexture : UIBasicSprite
{
    [SerializeField] private Texture mTexture;

    public Texture mainTexture { get { return this.mTexture; } set { this.mTexture = value; } }
}

public class UI2DSprite : UIBasicSprite
{
    public Bounds CalculateBounds(Transform relativeTo)
    {
        Vector3[] c = this.worldCorners;
        Bounds b = new Bounds(relativeTo.InverseTransformPoint(c[0]), Vector3.zero);
        for (int i = 1; i < 4; i++)
            b.Encapsulate(relativeTo.InverseTransformPoint(c[i]));
        return b;
    }
}

public static class NGUIText
{
    /// <summary>
    /// NGUI's Alignment also has Center and Justified; this stub keeps three values.
    /// </summary>
    public enum Alignment { Automatic, Left, Right }
}

public class UILabel : UIWidget
{
    [SerializeField] private string mText = "";

    public string text { get { return this.mText; } set { this.mText = value ?? ""; } }
    public int fontSize = 20;
    public NGUIText.Alignment alignment = NGUIText.Alignment.Automatic;
}

public class UIStretch : MonoBehaviour
{
}
