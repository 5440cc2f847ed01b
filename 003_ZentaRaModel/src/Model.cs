/*
 * Declares three exception types that add no fields beyond what Exception stores. Each has the
 * usual empty, message and message-plus-inner constructors, plus a protected serialization
 * constructor, so callers can tell failures apart by catching the type.
 */
using System;

namespace ZentaRa.Model
{
    [Serializable]
    public class GenerateComparableException : Exception
    {
        public GenerateComparableException() { }
        public GenerateComparableException(string message) : base(message) { }
        public GenerateComparableException(string message, Exception inner) : base(message, inner) { }
        /// <summary>
        /// Formatter-based deserialization calls this to restore the message and inner exception
        /// that the base class wrote into the SerializationInfo.
        /// </summary>
        protected GenerateComparableException(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    }

    [Serializable]
    public class DiscordantKnowException : Exception
    {
        public DiscordantKnowException() { }
        public DiscordantKnowException(string message) : base(message) { }
        public DiscordantKnowException(string message, Exception inner) : base(message, inner) { }
        /// <summary>
        /// Follows the same deserialization path as the other two types. The base constructor does
        /// all the restoring, since no fields are added.
        /// </summary>
        protected DiscordantKnowException(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    }

    [Serializable]
    public class ImpossibleDeduceException : Exception
    {
        public ImpossibleDeduceException() { }
        public ImpossibleDeduceException(string message) : base(message) { }
        public ImpossibleDeduceException(string message, Exception inner) : base(message, inner) { }
        protected ImpossibleDeduceException(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    }
}
