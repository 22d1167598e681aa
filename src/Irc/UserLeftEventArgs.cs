/*
 * Carries the channel and user name for a leave event; outside this assembly both properties are
 * read-only.
 */
using System;

namespace Irc {
    public class UserLeftEventArgs:EventArgs {

        public UserLeftEventArgs(string Channel, string User) {
            this.Channel = Channel;
            this.User = User;
        }

        public string Channel {
            get;
            internal set;
        }

        public string User {
            get;
            internal set;
        }
    }
}
