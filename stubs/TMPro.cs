// A plain stand-in for TextMeshPro, not TextMeshPro itself: only the text that src/ writes.
using UnityEngine;

namespace TMPro
{
    public class TextMeshProUGUI : Component
    {
        public string text;
    }
}
