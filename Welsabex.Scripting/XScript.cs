/*
 * Expands a text template by finding tokens that begin with a dollar sign, optionally followed by
 * parenthesized arguments, and replacing each with the text of a registered object or the result
 * of a registered delegate. Values are registered by name under a shared lock. Run finds every
 * token with one regex, resolves each through GetResult, and splices results into a copy while
 * tracking how lengths shift. Delegate arguments are expanded as scripts before the call. A token
 * with no registered value stays as it was.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Reflection;
using Welsabex.Common;

namespace Welsabex.Scripting {
    public class XScript {
        /// <summary>
        /// A fresh engine is built, so this instance's exports are not used; names and objects are
        /// paired by index.
        /// </summary>
        public string Run(string script, string[] names, object[] objects) {
            XScript engine = new XScript();
            for (int i = 0; i < names.Length; i++) {
                engine.Export(names[i], objects[i]);
            }

            return engine.Run(script);
        }

        private const string m_regex = @"(?<name>\$[\.A-Z0-9]+)((\((?<params>(""(?<param>[^""]*)""|\w+|\s|\$[A-Z0-9])*)\))*)";
        /// <summary>
        /// Names compare ignoring case; Key holds the object or instance, and Value holds the
        /// delegate or null.
        /// </summary>
        private Dictionary<string, KeyValuePair<object, object>> m_exports = new Dictionary<string, KeyValuePair<object, object>>(StringComparer.InvariantCultureIgnoreCase);
        private object m_syncRoot = new object();

        public object SyncRoot {
            get { return m_syncRoot; }
        }

        public void Export(string name, object obj) {
            lock (m_syncRoot) {
                // Replaces any earlier export of the same name and stores no delegate, so lookups
                // return obj.ToString().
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
                        Delegate function = o.Value as Delegate;
                        try {
                           for (int i = 0; i < args.Length; i++) {
                              // Each argument is expanded as a script first; the lock is reentrant
                              // for the same thread, so this nested Run does not block.
                              args[i] = Run(args[i]);
                           }
                            object result = function.DynamicInvoke((object[])args);
                            return result != null ? result.ToString() : null;
                        } catch (TargetParameterCountException) {
                            // The error text takes the token's place, for example "f[INVALID
                            // PARAMETER COUNT 1 should be 2]".
                            return key + "[INVALID PARAMETER COUNT " + args.Length + " should be " + function.Method.GetParameters().Length + "]";
                        }
                    } else {
                        if (o.Key != null) {
                            return o.Key.ToString();
                        }
                    }
                }
                // Null tells Run to leave the token unchanged.
                return null;
            }
        }

        public string Run(string script) {
            int offset = 0;
            string output = script;
            MatchCollection commands = regex.Matches(script);

            lock (m_syncRoot) {
                foreach (Match command in commands) {
                    string[] nameParts = command.Groups["name"].ToString().Split('.');
                    string paramText = command.Groups["params"].ToString().Trim();
                    string[] args;
                    if (paramText.Length > 0) {
                       args = Text.SplitString(paramText);
                    } else {
                       args = new string[0];
                    }
                    string result = null;

                    // Only the part before the first dot, without the dollar sign, is the key, so
                    // "$user.name" looks up "user".
                    string key = nameParts[0].Substring(1);
                    result = GetResult(key, args);

                    if (result != null) {
                        int oldLength = output.Length;
                        // Match positions refer to the original script, so offset holds the net
                        // growth so far; a 5-character token replaced by 11 characters moves later
                        // tokens by 6.
                        output = output.Remove(command.Index + offset, command.Length);
                        output = output.Insert(command.Index + offset, result);
                        offset += output.Length - oldLength;
                    }
                }
            }

            return output;
        }
    }
}
