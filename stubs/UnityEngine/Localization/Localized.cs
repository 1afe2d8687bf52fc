// Stand-in for UnityEngine.Localization's LocalizedString and LocalizedSprite: each holds what the current locale's table would give.
using System;

namespace UnityEngine.Localization
{
    [Serializable]
    public class LocalizedString
    {
        [SerializeField] string m_Text;
        public LocalizedString() { }
        public LocalizedString(string text) { m_Text = text; }
        public string GetLocalizedString() => m_Text;
    }

    [Serializable]
    public class LocalizedSprite
    {
        [SerializeField] Sprite m_Sprite;
        public LocalizedSprite() { }
        public LocalizedSprite(Sprite sprite) { m_Sprite = sprite; }
        public Sprite LoadAsset() => m_Sprite;
    }
}
