// Stand-in for the Unity engine (UnityEngine.dll): position, rotation, scale and hierarchy.
namespace UnityEngine
{
    public class Transform : Component
    {
    }
}
