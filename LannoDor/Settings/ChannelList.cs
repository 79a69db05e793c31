/*
 * Keeps a tree of channel categories. Each ChannelList is itself a case-insensitive dictionary of
 * child lists keyed by name, and it also holds a separate case-insensitive map of the channels
 * placed directly in it. It loads recursively from XML attributes and child elements. A sub-list
 * or channel that fails to load is traced and skipped instead of failing the whole load, and Save
 * writes the same shape back. Lookups either stay at one level or walk the subcategories
 * depth-first, locking each collection's SyncRoot while iterating over it.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace LannoDor.Settings {
    public class ChannelList : LannoDor.Collections.SyncDictionary<string, ChannelList> {
        /// <summary>
        /// The ignore-case SortedList makes names differing only in case share one key and yields
        /// Values in sorted key order.
        /// </summary>
        private LannoDor.Collections.SyncDictionary<string, Channel> m_channels = new LannoDor.Collections.SyncDictionary<string, Channel>(new SortedList<string, Channel>(StringComparer.InvariantCultureIgnoreCase));
        private string m_name;

        public LannoDor.Collections.SyncDictionary<string, Channel> Channels { get { return m_channels; } }
        public string Name { get { return m_name; } }

        public ChannelList(string name)
            : base(new SortedList<string, ChannelList>(StringComparer.InvariantCultureIgnoreCase)) {
            m_name = name;
        }

        public ChannelList(XmlNode xml)
            : base(new SortedList<string, ChannelList>(StringComparer.InvariantCultureIgnoreCase)) {
            // Attributes are read before child elements, so a Name element overrides a Name
            // attribute.
            foreach(XmlNode child in xml.Attributes)
                ReadNode(child);
            foreach(XmlNode child in xml.ChildNodes)
                ReadNode(child);

            // A nested list failing here is caught by its parent's ReadNode and dropped.
            if(m_name == null || m_name.Length < 1)
                throw new Exception("Invalid name");
        }

        private void ReadNode(XmlNode node) {
            switch(node.Name.ToLower()) {
            case "name":
                // InnerText serves both an attribute and an element.
                m_name = node.InnerText;
                break;
            // A failure inside one nested list or channel is only traced, so its siblings still
            // load.
            case "channellist":
                try {
                    AddList(new ChannelList(node));
                } catch(Exception e) {
                    System.Diagnostics.Trace.WriteLine(e);
                }
                break;
            case "channel":
                try {
                    AddChannel(new Channel(node));
                } catch(Exception e) {
                    System.Diagnostics.Trace.WriteLine(e);
                }
                break;
            }
        }

        /// <summary>
        /// Element names match ReadNode's cases, so the output reloads through the XML constructor.
        /// Each collection is locked only while its own loop runs.
        /// </summary>
        public void Save(XmlWriter xml) {
            xml.WriteAttributeString("Name", m_name);
            lock(SyncRoot)
                foreach(ChannelList list in Values) {
                    xml.WriteStartElement("ChannelList");
                    list.Save(xml);
                    xml.WriteEndElement();
                }
            lock(m_channels.SyncRoot)
                foreach(Channel channel in m_channels.Values) {
                    xml.WriteStartElement("Channel");
                    channel.Save(xml);
                    xml.WriteEndElement();
                }
        }

        public ChannelList GetChannelList(string name) {
            if(ContainsKey(name))
                return this[name];
            return null;
        }

        /// <summary>
        /// With create true, a missing name gets a new empty list stored under it; with create
        /// false this acts like the one-argument overload.
        /// </summary>
        public ChannelList GetChannelList(string name, bool create) {
            if(ContainsKey(name))
                return this[name];
            else if(create) {
                ChannelList c = new ChannelList(name);
                this[name] = c;
                return c;
            }
            return null;
        }

        /// <summary>
        /// Depth-first, with sub-lists before this list's own channels. For example, a root holding
        /// channel A and sub-list X containing B yields [B, A].
        /// </summary>
        private void GetAllChannels(List<Channel> result) {
            lock(SyncRoot)
                foreach(ChannelList list in Values)
                    list.GetAllChannels(result);
            lock(m_channels.SyncRoot)
                foreach(Channel c in m_channels.Values)
                    result.Add(c);
        }

        public List<Channel> GetAllChannels() {
            List<Channel> result = new List<Channel>();
            GetAllChannels(result);
            return result;
        }

        /// <summary>
        /// Looks only at a direct child category; an unknown category gives an empty list, not
        /// null.
        /// </summary>
        public List<Channel> GetAllChannels(string category) {
            ChannelList list = GetChannelList(category);
            if(list != null)
                return list.GetAllChannels();
            return new List<Channel>();
        }

        /// <summary>
        /// Only this list's own channel map is checked at each level, so it adds at most one match
        /// per level. Once result holds max entries it returns before descending; a max of 0 or
        /// less never triggers that return.
        /// </summary>
        private static void GetChannels(string channel, ChannelList list, ref List<Channel> result, bool recursive, int max) {
            if(list.Channels.ContainsKey(channel))
                result.Add(list.Channels[channel]);
            if(max > 0 && result.Count >= max)
                return;

            if(recursive)
                lock(list.SyncRoot)
                    foreach(ChannelList l in list.Values)
                        GetChannels(channel, l, ref result, true, max);
        }

        public Channel GetChannel(string channel) {
            if(Channels.ContainsKey(channel))
                return Channels[channel];
            return null;
        }

        /// <summary>
        /// A null or empty category searches only this list's own channels; otherwise only that
        /// direct child category is searched, without recursion.
        /// </summary>
        public Channel GetChannel(string channel, string rootCategory) {
            if(String.IsNullOrEmpty(rootCategory))
                return GetChannel(channel);
            return GetChannel(channel, rootCategory, false);
        }

        public Channel GetChannel(string channel, string rootCategory, bool recursive) {
            Channel[] channels = GetChannels(rootCategory, channel, recursive, 1);
            if(channels != null && channels.Length > 0)
                return channels[0];
            return null;
        }

        /// <summary>
        /// Takes rootCategory before channel, the reverse of GetChannel. Returns null for a null
        /// argument or an unknown direct child category, otherwise an array that may be empty.
        /// </summary>
        public Channel[] GetChannels(string rootCategory, string channel, bool recursive, int max) {
            if(rootCategory == null || channel == null)
                return null;
            if(!ContainsKey(rootCategory))
                return null;
            List<Channel> result = new List<Channel>();
            GetChannels(channel, this[rootCategory], ref result, recursive, max);
            return result.ToArray();
        }

        public void AddList(ChannelList list) {
            // The indexer replaces any existing list whose name matches without regard to case.
            this[list.Name] = list;
        }

        public void AddChannel(Channel channel) {
            m_channels[channel.Name] = channel;
        }

        public void AddChannel(Channel channel, string category) {
            if(!String.IsNullOrEmpty(category)) {
                // The category is created as a direct child if it is missing.
                ChannelList list = GetChannelList(category, true);
                list.AddChannel(channel);
            } else
                AddChannel(channel);
        }

        /// <summary>
        /// Removes by name from this level only; channels held in sub-lists are untouched.
        /// </summary>
        public void RemoveChannel(Channel channel) {
            if(m_channels.ContainsKey(channel.Name))
                m_channels.Remove(channel.Name);
        }
    }
}
