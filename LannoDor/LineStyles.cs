namespace LannoDor {

    /// <summary>
    /// Every lookup goes to the current profile's theme, so a theme change takes effect on the next
    /// access without any caching here.
    /// </summary>
    public class LineStyles {
        /// <summary>
        /// Read on every access, so MainForm.Instance and its Profile must already be set before
        /// any style below is used; otherwise the getter throws NullReferenceException.
        /// </summary>
        static Theme Theme {
            get { return MainForm.Instance.Profile.Theme; }
        }

        /// <summary>
        /// Each property passes its own name as the key, so renaming a property here without
        /// changing the string keeps the existing theme entry.
        /// </summary>
        public static LineStyle Ban { get { return Theme.GetLineStyle("Ban"); } }
        public static LineStyle ChannelModeChanged { get { return Theme.GetLineStyle("ChannelModeChanged"); } }

        /// <summary>
        /// The channel, query and outgoing groups each use their own keys, so a theme can style
        /// incoming, outgoing and monitored lines differently even where the wording matches.
        /// </summary>
        public static LineStyle ChannelAction { get { return Theme.GetLineStyle("ChannelAction"); } }
        public static LineStyle ChannelNotice { get { return Theme.GetLineStyle("ChannelNotice"); } }
        public static LineStyle ChannelMessage { get { return Theme.GetLineStyle("ChannelMessage"); } }
        public static LineStyle ChannelMonitorAction { get { return Theme.GetLineStyle("ChannelMonitorAction"); } }
        public static LineStyle ChannelMonitorMessage { get { return Theme.GetLineStyle("ChannelMonitorMessage"); } }

        public static LineStyle CtcpRequest { get { return Theme.GetLineStyle("CtcpRequest"); } }
        public static LineStyle CtcpReply { get { return Theme.GetLineStyle("CtcpReply"); } }

        /// <summary>
        /// These keys are the incoming ones above with an Outgoing prefix. A new incoming style
        /// gets no outgoing counterpart unless one is added here.
        /// </summary>
        public static LineStyle OutgoingChannelAction { get { return Theme.GetLineStyle("OutgoingChannelAction"); } }
        public static LineStyle OutgoingChannelNotice { get { return Theme.GetLineStyle("OutgoingChannelNotice"); } }
        public static LineStyle OutgoingChannelMessage { get { return Theme.GetLineStyle("OutgoingChannelMessage"); } }
        public static LineStyle OutgoingChannelMonitorAction { get { return Theme.GetLineStyle("OutgoingChannelMonitorAction"); } }
        public static LineStyle OutgoingChannelMonitorMessage { get { return Theme.GetLineStyle("OutgoingChannelMonitorMessage"); } }
        public static LineStyle OutgoingCtcpRequest { get { return Theme.GetLineStyle("OutgoingCtcpRequest"); } }
        public static LineStyle OutgoingCtcpReply { get { return Theme.GetLineStyle("OutgoingCtcpReply"); } }

        public static LineStyle Error { get { return Theme.GetLineStyle("Error"); } }
        public static LineStyle Join { get { return Theme.GetLineStyle("Join"); } }
        public static LineStyle Kick { get { return Theme.GetLineStyle("Kick"); } }

        public static LineStyle Message { get { return Theme.GetLineStyle("Message"); } }
        public static LineStyle Mode { get { return Theme.GetLineStyle("Mode"); } }
        /// <summary>
        /// Normal is looked up by key like the rest; nothing here falls back to it for another key.
        /// </summary>
        public static LineStyle Normal { get { return Theme.GetLineStyle("Normal"); } }
        public static LineStyle Notice { get { return Theme.GetLineStyle("Notice"); } }
        public static LineStyle NickChanged { get { return Theme.GetLineStyle("NickChanged"); } }
        public static LineStyle Part { get { return Theme.GetLineStyle("Part"); } }

        public static LineStyle QueryAction { get { return Theme.GetLineStyle("QueryAction"); } }
        public static LineStyle QueryNotice { get { return Theme.GetLineStyle("QueryNotice"); } }
        public static LineStyle QueryMessage { get { return Theme.GetLineStyle("QueryMessage"); } }
        public static LineStyle QueryMonitorAction { get { return Theme.GetLineStyle("QueryMonitorAction"); } }
        public static LineStyle QueryMonitorNotice { get { return Theme.GetLineStyle("QueryMonitorNotice"); } }
        public static LineStyle QueryMonitorMessage { get { return Theme.GetLineStyle("QueryMonitorMessage"); } }

        public static LineStyle OutgoingQueryAction { get { return Theme.GetLineStyle("OutgoingQueryAction"); } }
        public static LineStyle OutgoingQueryNotice { get { return Theme.GetLineStyle("OutgoingQueryNotice"); } }
        public static LineStyle OutgoingQueryMessage { get { return Theme.GetLineStyle("OutgoingQueryMessage"); } }

        public static LineStyle Quit { get { return Theme.GetLineStyle("Quit"); } }
        public static LineStyle Topic { get { return Theme.GetLineStyle("Topic"); } }
        /// <summary>
        /// Topic, TopicSetBy, TopicNotSet and TopicChanged are separate keys, so each topic line
        /// can be styled on its own.
        /// </summary>
        public static LineStyle TopicSetBy { get { return Theme.GetLineStyle("TopicSetBy"); } }
        public static LineStyle TopicNotSet { get { return Theme.GetLineStyle("TopicNotSet"); } }
        public static LineStyle TopicChanged { get { return Theme.GetLineStyle("TopicChanged"); } }
        public static LineStyle Warning { get { return Theme.GetLineStyle("Warning"); } }
    }
}
