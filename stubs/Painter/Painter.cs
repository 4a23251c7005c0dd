// Stand-in for the painter that SetPainterSettings and Game talk to by message (SetBaseTex,
// SetBrushSize, SetBrushColor) on the painter's GameObject: a finger pressed and dragged over the
// screen paints round dabs of the brush's size and colour into the base texture at the matching
// pixels (screen scaled to the texture's size), and applies it; the lifted finger prints what it painted.
using UnityEngine;
using UnityEngine.EventSystems;

public class Painter : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
{
    public Texture2D baseTex;
    /// <summary>The brush's diameter in texture pixels.</summary>
    public int brushSize = 10;
    public Color brushColor = Color.black;
    Vector2 last;
    int painted;

    public void SetBaseTex(Texture2D tex) { baseTex = tex; }
    public void SetBrushSize(int size) { brushSize = size; }
    public void SetBrushColor(Color color) { brushColor = color; }

    public void OnPointerDown(PointerEventData e) { painted = 0; last = ToTexture(e.position); Stroke(last, last); }

    public void OnPointerUp(PointerEventData e)
    {
        if (baseTex != null) Host.Print("Painted " + painted + " pixels of " + brushColor + " into " + baseTex.name);
    }

    public void OnDrag(PointerEventData e)
    {
        Vector2 p = ToTexture(e.position);
        Stroke(last, p);
        last = p;
    }

    Vector2 ToTexture(Vector2 screen)
    {
        return baseTex == null ? screen : new Vector2(screen.x * baseTex.width / Screen.width, screen.y * baseTex.height / Screen.height);
    }

    /// <summary>Dabs from a to b, a quarter of the brush apart, so the line has no gaps.</summary>
    void Stroke(Vector2 a, Vector2 b)
    {
        if (baseTex == null) return;
        float r = Mathf.Max(0.5f, brushSize / 2f);
        int steps = Mathf.Max(1, Mathf.FloorToInt(Vector3.Distance(a, b) / (r / 2f)) + 1);
        for (int s = 0; s <= steps; s++)
        {
            Vector2 c = a + (b - a) * ((float)s / steps);
            for (int y = Mathf.FloorToInt(c.y - r); y <= c.y + r; y++)
                for (int x = Mathf.FloorToInt(c.x - r); x <= c.x + r; x++)
                    if ((x - c.x) * (x - c.x) + (y - c.y) * (y - c.y) <= r * r && baseTex.GetPixel(x, y) != brushColor)
                    {
                        baseTex.SetPixel(x, y, brushColor);
                        painted++;
                    }
        }
        baseTex.Apply();
    }
}
