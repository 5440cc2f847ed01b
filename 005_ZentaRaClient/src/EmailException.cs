using System;

namespace ZentaRa.Client
{
    /// <summary>
    /// Thrown before any request when an e-mail address is not well formed.
    /// </summary>
    public class EmailException : Exception
    {
        public EmailException()
            : base()
        {
        }

        public EmailException(string message)
            : base(message)
        {
        }
    }
}
