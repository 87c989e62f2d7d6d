/*
 * Each exception builds its message from the names it is given, and those that take an inner
 * exception keep it as InnerException. None adds fields, so the base class serializes all their
 * state. The protected (SerializationInfo, StreamingContext) constructor each declares is the one
 * the runtime calls to rebuild the exception when it is deserialized.
 */
namespace TeltaTro.MelsaNex.Interop
{
    using System;
    using System.Runtime.Serialization;

    // Errors that ProAppDomainManager and MethodInvoker report back to the MapBasic caller.
    // Serializable: they are thrown across AppDomains.

    [Serializable]
    public class MiAssemblyLoadException : ApplicationException
    {
        /// <summary>
        /// string.Format writes a null name as empty text, which gives "Could not load assembly
        /// ''."
        /// </summary>
        public MiAssemblyLoadException(string assemblyName, Exception inner)
            : base(string.Format("Could not load assembly '{0}'.", assemblyName), inner) { }
        protected MiAssemblyLoadException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    [Serializable]
    public class MiClassNotFoundException : ApplicationException
    {
        /// <summary>
        /// The class name is quoted in the message, and inner stays available to the caller as
        /// InnerException.
        /// </summary>
        public MiClassNotFoundException(string className, Exception inner)
            : base(string.Format("Class '{0}' not found.", className), inner) { }
        protected MiClassNotFoundException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    [Serializable]
    public class MiMethodNotFoundException : ApplicationException
    {
        /// <summary>
        /// Takes no inner exception, so only the method name reaches the message.
        /// </summary>
        public MiMethodNotFoundException(string methodName)
            : base(string.Format("No method '{0}' matches the given arguments.", methodName)) { }
        protected MiMethodNotFoundException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    [Serializable]
    public class MiAmbiguousCallException : ApplicationException
    {
        public MiAmbiguousCallException(string methodName)
            : base(string.Format("More than one method '{0}' matches the given arguments.", methodName)) { }
        protected MiAmbiguousCallException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    [Serializable]
    public class MiInvalidArgumentException : ApplicationException
    {
        /// <summary>
        /// The message names only the method; the details of the failure stay in inner.
        /// </summary>
        public MiInvalidArgumentException(string methodName, Exception inner)
            : base(string.Format("Invalid arguments for '{0}'.", methodName), inner) { }
        protected MiInvalidArgumentException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    [Serializable]
    public class MiInvalidTargetException : ApplicationException
    {
        /// <summary>
        /// Joins name and message with a colon, so ("Layer", "is closed") gives "Layer: is closed".
        /// </summary>
        public MiInvalidTargetException(string name, string message)
            : base(string.Format("{0}: {1}", name, message)) { }
        protected MiInvalidTargetException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    [Serializable]
    public class MiUserException : ApplicationException
    {
        /// <summary>
        /// Uses the same layout as MiInvalidTargetException, so ("System.IO.IOException", "Disk
        /// full") gives "System.IO.IOException: Disk full".
        /// </summary>
        public MiUserException(string exceptionType, string message)
            : base(string.Format("{0}: {1}", exceptionType, message)) { }
        protected MiUserException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    [Serializable]
    public class MiMiamdVersionException : ApplicationException
    {
        /// <summary>
        /// ("X.dll", "2.0") gives "'X.dll' needs miadm 2.0 or later."
        /// </summary>
        public MiMiamdVersionException(string assemblyName, string miadmVersion)
            : base(string.Format("'{0}' needs miadm {1} or later.", assemblyName, miadmVersion)) { }
        protected MiMiamdVersionException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
