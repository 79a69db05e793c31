/*
 * Holds constant string keys that name the application's settings, grouped into nested static
 * classes by area. Nested keys use a dotted value that mirrors the class path, so
 * Strings.Flood.Incoming.Enable holds "Flood.Incoming.Enable", and callers can refer to a member
 * instead of retyping the text. Because these are const, each value is compiled into every caller,
 * so code that uses a changed value must be rebuilt to see it.
 */
namespace LannoDor.Settings
{
    public static class Strings
    {
        /// <summary>
        /// These four keys sit at the top level and, unlike the grouped keys below, carry no dotted
        /// prefix.
        /// </summary>
        public const string Slaps = "Slaps";
        public const string PartMessages = "PartMessages";
        public const string QuitMessages = "QuitMessages";
        public const string KeyBindings = "KeyBindings";

        /// <summary>
        /// Splits DCC keys into chat and file-transfer groups; their values begin with "DCC" in
        /// capitals even though the class is named Dcc.
        /// </summary>
        public static class Dcc
        {
            public static class Chat
            {
                public const string Ignore = "DCC.Chat.Ignore";
                public const string AutoAccept = "DCC.Chat.AutoAccept";
            }

            public static class FileTransfers
            {
                public const string Ignore = "DCC.FileTransfers.Ignore";
                public const string AutoAccept = "DCC.FileTransfers.AutoAccept";
                public const string AutoAcceptPath = "DCC.FileTransfers.AutoAcceptPath";
                public const string AutoAcceptOnlyFriends = "DCC.FileTransfers.AutoAcceptOnlyFriends";
            }
        }

        public static class Flood
        {
            /// <summary>
            /// Holds only incoming flood keys, and every value here starts with "Flood.Incoming.".
            /// </summary>
            public static class Incoming
            {
                public const string Enable = "Flood.Incoming.Enable";
                public const string EnableCtcp = "Flood.Incoming.EnableCtcp";
                public const string EnableChannel = "Flood.Incoming.EnableChannel";
                public const string EnablePrivate = "Flood.Incoming.EnablePrivate";
                public const string TriggerAfterChars = "Flood.Incoming.TriggerAfterChars";
                public const string TriggerAfterLines = "Flood.Incoming.TriggerAfterLines";
                public const string ResetAfter = "Flood.Incoming.ResetAfter";
                public const string IgnoreFor = "Flood.Incoming.IgnoreFor";
            }
        }

        /// <summary>
        /// Every text box key shares the "IrcTextBox." prefix, matching the class name.
        /// </summary>
        public static class IrcTextBox
        {
            public const string MaxLines = "IrcTextBox.MaxLines";
            public const string AutoCopySelection = "IrcTextBox.AutoCopySelection";
            public const string DetectEmails = "IrcTextBox.DetectEmails";
            public const string DetectUrls = "IrcTextBox.DetectUrls";
            public const string DetectIrcChannels = "IrcTextBox.DetectIrcChannels";
        }

        public static class Links
        {
            public static class IrcUri
            {
                public const string Enable = "Links.IrcUri.Enable";
                public const string Register = "Links.IrcUri.Register";
                public const string NoConfirm = "Links.IrcUri.NoConfirm";
                public const string AssumeChannel = "Links.IrcUri.AssumeChannel";
                public const string ChannelPrefix = "Links.IrcUri.ChannelPrefix";
            }
        }

        /// <summary>
        /// Network keys whose values start with "Net.".
        /// </summary>
        public static class Net
        {
            public const string ReconnectLimit = "Net.ConnectLimit";
            public const string ReconnectDelay = "Net.ReconnectDelay";
            public const string SocketReadTimeout = "Net.SocketReadTimeout";
            public const string SocketWriteTimeout = "Net.SocketWriteTimeout";
        }
    }
}
