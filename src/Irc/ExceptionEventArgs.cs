/*
 * Wraps an exception for event handlers; ToString returns the exception's text and throws if the
 * args were built with null.
 */
using System;

namespace Irc {
    public class ExceptionEventArgs:EventArgs {

        public ExceptionEventArgs(Exception x) {
            Exception = x;
        }
        
        public Exception Exception {
            get;
            internal set;
        }
        
        public override string ToString() {
            return Exception.ToString();
        }
    }
}
