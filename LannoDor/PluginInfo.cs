/*
 * Holds a plugin's descriptive metadata and a table of command descriptions, and builds it from
 * XML. The Load overloads chain from file name to stream to XML node. The file overload opens the
 * file and passes the stream on. The stream overload parses the document and finds a top-level
 * PluginInfo element. The node overload reads known child elements by case-insensitive name and
 * hands Commands to ReadCommands, which fills the shared dictionary.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace LannoDor
{
    public class PluginInfo
    {
        private string m_name;
        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }
        
        private string m_author;
        public string Author
        {
            get { return m_author; }
            set { m_author = value; }
        }
        
        private string m_webPage;
        public string WebPage
        {
            get { return m_webPage; }
            set { m_webPage = value; }
        }
        
        private string m_description;
        public string Description
        {
            get { return m_description; }
            set { m_description = value; }
        }
        
        private Version m_version;
        public Version Version
        {
            get { return m_version; }
            set { m_version = value; }
        }
        
        /// <summary>
        /// Keys compare case-insensitively, as set in Clear, and one CommandInfo may sit under
        /// several keys, one per alias.
        /// </summary>
        private Dictionary<string, CommandInfo> m_cmdDesc;
        public Dictionary<string, CommandInfo> CommandDesc { get { return m_cmdDesc; } }

        public PluginInfo()
        {
            Clear();
        }

        public PluginInfo(string name)
        {
            Clear();
            Name = name;
        }

        /// <summary>
        /// Sets every property to an empty string, a 0.0 version or an empty dictionary, so none is
        /// null after construction.
        /// </summary>
        private void Clear()
        {
            m_name = "";
            m_author = "";
            m_description = "";
            m_webPage = "";
            m_version = new Version();
            m_cmdDesc = new Dictionary<string, CommandInfo>(StringComparer.InvariantCultureIgnoreCase);
        }
        
        public static PluginInfo Load(string fileName)
        {
            return Load(fileName, true);
        }
        
        /// <summary>
        /// noThrow decides whether an open or parse failure returns null or is rethrown, and the
        /// flagless overloads pass true.
        /// </summary>
        public static PluginInfo Load(string fileName, bool noThrow)
        {
            try
            {
                using (Stream stream = File.OpenRead(fileName))
                {
                    return Load(stream, noThrow);
                }
            }
            catch (Exception ex)
            {
                if(noThrow)
                    return null;
                throw ex;
            }
        }
        
        public static PluginInfo Load(Stream stream)
        {
            return Load(stream, true);
        }
        
        public static PluginInfo Load(Stream stream, bool noThrow)
        {
            try
            {
                XmlDocument doc  = new XmlDocument();
                // With no resolver, external resources the document references are not fetched.
                doc.XmlResolver = null;
                doc.Load(stream);
                // Only top-level nodes are searched, and the first named PluginInfo, ignoring
                // case, is read. If none matches, the generic exception goes through the noThrow
                // handling.
                foreach (XmlNode node in doc.ChildNodes)
                {
                    if (String.Compare(node.Name, "PluginInfo", true) == 0)
                        return Load(node);
                }
                throw new Exception("Invalid File Format");
            }
            catch (Exception ex)
            {
                if (noThrow)
                    return null;
                throw ex;
            }
        }
        
        /// <summary>
        /// Unknown child elements are ignored, and a repeated scalar element overwrites the earlier
        /// value, while repeated Commands elements add to one dictionary.
        /// </summary>
        public static PluginInfo Load(XmlNode xml)
        {
            PluginInfo info = new PluginInfo();
            foreach (XmlNode item in xml.ChildNodes)
            {
                if (String.Compare(item.Name, "Name", true) == 0)
                    info.Name = item.InnerText;
                else if (String.Compare(item.Name, "Author", true) == 0)
                    info.Author = item.InnerText;
                else if (String.Compare(item.Name, "WebPage", true) == 0)
                    info.WebPage = item.InnerText;
                else if (String.Compare(item.Name, "Description", true) == 0)
                    info.Description = item.InnerText;
                else if (String.Compare(item.Name, "Version", true) == 0)
                {
                    // Version text that System.Version cannot parse, such as "1.x", falls back to
                    // 0.0 instead of failing the load.
                    try
                    {
                        info.Version = new Version(item.InnerText);
                    }
                    catch
                    {
                        info.Version = new Version();
                    }
                }
                else if (String.Compare(item.Name, "Commands", true) == 0)
                {
                    ReadCommands(info, item);
                }
            }
            
            return info;
        }

        private static void ReadCommands(PluginInfo info, XmlNode root)
        {
            foreach (XmlNode command in root.ChildNodes)
            {
                if (String.Compare(command.Name, "Command", true) == 0)
                {
                    string name = null;
                    string param = "";
                    // The element's text is the description; a command without text or a non-empty
                    // Name attribute is skipped, and Params defaults to an empty string.
                    string description = command.InnerText;

                    foreach (XmlNode item in command.Attributes)
                    {
                        if (String.Compare(item.Name, "Name", true) == 0)
                            name = item.InnerText;
                        if (String.Compare(item.Name, "Params", true) == 0)
                            param = item.InnerText;
                    }


                    if (!String.IsNullOrEmpty(name) && !String.IsNullOrEmpty(description))
                    {
                        CommandInfo cmdInfo = new CommandInfo();
                        cmdInfo.Name = name;
                        cmdInfo.Params = param;
                        cmdInfo.Desc = description;
                        // Name is a pipe-separated alias list, so Name="help|h" stores one
                        // CommandInfo under "help" and "h" while its Name keeps "help|h". A later
                        // key equal ignoring case replaces the earlier entry.
                        foreach (string item in name.Split('|'))
                        {
                            info.CommandDesc[item] = cmdInfo;
                        }
                    }
                }
            }
        }
    }
}
