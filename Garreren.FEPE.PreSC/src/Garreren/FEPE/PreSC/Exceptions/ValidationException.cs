using System;

namespace Garreren.FEPE.PreSC.Exceptions
{
    /// <summary>An input or validation error; its message is what the caller shows.</summary>
    public class ValidationException : Exception
    {
        public ValidationException(string message) : base(message)
        {
        }
    }
}
