// Stand-in for TextMesh Pro (TMPro): a UI text that keeps its string.
using UnityEngine;

namespace TMPro
{
    public class TextMeshProUGUI : Behaviour
    {
        public string text = "";
        public RectTransform rectTransform => (RectTransform)transform;
    }
}
