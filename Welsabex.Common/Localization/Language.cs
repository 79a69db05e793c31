/*
 * Keeps a table of localized strings, keyed by exact invariant-culture key, along with a recorded
 * culture, and exposes one shared instance through Instance. Lookups all go through GetStringEx2.
 * It falls back to a default text, can store that default, and then substitutes %1, %2 and so on.
 * Load reads an XML Language/Strings/String file with Key and Value attributes into the table.
 * Save writes the same shape back, so defaults gathered at run time can be saved, translated and
 * reloaded.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Globalization;
using System.Xml;

// %1 - parameter 1
// %2 - parameter 2
// %3 - parameter 3
// etc...

namespace Welsabex.Common.Localization
{
  public class Language
  {
    public static Language Instance = new Language();
    public const string DefaultLanguageName = "en-US";

    public CultureInfo Culture
    {
      get { return m_cultureInfo; }
      set { m_cultureInfo = value; }
    }

    private EventHandler m_loaded;
    public event EventHandler Loaded 
    {
      add { m_loaded += value; }
      remove { m_loaded -= value; }
    }
    private EventHandler m_saved;
    public event EventHandler Saved
    {
      add { m_saved += value; }
      remove { m_saved -= value; }
    }

    /// <summary>
    /// Exceptions from Loaded handlers are traced and swallowed, so a failing handler cannot make
    /// Load throw after the strings are in place; a throwing handler still stops later handlers in
    /// the same invocation list.
    /// </summary>
    protected virtual void OnLoaded(EventArgs e)
    {
      try
      {
        if (m_loaded != null)
          m_loaded(this, e);
      }
      catch (Exception ex)
      {
        System.Diagnostics.Trace.WriteLine(ex);
      }
    }

    protected virtual void OnSaved(EventArgs e)
    {
      try
      {
        if (m_saved != null)
          m_saved(this, e);
      }
      catch (Exception ex)
      {
        System.Diagnostics.Trace.WriteLine(ex);
      }
    }

    /// <summary>
    /// Keys are compared case-sensitively with the invariant culture, so "Title" and "title" are
    /// separate entries.
    /// </summary>
    Dictionary<string, string> m_strings = new Dictionary<string, string>(StringComparer.InvariantCulture);
    private CultureInfo m_cultureInfo = CultureInfo.InstalledUICulture;

    public Language()
    {
    }

    /// <summary>
    /// Gets a string referenced by a specific culture info. Parameters %1, %2, ... can be used where the first parameter replaces %1, the second %2, etc
    /// </summary>
    public string GetString(string key, params object[] parameters)
    {
      return this.GetStringEx2(key, key, true, parameters);
    }

    public string GetStringEx(string key, string def, params object[] parameters)
    {
      return this.GetStringEx2(key, def, true, parameters);
    }

    /// <summary>
    /// Returns the stored text for key, or def when the key is absent; with set true that default
    /// is stored, so later lookups and Save see it. Example: GetStringEx2("Greet", "Hello %1",
    /// true, "World") on an empty table stores "Hello %1" and returns "Hello World".
    /// </summary>
    public string GetStringEx2(string key, string def, bool set, params object[] parameters)
    {
      string s = null;

      if (m_strings.ContainsKey(key))
        s = m_strings[key];
      else
      {
        if(set)
          m_strings[key] = def;
        s = def;
      }

      // Each argument's ToString replaces every occurrence of its %n marker, and markers without a
      // matching argument stay in the text.
      for (int i = 0; i < parameters.Length; i++)
      {
        s = s.Replace("%" + (i + 1), parameters[i].ToString());
      }

      return s;
    }

    /// <summary>
    /// Adds a string resource to this language. If it already exists, it will be overwritten
    /// </summary>
    public void SetString(string key, string value)
    {
      this.m_strings[key] = value;
    }

    public string this[string key]
    {
      get
      {
        return this.GetString(key, key);
      }
    }

    /// <summary>
    /// Clears all strings from the localization
    /// </summary>
    public void Clear()
    {
      m_strings.Clear();
    }

    /// <summary>
    /// Loads the localization from file, replacing previous strings with new strings
    /// </summary>
    public void Load(string path)
    {
      Load(path, true);
    }

    /// <summary>
    /// Loads the localization from file; unless cleared first, previous strings are preserved and overwritten by new strings
    /// </summary>
    public void Load(string path, bool clear)
    {
      if (clear)
        Clear();

      // A missing file or bad XML throws from here, after the table has already been cleared when
      // clear is true, and Loaded is not raised.
      XmlDocument xml = new XmlDocument();
      // Without a resolver, external DTDs and entities named in the file are not fetched while
      // parsing.
      xml.XmlResolver = null;
      xml.Load(path);
      
      // Resetting here means a file without a CultureInfo attribute, or naming an unknown culture,
      // ends with the installed UI culture rather than the previous file's.
      m_cultureInfo  = CultureInfo.InstalledUICulture;

      foreach (XmlNode nl in xml.ChildNodes)
      {
        if (String.Compare(nl.Name, "Language", true) == 0)
        {
          foreach (XmlNode n in nl.Attributes)
          {
            if (String.Compare(n.Name, "CultureInfo", true) == 0)
            {
              try
              {
                m_cultureInfo = CultureInfo.GetCultureInfo(n.InnerText);
              }
              catch
              {
                m_cultureInfo = CultureInfo.InstalledUICulture;
              }
            }
          }

          foreach (XmlNode n in nl.ChildNodes)
          {
            if (String.Compare(n.Name, "Strings", true) == 0)
            {
              foreach (XmlNode sn in n.ChildNodes)
              {
                if (String.Compare(sn.Name, "String", true) == 0)
                {
                  string key = null;
                  string value = null;

                  foreach (XmlNode sna in sn.Attributes)
                  {
                    if (String.Compare(sna.Name, "Key", true) == 0)
                      key = sna.InnerText;
                    else if (String.Compare(sna.Name, "Value", true) == 0)
                      value = sna.InnerText;
                  }

                  // Entries with a missing or empty key or value are skipped, leaving any existing
                  // entry for that key unchanged.
                  if (key != null && key.Length > 0 && value != null && value.Length > 0)
                    m_strings[key] = value;
                }
              }
            }
          }
        }
      }

      OnLoaded(null);
    }

    /// <summary>
    /// Saves the current languages strings to a file
    /// </summary>
    public void Save(string path)
    {
      // Creates or overwrites the file; entries are written in dictionary enumeration order,
      // including defaults stored by lookups.
      using (XmlTextWriter xml = new XmlTextWriter(path, Encoding.UTF8))
      {
        xml.Formatting = Formatting.Indented;

        xml.WriteStartDocument();

        xml.WriteStartElement("Language");
        xml.WriteAttributeString("CultureInfo", this.m_cultureInfo.Name);

        xml.WriteStartElement("Strings");

        foreach (KeyValuePair<string, string> l in m_strings)
        {
          xml.WriteStartElement("String");
          xml.WriteAttributeString("Key", l.Key);
          xml.WriteAttributeString("Value", l.Value);
          xml.WriteEndElement();
        }

        xml.WriteEndElement();

        xml.WriteEndElement();

        xml.WriteEndDocument();
      }

      OnSaved(null);
    }
  }
}
