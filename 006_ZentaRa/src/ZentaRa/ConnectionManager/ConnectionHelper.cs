using System;

namespace ZentaRa.ConnectionManager
{
    /// <summary>
    /// One process-wide helper of type T, made on first use. The helpers' constructors are
    /// protected, so the instance is made through non-public reflection.
    /// </summary>
    public class ConnectionHelper<T> where T : class
    {
        private static readonly Lazy<T> instance = new Lazy<T>(() => (T)Activator.CreateInstance(typeof(T), true));

        public static T Instance { get { return instance.Value; } }
    }
}
