/*
 * Declares an exception type with no members of its own; each of its four constructors passes its
 * arguments unchanged to System.Exception.
 */
using System;

namespace Common.Support
{
    public class PdfTemplateNotFoundException : System.Exception
    {
        public PdfTemplateNotFoundException() : base() { }
        public PdfTemplateNotFoundException(string message) : base(message) { }
        public PdfTemplateNotFoundException(string message, System.Exception innerException) : base(message, innerException) { }
        /// <summary>
        /// Rebuilds the exception from SerializationInfo and StreamingContext through the base
        /// constructor.
        /// </summary>
        public PdfTemplateNotFoundException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    }
}
