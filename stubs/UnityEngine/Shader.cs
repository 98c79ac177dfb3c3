// Stand-in for the Unity engine (UnityEngine.dll): a shader known by name; nothing is compiled or drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> s_byName = new Dictionary<string, Shader>();

        public Shader()
        {
        }

        // Shaders are not shipped, so every name is known: the same object comes back for the same name.
        public static Shader Find(string name)
        {
            Shader shader;
            if (!s_byName.TryGetValue(name, out shader))
            {
                shader = new Shader();
                shader.name = name;
                s_byName[name] = shader;
            }
            return shader;
        }

        public bool isSupported { get { return true; } }

        public int maximumLOD { get; set; } = -1;

        public static int globalMaximumLOD { get; set; } = -1;

        public int renderQueue
        {
            get
            {
                string n = name ?? "";
                if (n.Contains("Transparent") || n.Contains("Particles") || n.Contains("Alpha"))
                    return 3000;
                return 2000;
            }
        }
    }
}
