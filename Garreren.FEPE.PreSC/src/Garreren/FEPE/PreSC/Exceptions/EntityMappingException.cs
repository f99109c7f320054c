using System;

namespace Garreren.FEPE.PreSC.Exceptions
{
    /// <summary>A flat-file entity could not be written; IsElement tells that a single element raised it.</summary>
    public class EntityMappingException : Exception
    {
        public bool IsElement { get; private set; }

        public EntityMappingException(string message) : this(message, false)
        {
        }

        public EntityMappingException(string message, bool isElement) : base(message)
        {
            IsElement = isElement;
        }
    }
}
