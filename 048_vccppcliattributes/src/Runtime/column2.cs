/*
 * Support types for a C++ module running under .NET: empty assembly attributes and marker types,
 * exceptions raised when the module fails to load, and a shared stack of cleanup handlers.
 * ModuleUninitializer creates one instance in its static constructor and hooks it to the
 * domain-unload and process-exit events. When either event fires, it runs every pushed handler
 * under a lock, newest first. ModuleLoadExceptionHandlerException carries a nested exception
 * beside the inner one, serializes it under its own key and prints both from ToString.
 */
using System;
using System.Runtime.CompilerServices;


namespace vc.cppcli.attributes.Runtime
{
    [AttributeUsage(
        AttributeTargets.Assembly,
        AllowMultiple = true
    )]
    internal class CppInlineNamespaceAttribute : Attribute
    {
        public CppInlineNamespaceAttribute(string name)
        {
        }

    }
}

namespace vc.cppcli.attributes.Startup
{
    [AttributeUsage(
        AttributeTargets.Assembly,
        AllowMultiple = true
    )]
    internal class CppInlineNamespaceAttribute : Attribute
    {
        public CppInlineNamespaceAttribute(string name)
        {
        }

    }
}

namespace vc.cppcli.modopts
{
    internal class IsChar8_t
    {
    }
}

namespace CrtImplementationDetails
{
    /// <summary>
    /// Inside this namespace the name Exception means this class, which is why the base type is
    /// spelled System.Exception.
    /// </summary>
    [Serializable]
    internal class Exception : System.Exception
    {
        protected Exception(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context
        ) : base(info, context)
        {
        }

        public Exception(
            string message,
            System.Exception innerException
        ) : base(message, innerException)
        {
        }

        public Exception(
            string message
        ) : base(message)
        {
        }
    }

    [Serializable]
    internal class ModuleLoadException : System.Exception
    {
        /// <summary>
        /// Message text for a failure that happens while an earlier load failure is already being
        /// handled.
        /// </summary>
        public const string Nested = "A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n";

        protected ModuleLoadException(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context
        ) : base(info, context)
        {
        }

        public ModuleLoadException(
            string message,
            System.Exception innerException
        ) : base(message, innerException)
        {
        }

        public ModuleLoadException(
            string message
        ) : base(message)
        {
        }
    }

    [Serializable]
    internal class ModuleLoadExceptionHandlerException : ModuleLoadException
    {
        /// <summary>
        /// Slot 0 receives the runtime type, 1 the message, 2 the inner exception text and 3 the
        /// nested exception text.
        /// </summary>
        private const string formatString
            = "\n{0}: {1}\n--- Start of primary exception ---\n{2}\n--- End of primary exception ---\n\n--- Start of nested exception ---\n{3}\n--- End of nested exception ---\n";

        private System.Exception nestedException;

        protected ModuleLoadExceptionHandlerException(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context
        ) : base(info, context)
        {
            System.Type type;
            {
                string name;
                {
                    Type t = typeof(System.Exception);
                    {
                        name = "NestedException";
                    }
                    type = t;
                }

                // Reads the nested exception under the same key and type that GetObjectData
                // writes, so the two must change together.
                NestedException = (System.Exception)info.GetValue(name, type);
            }

            GC.KeepAlive(this);
        }

        public ModuleLoadExceptionHandlerException(
            string message,
            System.Exception innerException,
            System.Exception nestedException
        ) : base(message, innerException)
            => NestedException = nestedException;

        public System.Exception NestedException
        {
            get => this.nestedException;
            set => this.nestedException = value;
        }

