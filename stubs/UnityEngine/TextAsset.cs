// Stand-in for the Unity engine (UnityEngine.dll): a text or binary file shipped with the game.
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Only reached after the page opens and closes leftover popups, so any open screen must come
    /// back here.
    /// </summary>
    public class TextAsset : Object
    {
        readonly byte[] m_bytes;

        public TextAsset() : this("")
        {
        }

        public TextAsset(string text)
        {
            m_bytes = Encoding.UTF8.GetBytes(text);
        }

        internal TextAsset(byte[] bytes)
        {
            m_bytes = bytes;
        }

        public string text
        {
            get
            {
                int bom = m_bytes.Length >= 3 && m_bytes[0] == 0xEF && m_bytes[1] == 0xBB && m_bytes[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(m_bytes, bom, m_bytes.Length - bom);
            }
        }

        public byte[] bytes { get { return m_bytes; } }
    }
}
