/*
 * Carries a single string result to event handlers; ToString returns that string unchanged, null
 * included.
 */
using System;

namespace Irc {
    public class StringEventArgs:EventArgs {

        public StringEventArgs(string s) {
            Result = s;
        }

        public string Result {
            get;
            internal set;
        }
        
        public override string ToString() {
            return Result;
        }
    }
}