        /// <summary>
        /// Null values become empty strings, so the format never prints "null". With no inner and
        /// no nested exception, the type and message lines are followed by empty primary and nested
        /// sections between their markers.
        /// </summary>
        public override string ToString()
        {
            string innerExceptionString;
            if (InnerException != null)
            {
                innerExceptionString = InnerException.ToString();
            }
            else
            {
                innerExceptionString = string.Empty;
            }

            string nestedExceptionString;
            if (NestedException != null)
            {
                nestedExceptionString = NestedException.ToString();
            }
            else
            {
                nestedExceptionString = string.Empty;
            }

            object[] args = new object[4];
            string message;
            string innerExceptionText;
            {
                Type type = GetType();

                args[0] = type;
                if (Message != null)
                {
                    message = Message;
                }
                else
                {
                    message = string.Empty;
                }
            }

            args[1] = message;
            if (innerExceptionString != null)
            {
                innerExceptionText = innerExceptionString;
            }
            else
            {
                innerExceptionText = string.Empty;
            }

            args[2] = innerExceptionText;
            string nestedExceptionText;
            if (nestedExceptionString != null)
            {
                nestedExceptionText = nestedExceptionString;
            }
            else
            {
                nestedExceptionText = string.Empty;
            }
            args[3] = nestedExceptionText;

            string result = string.Format(formatString, args);

            GC.KeepAlive(this);
            return result;
        }

        [System.Security.SecurityCritical]
        public override void GetObjectData(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context
        )
        {
            base.GetObjectData(info, context);
            // Stores the nested exception under the key read back by the serialization
            // constructor.
            info.AddValue(
                "NestedException",
                NestedException,
                typeof(System.Exception)
            );

            GC.KeepAlive(this);
        }
    }

    /// <summary>
    /// A Stack of EventHandler objects, shared through the static _ModuleUninitializer instance
    /// created in the static constructor.
    /// </summary>
    internal class ModuleUninitializer : System.Collections.Stack
    {
        /// <summary>
        /// Guards both pushing and running handlers, so a handler cannot be added while the stack
        /// is being walked.
        /// </summary>
        static object @lock;

        [System.Security.SecuritySafeCritical]
        internal void AddHandler(System.EventHandler handler)
        {
            bool lockTaken = false;

            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
                RuntimeHelpers.PrepareConstrainedRegions();
                // lockTaken is set only once the monitor is actually held, so the finally block
                // exits the lock only if it was entered.
                System.Threading.Monitor.Enter(@lock, ref lockTaken);
                // Prepares the handler ahead of time so it can later run inside the constrained
                // region of SingletonDomainUnload.
                RuntimeHelpers.PrepareDelegate(handler);
                Push(handler);
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(@lock);
                }
            }
        }

        [System.Security.SecurityCritical]
        static ModuleUninitializer()
        {

            @lock = new object();
            // The static constructor makes the lock before the instance, and the private
            // constructor then subscribes that instance to the unload events.
            _ModuleUninitializer = new ModuleUninitializer();
        }

        [System.Security.SecuritySafeCritical]
        private ModuleUninitializer()
        {

            System.EventHandler handler
                = new System.EventHandler(SingletonDomainUnload);

            {

                // One delegate is hooked to both events, so all handlers run whenever either event
                // fires.
                AppDomain.CurrentDomain.DomainUnload += handler;
                AppDomain.CurrentDomain.ProcessExit += handler;
            }
        }

        [System.Runtime.ConstrainedExecution.PrePrepareMethod]
        [System.Security.SecurityCritical]
        private void SingletonDomainUnload(
            object source,
            System.EventArgs arguments
        )
        {
            bool lockTaken = false;

            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
                RuntimeHelpers.PrepareConstrainedRegions();
                System.Threading.Monitor.Enter(@lock, ref lockTaken);
                System.Collections.IEnumerator enumerator = GetEnumerator();


                try
                {
                    // A Stack enumerates newest first: if A and then B were added, B runs before
                    // A.
                    while (enumerator.MoveNext())
                    {
                        ((System.EventHandler)(enumerator.Current)).Invoke(source, arguments);
                    }
                }
                finally
                {
                    // The enumerator is disposed even if a handler throws, and the outer finally
                    // then still releases the lock.
                    IDisposable disposable
                        = enumerator as IDisposable;

                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(@lock);
                }
            }
        }

        internal static ModuleUninitializer _ModuleUninitializer;
    }

    [Serializable]
    internal class OpenMPWithMultipleAppdomainsException : System.Exception
    {
        protected OpenMPWithMultipleAppdomainsException(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context
        ) : base(info, context)
        {
        }

        /// <summary>
        /// Carries no message or data of its own; only the exception type distinguishes it.
        /// </summary>
        public OpenMPWithMultipleAppdomainsException()
        {
        }
    }
}
