/*
 * An exception with three constructors. The one that takes only an inner exception passes a null
 * message, so Message falls back to the base class's default text.
 */
using System;

namespace PRINETOR.Print.Model
{
    public class ApiException : Exception
    {
        public ApiException(string message)
            : base(message)
        {
        }

        public ApiException(Exception exception)
            : base(null, exception)
        {
        }

        public ApiException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
