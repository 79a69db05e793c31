/*
 * Keeps the set of loaded plugins and drives them through a list of loaders. Load asks each loader
 * in turn for the plugin, calls the plugin's Load, stores it under a name::module key compared
 * ignoring case, and raises PluginLoaded. A loader or plugin failure raises LoadException, and the
 * next loader is tried. Unload, Reload, Clear and Dispose take plugins back out, calling each
 * plugin's Unload and unloading any AppDomain it holds, while exceptions from event handlers go to
 * trace output instead of reaching callers.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.CodeDom.Compiler;
using System.Reflection;

namespace Welsabex.Plugins
{
    public class PluginMgr : IDisposable
    {
        public PluginMgr() { }

        /// <summary>
        /// NoTrace silences the trace writes made for caught exceptions and for GetNames calls.
        /// </summary>
        public bool NoTrace = false;
        public bool NoDebug = false;

        private List<IPluginLoader> m_pluginLoaders = new List<IPluginLoader>();
        /// <summary>
        /// Keys come from MakeKey and are compared ignoring case with the invariant culture, so
        /// Chat::Chat and chat::CHAT name the same plugin.
        /// </summary>
        private Dictionary<string, IPlugin> m_plugins = new Dictionary<string, IPlugin>(StringComparer.InvariantCultureIgnoreCase);

        private void Trace(Object obj)
        {
            if (NoTrace)
                return;

            // Writes under the category Welsabex.Plugins unless NoTrace is set.
            System.Diagnostics.Trace.WriteLine(obj, "Welsabex.Plugins");
        }
        private void Trace(String text)
        {
            if (NoTrace)
                return;

            System.Diagnostics.Trace.WriteLine(text, "Welsabex.Plugins");
        }

        private void Debug(Object obj)
        {
            if (NoDebug)
                return;
        }

        private void Debug(String text)
        {
            if (NoDebug)
                return;
        }

        /// <summary>
        /// Handler exceptions are caught and traced so a failing subscriber cannot break a load or
        /// unload; OnPluginUnloaded and OnLoadException follow the same pattern.
        /// </summary>
        protected virtual void OnPluginLoaded(PluginEventArgs e)
        {
            try
            {
                if (PluginLoaded != null)
                {
                    PluginLoaded(this, e);
                }
            }
            catch (Exception ex)
            {
                Trace(ex);
            }
        }
        protected virtual void OnPluginUnloaded(PluginEventArgs e)
        {
            try
            {
                if (PluginUnloaded != null)
                {
                    PluginUnloaded(this, e);
                }
            }
            catch (Exception ex)
            {
                Trace(ex);
            }
        }
        protected virtual void OnLoadException(LoadExceptionEventArgs e)
        {
            try
            {
                if (LoadException != null)
                {
                    LoadException(this, e);
                }
            }
            catch (Exception ex)
            {
                Trace(ex);
            }
        }

        /// <summary>
        /// Returns a new array copied from the dictionary, so later loads or unloads do not change
        /// an array already handed out.
        /// </summary>
        public IPlugin[] Plugins
        {
            get
            {
                List<IPlugin> plugins = new List<IPlugin>();
                foreach (IPlugin plugin in m_plugins.Values)
                {
                    plugins.Add(plugin);
                }
                return plugins.ToArray();
            }
        }

        /// <summary>
        /// Joins both parts with ::. Name Chat with module Chat.Plugin gives Chat::Chat.Plugin, and
        /// the one-argument overloads pass name as the module, giving Chat::Chat.
        /// </summary>
        private string MakeKey(string name, string module)
        {
            return name + "::" + module;
        }

        public void Load(string name)
        {
            Load(name, name);
        }
        /// <summary>
        /// Loading a key that is already present throws PluginAlreadyLoadedException before any
        /// loader runs. Loaders are tried in list order, and the first to return a non-null plugin
        /// is used. The plugin is stored only after its own Load returns, so a Load that throws
        /// leaves nothing registered. Each failure raises LoadException and moves on; if every
        /// loader fails or returns null, PluginLoadException is thrown.
        /// </summary>
        public void Load(string name, string module)
        {
            string key = MakeKey(name, module);
            if (m_plugins.ContainsKey(key))
            {
                Debug("Plugin " + key + " already loaded");
                throw new PluginAlreadyLoadedException();
            }

            foreach (IPluginLoader loader in m_pluginLoaders)
            {
                AppDomain domain = null;
                try
                {
                    IPlugin plugin = loader.LoadPlugin(domain, name, module);
                    if (plugin != null)
                    {
                        // The domain handed to the loader is recorded on the plugin so that
                        // unloading can release it later.
                        plugin.Domain = domain;
                        plugin.Load();
                        m_plugins[key] = plugin;
                        OnPluginLoaded(new PluginEventArgs(plugin));
                        Debug("Plugin " + plugin.Name + " loaded (" + key + ")");
                        return;
                    }
                }
                catch (Exception ex)
                {
                    Debug("Plugin load exception (" + key + ")");
                    Debug(ex);

                    if (domain != null)
                        AppDomain.Unload(domain);

                    OnLoadException(new LoadExceptionEventArgs(name, module, ex));
                }
            }

            Debug("Couldn't load plugin " + key);
            throw new PluginLoadException();
        }

        public bool IsLoaded(string name)
        {
            return IsLoaded(name, name);
        }
        public bool IsLoaded(string name, string module)
        {
            string key = MakeKey(name, module);
            return m_plugins.ContainsKey(key);
        }

        public IPlugin GetPlugin(string name)
        {
            return GetPlugin(name, name);
        }
        public IPlugin GetPlugin(string name, string module)
        {
            string key = MakeKey(name, module);

            if (m_plugins.ContainsKey(key))
            {
                return m_plugins[key];
            }
            return null;
        }

        public void Reload(string name)
        {
            Reload(name, name);
        }
        /// <summary>
        /// Unloads only if the plugin is loaded, so Reload also works as a plain load; if the new
        /// load fails, the plugin stays unloaded.
        /// </summary>
        public void Reload(string name, string module)
        {
            if (IsLoaded(name, module))
                Unload(name, module);

            Load(name, module);
        }

        public void Unload(string name)
        {
            Unload(name, name);
        }
        /// <summary>
        /// A key that is not loaded throws; the entry is removed only after Unload(IPlugin) has
        /// run.
        /// </summary>
        public void Unload(string name, string module)
        {
            string key = MakeKey(name, module);
            if (m_plugins.ContainsKey(key))
            {
                Unload(m_plugins[key]);
                m_plugins.Remove(key);
            }
            else
            {
                throw new Exception("Plugin " + key + " is not loaded");
            }
        }

        /// <summary>
        /// PluginUnloaded is raised before the plugin's own Unload runs. Failures in that Unload or
        /// in unloading its AppDomain are traced and swallowed, and the caller still removes the
        /// plugin.
        /// </summary>
        private void Unload(IPlugin plugin)
        {
            string name = plugin.Name;

            OnPluginUnloaded(new PluginEventArgs(plugin));
            try
            {
                plugin.Unload();

                if (plugin.Domain != null)
                    AppDomain.Unload(plugin.Domain);
            }
            catch (Exception ex)
            {
                Trace(ex);
            }

            Debug("Plugin " + name + " unloaded");
        }

        /// <summary>
        /// Takes the same steps as Unload(IPlugin) for each plugin but without its try/catch: an
        /// exception from a plugin's Unload or from AppDomain.Unload leaves Clear early, and the
        /// dictionary keeps every plugin.
        /// </summary>
        public void Clear()
        {
            Debug("Unloading all plugins...");
            foreach (IPlugin plugin in m_plugins.Values)
            {
                OnPluginUnloaded(new PluginEventArgs(plugin));
                plugin.Unload();

                if (plugin.Domain != null)
                    AppDomain.Unload(plugin.Domain);
            }
            m_plugins.Clear();
            Debug("All plugins unloaded");
        }

        public event EventHandler<PluginEventArgs> PluginLoaded;
        public event EventHandler<PluginEventArgs> PluginUnloaded;
        public event EventHandler<LoadExceptionEventArgs> LoadException;

        /// <summary>
        /// The list is returned by reference; add loaders to it in the order Load should try them.
        /// </summary>
        public List<IPluginLoader> PluginLoaders
        {
            get { return m_pluginLoaders; }
        }

        /// <summary>
        /// Clears the plugins and then drops both collections even if Clear throws; any later call
        /// that touches them throws NullReferenceException.
        /// </summary>
        public void Dispose()
        {
            try
            {
                Clear();
            }
            finally
            {
                m_plugins = null;
                m_pluginLoaders = null;
            }
        }

        /// <summary>
        /// Merges every loader's names, keeping the order they were first seen and dropping exact
        /// repeats; List.Contains is case-sensitive, unlike the plugin dictionary. A loader that
        /// throws is traced and skipped.
        /// </summary>
        public string[] GetNames()
        {
            Trace("PluginMgr.GetNames()");
            List<string> names = new List<string>();
            foreach (IPluginLoader loader in m_pluginLoaders)
            {
                try
                {
                    string[] loaderNames = loader.GetNames();
                    foreach (string name in loaderNames)
                    {
                        if (!names.Contains(name))
                        {
                            names.Add(name);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Trace(ex);
                }
            }
            return names.ToArray();
        }
    }
    /// <summary>
    /// Event data carrying the plugin being loaded or unloaded.
    /// </summary>
    public class PluginEventArgs : EventArgs
    {
        private IPlugin _Plugin;

        public PluginEventArgs(IPlugin plugin)
        {
            _Plugin = plugin;
        }

        public IPlugin Plugin
        {
            get { return _Plugin; }
        }
    }
    /// <summary>
    /// Event data for a failed load attempt: the requested name and module, plus the exception
    /// thrown by a loader or by the plugin's Load.
    /// </summary>
    public class LoadExceptionEventArgs : EventArgs
    {
        private string _Name;
        private string _Module;
        private Exception _Exception;

        public LoadExceptionEventArgs(string name, string module, Exception ex)
        {
            _Name = name;
            _Module = module;
            _Exception = ex;
        }

        public string Name
        {
            get { return _Name; }
        }
        public string Module
        {
            get { return _Module; }
        }
        public Exception Exception
        {
            get { return _Exception; }
        }
    }

    /// <summary>
    /// Base for plugins: Name defaults to the runtime type's full name, Author and Description to
    /// empty strings, and Dispose does nothing.
    /// </summary>
    public abstract class GenericPlugin : IPlugin
    {
        private AppDomain _Domain;

        public AppDomain Domain
        {
            get { return _Domain; }
            // While Domain is still null, any set is accepted, including null; once it holds a
            // non-null value, every further set throws.
            set
            {
                if (_Domain != null)
                    throw new Exception("Domain has already been initialized");
                _Domain = value;
            }
        }

        public abstract void Load();
        public abstract void Unload();

        private string _ShortName;

        public virtual string Name
        {
            get { return GetType().FullName; }
        }
        /// <summary>
        /// Computed once from Name and cached: it is the text before the first dot, so
        /// Welsabex.Chat.Plugin gives Welsabex, and a name with no dot is returned whole.
        /// </summary>
        public virtual string ShortName
        {
            get
            {
                if (_ShortName == null)
                {
                    string[] parts = this.Name.Split(new char[] { '.' }, 2);
                    _ShortName = parts[0];
                }
                return _ShortName;
            }
        }

        public virtual string Author
        {
            get { return ""; }
        }
        public virtual string Description
        {
            get { return ""; }
        }

        public void Dispose()
        {
        }
    }

    public abstract class BooPlugin : GenericPlugin
    {
    }
}
