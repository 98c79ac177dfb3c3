// Stand-in for the Unity engine (UnityEngine.dll): a downloaded pack of assets, kept as its bytes.
namespace UnityEngine
{
    public sealed class AssetBundle : Object
    {
        internal byte[] m_bytes;
    }
}
