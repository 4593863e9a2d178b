// Stand-in for Unity UI (UnityEngine.UI.Graphic, Text, Image, Selectable, Button): components that keep
// their colour, material, sprite and text; nothing is drawn (Engine.ScreenText lists them).
namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        Material mat;
        public Color color { get; set; } = Color.white;
        public Material material { get => mat ?? (mat = new Material()); set => mat = value; }
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }

    public class Selectable : MonoBehaviour
    {
        Image img;
        /// <summary>The Image on the same object unless one was set.</summary>
        public Image image { get => img ?? (img = GetComponent<Image>()); set => img = value; }
    }

    public class Button : Selectable { }
}
