/*
 * Keeps a case-insensitive collection of Identity objects keyed by name, plus a separate default
 * identity. The XML constructor reads child "identity" elements and then a "Default" attribute
 * that picks the default by name. Save writes that attribute followed by one Identity element per
 * entry, so the two mirror each other. The methods after the constructors lock the dictionary
 * while reading or changing it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml;
using LannoDor;

namespace LannoDor.Settings
{
    public class IdentityList
    {
        Identity m_defaultIdentity = new Identity("Default");
        public Identity DefaultIdentity
        {
            get { return m_defaultIdentity; }
            set
            {
                m_defaultIdentity = value;
                // A null assignment is replaced by a fresh identity named "Default", so the
                // property never returns null.
                if (m_defaultIdentity == null)
                {
                    m_defaultIdentity = new Identity("Default");
                }
            }
        }

        /// <summary>
        /// Keys compare ignoring case, so "default" and "Default" are the same key and a later Add
        /// with either name replaces the earlier entry.
        /// </summary>
        Dictionary<string, Identity> m_list = new Dictionary<string, Identity>(StringComparer.InvariantCultureIgnoreCase);

        public IdentityList()
        {
            m_list["Default"] = m_defaultIdentity;
        }

        public IdentityList(XmlNode xml)
        {
            // Seeded before parsing, so an identity element named "Default" in the XML replaces
            // this entry.
            m_list["Default"] = m_defaultIdentity;

            foreach (XmlNode node in xml.ChildNodes)
            {
                switch (node.Name.ToLower())
                {
                    case "identity":
                        // A malformed identity element is traced and skipped rather than aborting
                        // the whole list.
                        try
                        {
                            Identity ident = new Identity(node);
                            m_list[ident.Name] = ident;
                        }
                        catch (Exception ex)
                        {
                            Trace.WriteLine(ex);
                        }
                        break;
                }
            }

            foreach (XmlAttribute attr in xml.Attributes)
            {
                if (String.Compare(attr.Name, "Default", true) == 0)
                {
                    // Runs after every identity is loaded so the name can resolve; an unknown or
                    // empty name keeps the current default.
                    m_defaultIdentity = this.GetIdentity(attr.Value);
                }
            }

        }

        public void Save(XmlWriter xml)
        {
            // Written as an attribute of the caller's open element, so it must precede the child
            // elements written below.
            xml.WriteAttributeString("Default", this.m_defaultIdentity.Name);
            lock (m_list)
            {
                foreach (Identity ident in this.m_list.Values)
                {
                    xml.WriteStartElement("Identity");
                    ident.Save(xml);
                    xml.WriteEndElement();
                }
            }
        }


        public void Add(Identity ident)
        {
            lock (m_list)
            {
                m_list[ident.Name] = ident;
            }
        }

        public Identity GetIdentity(string name)
        {
            return GetIdentity(name, m_defaultIdentity);
        }
        public Identity GetIdentity(string name, Identity def)
        {
            lock (m_list)
            {
                // A null or empty name skips the lookup and returns def.
                if (!string.IsNullOrEmpty(name) && m_list.ContainsKey(name))
                {
                    return m_list[name];
                }
            }
            return (def);
        }

        public Identity[] GetAll()
        {
            lock (this.m_list)
            {
                Identity[] arr = new Identity[this.m_list.Count];
                this.m_list.Values.CopyTo(arr, 0);
                return arr;
            }
        }

        public void Clear()
        {
            lock (this.m_list)
            {
                this.m_list.Clear();
            }
        }

        public string[] GetNames()
        {
            lock (this.m_list)
            {
                string[] arr = new string[this.m_list.Count];
                this.m_list.Keys.CopyTo(arr, 0);
                return arr;
            }
        }
    }
}
