// Stand-in for the Unity engine (UnityEngine.dll): the scene object that holds components.
namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        public Transform transform { get; internal set; }
    }
}
