using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Reflection;
using Welsabex.Common;

namespace Welsabex.Scripting {
    public class XScript {
        /// <summary>
        /// Builds a separate engine from paired names and objects; objects must have at least as
        /// many entries as names.
        /// </summary>
        public string Run(string script, string[] names, object[] objects) {
            XScript m_x = new XScript();
            for (int i = 0; i < names.Length; i++) {
                m_x.Export(names[i], objects[i]);
            }

            return m_x.Run(script);
        }

        /// <summary>
        /// A name is "$" plus letters, digits and dots; each parenthesised group may hold quoted
        /// strings, words, whitespace and "$" followed by one character.
        /// </summary>
        private const string m_regex = @"(?<name>\$[\.A-Z0-9]+)((\((?<params>(""(?<param>[^""]*)""|\w+|\s|\$[A-Z0-9])*)\))*)";
        /// <summary>
        /// Names are matched ignoring case.
        /// </summary>
        private Dictionary<string, KeyValuePair<object, object>> m_exports = new Dictionary<string, KeyValuePair<object, object>>(StringComparer.InvariantCultureIgnoreCase);
        private object m_syncRoot = new object();

        public object SyncRoot {
            get { return m_syncRoot; }
        }

        public void Export(string name, object obj) {
            lock (m_syncRoot) {
                m_exports[name] = new KeyValuePair<object, object>(obj, null);
            }
        }

        public void Export(string name, object instance, Delegate function) {
            lock (m_syncRoot) {
                m_exports[name] = new KeyValuePair<object, object>(instance, function);
            }
        }

        private Regex regex = new Regex(m_regex,
          RegexOptions.IgnoreCase |
          RegexOptions.Multiline |
          RegexOptions.Compiled);

        private string GetResult(string key, string[] args) {
            lock (m_syncRoot) {
                if (m_exports.ContainsKey(key)) {
                    KeyValuePair<object, object> o = m_exports[key];
                    if (o.Value is Delegate) {
                        Delegate m_f = o.Value as Delegate;
                        try {
                           for (int i = 0; i < args.Length; i++) {
                              // Each argument is expanded before the call, so arguments can
                              // themselves hold placeholders.
                              args[i] = Run(args[i]);
                           }
                            object m_r = m_f.DynamicInvoke((object[])args);
                            return m_r != null ? m_r.ToString() : null;
                        } catch (TargetParameterCountException) {
                            // A wrong argument count is returned as inline text in place of the
                            // placeholder rather than thrown.
                            return key + "[INVALID PARAMETER COUNT " + args.Length + " should be " + m_f.Method.GetParameters().Length + "]";
                        }
                    } else {
                        if (o.Key != null) {
                            return o.Key.ToString();
                        }
                    }
                }
                // Null means the placeholder stays unchanged, as with unknown names and exports
                // whose value is null.
                return null;
            }
        }

        public string Run(string script) {
            int m_offset = 0;
            string m_output = script;
            MatchCollection commands = regex.Matches(script);

            lock (m_syncRoot) {
                foreach (Match command in commands) {
                    string[] loc = command.Groups["name"].ToString().Split('.');
                    string loc_params = command.Groups["params"].ToString().Trim();
                    string[] loc_args;
                    if (loc_params.Length > 0) {
                       loc_args = Text.SplitString(loc_params);
                    } else {
                       loc_args = new string[0];
                    }
                    string loc_result = null;

                    // Only the part before the first dot, minus the "$", is looked up, so "$a.b"
                    // resolves to the export "a".
                    string key = loc[0].Substring(1);
                    loc_result = GetResult(key, loc_args);

                    if (loc_result != null) {
                        int m_length = m_output.Length;
                        m_output = m_output.Remove(command.Index + m_offset, command.Length);
                        m_output = m_output.Insert(command.Index + m_offset, loc_result);
                        // Records how much earlier replacements have shifted the text, since match
                        // indexes refer to the original script. Example: replacing a 5-character
                        // match with 2 characters subtracts 3 from later indexes.
                        m_offset += m_output.Length - m_length;
                    }
                }
            }

            return m_output;
        }
    }
}
