// Stand-in for the Unity engine (UnityEngine.dll): the progress of a level loaded in the background.
namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal bool m_done;

        public bool isDone { get { return m_done; } }
        public float progress { get { return m_done ? 1f : 0f; } }
    }
}
