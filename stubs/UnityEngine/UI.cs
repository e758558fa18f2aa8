// Stands in for the Unity engine's UnityEngine.UI: the values the scripts read and write.
namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class Button : Component
    {
        public bool interactable = true;
    }

    public class Toggle : Component
    {
        public bool isOn;
    }

    public class Slider : Component
    {
        public float value;
    }

    public class RawImage : Component
    {
        public Texture2D texture;
    }
}
