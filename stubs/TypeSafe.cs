// Stand-in for the TypeSafe code generator's runtime types (Resource<T>, Scene, Layer, ...).
using System.Collections.Generic;

namespace TypeSafe
{
    public interface IResource { }

    public class Resource<T> : IResource where T : UnityEngine.Object
    {
        // The game only builds catalogues of these; it never loads through them, so they keep
        // their name and path and hold no loaded asset.
        internal readonly string name;
        internal readonly string path;

        public Resource(string name, string path)
        {
            this.name = name;
            this.path = path;
        }
    }

    public class Scene
    {
        private readonly int index;

        public Scene(string name, int index)
        {
            this.name = name;
            this.index = index;
        }

        public string name { get; }

        public override string ToString() => name;

        public static explicit operator int(Scene s) => s.index;
    }

    public class Layer
    {
        internal readonly string name;
        private readonly int index;

        public Layer(string name, int index)
        {
            this.name = name;
            this.index = index;
        }

        public static explicit operator int(Layer l) => l.index;
    }

    public class SortingLayer
    {
        internal readonly string name;
        internal readonly int id;

        public SortingLayer(string name, int id)
        {
            this.name = name;
            this.id = id;
        }
    }

    public static class TypeSafeUtil
    {
        public static List<Resource<T>> GetResourcesOfType<T>(IList<IResource> resources) where T : UnityEngine.Object
        {
            var result = new List<Resource<T>>();
            foreach (IResource resource in resources)
            {
                if (resource is Resource<T> typed) result.Add(typed);
            }
            return result;
        }

        public static void UnloadAll(this IList<IResource> list)
        {
            // A Resource<T> holds no loaded asset, so each entry has nothing to release.
            foreach (IResource resource in list) { }
        }
    }
}
