using System;
using System.Reflection;

namespace SyteVia.API.Common
{
    /// <summary>
    /// Helpers for exceptions.
    /// </summary>
    public static class ExceptionUtility
    {
        /// <summary>
        /// Returns the exception that was really thrown: unwraps every <see cref="TargetInvocationException"/>
        /// in which a dynamically invoked call wrapped it.
        /// </summary>
        /// <param name="ex">The exception caught, or null.</param>
        /// <returns>The exception that was really thrown, or <paramref name="ex"/> as it is.</returns>
        public static Exception GetRealException(Exception ex)
        {
            // Calls made through reflection can be nested, and each level adds one wrapper, so
            // keep unwrapping. A wrapper with no inner exception is returned as it is, and a null
            // ex comes back as null.
            while (ex is TargetInvocationException && ex.InnerException != null)
            {
                ex = ex.InnerException;
            }
            return ex;
        }
    }
}
