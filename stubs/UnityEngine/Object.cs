// Stand-in for the Unity engine's API (not the engine): the asset types and the attribute the scripts use.
using System;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new()
        {
            return new T();
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        /// <summary>
        /// Ignores the header; Unity shows it in the Inspector.
        /// </summary>
        public HeaderAttribute(string header)
        {
        }
    }
}

namespace UnityEngine.Networking
{
}
