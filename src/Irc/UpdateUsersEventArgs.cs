/*
 * Carries a channel name and its user list to handlers; the array reference is stored as given,
 * not copied.
 */
using System;

namespace Irc {
    public class UpdateUsersEventArgs:EventArgs {

        public UpdateUsersEventArgs(string Channel, string[] UserList) {
            this.Channel = Channel;
            this.UserList = UserList;
        }

        public string Channel {
            get;
            internal set;
        }

        public string[] UserList {
            get;
            internal set;
        }
    }
}
