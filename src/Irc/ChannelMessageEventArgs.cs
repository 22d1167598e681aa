/*
 * Carries a channel message's channel, sender and text to event handlers; the values are stored as
 * given, with no null checks.
 */
using System;

namespace Irc {
    public class ChannelMessageEventArgs:EventArgs {

        public ChannelMessageEventArgs(string Channel, string From, string Message) {
            this.Channel = Channel;
            this.From = From;
            this.Message = Message;
        }

        public string Channel {
            get;
            internal set;
        }

        public string From {
            get;
            internal set;
        }

        public string Message {
            get;
            internal set;
        }
    }
}
