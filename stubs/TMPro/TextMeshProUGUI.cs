// Stand-in for TextMesh Pro (TMPro): a UI text that keeps its string; nothing is drawn.
using UnityEngine.UI;

namespace TMPro
{
    public class TextMeshProUGUI : Graphic
    {
        public string text = "";
        public void SetText(string sourceText) => text = sourceText;
    }
}
