// Stand-in for the TextMesh Pro text components: plain components keeping the text, colour,
// font and sorting order that were set on them (nothing is drawn).
using UnityEngine;

namespace TMPro
{
    public class TMP_Text : MonoBehaviour
    {
        public string text = string.Empty;
        public Color color = Color.white;
        public TMP_FontAsset font;
        public int sortingOrder;
    }

    public class TextMeshPro : TMP_Text
    {
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TMP_FontAsset : ScriptableObject
    {
    }
}
