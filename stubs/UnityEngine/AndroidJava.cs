// Stand-in for the Unity engine (UnityEngine.dll): the Android Java bridge; on this desktop player no Java is behind it.
namespace UnityEngine
{
    public class AndroidJavaObject
    {
        internal AndroidJavaObject()
        {
        }

        public void Call(string methodName, params object[] args)
        {
        }

        // No Java answers: a string comes back empty, anything else as its default.
        public T Call<T>(string methodName, params object[] args)
        {
            if (typeof(T) == typeof(string))
            {
                return (T)(object)string.Empty;
            }
            return default(T);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
        {
        }

        // A Java object field gives an empty handle, so calls on it do nothing.
        public T GetStatic<T>(string fieldName)
        {
            if (typeof(T) == typeof(AndroidJavaObject))
            {
                return (T)(object)new AndroidJavaObject();
            }
            return default(T);
        }
    }
}
