// Replacement for NGUI, the UI kit: the widgets and the event camera, with just the members that the scripts use.
using System.Linq;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public delegate void OnRenderCallback(Material mat);

    public Color color = Color.white;
    public OnRenderCallback onRender;

    public float alpha { get { return color.a; } set { color.a = value; } }

    // The rendering stand-in has no pixels to snap the widget to.
    public void MakePixelPerfect() { }
}

public class UI2DSprite : UIWidget
{
    public Sprite sprite2D;
    public float fillAmount = 1f;
}

public class UILabel : UIWidget
{
    public string text = "";
}

public class UIPanel : MonoBehaviour
{
    public Vector2 clipOffset;
}

public class UITable : MonoBehaviour
{
    const float rowHeight = 40f;

    // Lays the active children out in a column, top down.
    public void Reposition()
    {
        var rows = transform.children.Where(c => c.gameObject.activeInHierarchy).ToArray();
        for (int i = 0; i < rows.Length; i++) rows[i].localPosition = new Vector3(0f, -i * rowHeight, 0f);
    }
}

public class UICamera : MonoBehaviour
{
    public class MouseOrTouch
    {
        public Vector2 pos;
    }

    // The camera and the touch of the event being sent.
    public static Camera currentCamera;
    public static MouseOrTouch currentTouch = new MouseOrTouch();
}
