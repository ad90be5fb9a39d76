// Stand-in for the engine's UI texts, which these machines lack: only the members that the mod calls.
namespace UnityEngine.UI {
  public class Text : MonoBehaviour {
    public string text = "";
    public Font font;
    public int fontSize = 14;
    public Color color;
    public bool supportRichText = true;
    public TextAnchor alignment = TextAnchor.UpperLeft;
    public VerticalWrapMode verticalOverflow = VerticalWrapMode.Truncate;
  }

  public class Shadow : MonoBehaviour {
    public Color effectColor;
    public Vector2 effectDistance;
  }
}
