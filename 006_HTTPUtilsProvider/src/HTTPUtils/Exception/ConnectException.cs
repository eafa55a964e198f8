/*
 * Exception with a fixed message, which ContentLoader uses to wrap network failures before passing
 * them to cancel handlers.
 */
using System;

namespace HTTPUtils.Exception
{
    public class ConnectException : System.Exception
    {
        private static readonly string errorMessage =
                                        "Cant connect to server";

        public ConnectException() : base(errorMessage) { }

        public ConnectException(System.Exception innerExpt)
            : base(errorMessage, innerExpt) { }

    }
}
