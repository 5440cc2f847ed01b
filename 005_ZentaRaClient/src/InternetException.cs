using System;

namespace ZentaRa.Client
{
    /// <summary>
    /// A connection to the server that failed or was abandoned.
    /// </summary>
    public class InternetException : Exception
    {
        public InternetException(string message)
            : base(message)
        {
        }
    }
}
