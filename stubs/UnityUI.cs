// Stand-in for Unity's UI (UnityEngine.UI): Text, Image and Sprite as plain components, nothing drawn.
namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Image : Behaviour
    {
        public Color color = Color.white;
        public float fillAmount = 1f;
        public Sprite sprite;
    }
}

namespace UnityEngine
{
    public class Sprite : Object { }
}
