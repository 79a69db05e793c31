/*
 * Exceptions raised by the plugin manager and loaders: one for loading a key that is already
 * present, one for when no loader produced a plugin, and one that carries compiler messages as
 * strings.
 */
using System;

namespace Welsabex.Plugins
{
    public class PluginAlreadyLoadedException : Exception
    {
        public PluginAlreadyLoadedException()
            : base("The plugin is already loaded")
        {
        }
    }
    public class PluginLoadException : Exception
    {
        public PluginLoadException()
            : base("The plugin could not be loaded")
        {
        }
    }
    public class CompileErrorException : Exception
    {
        private string[] m_errors;
        public CompileErrorException(string message, string[] errors)
            : base(message)
        {
            m_errors = errors;
        }

        public string[] Errors
        {
            get { return m_errors; }
        }
    }
}
