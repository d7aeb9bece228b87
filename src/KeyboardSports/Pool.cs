using System;
using System.Collections.Generic;

namespace KeyboardSports
{
    /// <summary>
    /// Objects made by a factory and handed out again once recycled. Activating and deactivating
    /// the objects is left to the callers.
    /// </summary>
    public class Pool<T>
    {
        private readonly Func<T> factory;
        private readonly Stack<T> free = new Stack<T>();

        public Pool(Func<T> factory)
        {
            this.factory = factory;
        }

        /// <summary>
        /// Makes count objects ahead of use.
        /// </summary>
        public void WarmUp(int count)
        {
            for (int i = 0; i < count; i++)
            {
                free.Push(factory());
            }
        }

        /// <summary>
        /// A free object, or a new one from the factory when none is free.
        /// </summary>
        public T New()
        {
            return free.Count > 0 ? free.Pop() : factory();
        }

        public void Recycle(T item)
        {
            free.Push(item);
        }
    }
}
