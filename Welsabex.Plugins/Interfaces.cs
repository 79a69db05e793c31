/*
 * Contracts for plugins that load and unload themselves and can hold an AppDomain, and for loaders
 * that list plugin names under search paths and build plugin instances.
 */
using System;
using System.Collections.Generic;

namespace Welsabex.Plugins
{
    public interface IPlugin : IDisposable
    {
        AppDomain Domain
        {
            get;
            set;
        }

        string Name { get; }
        string Author { get; }
        string Description { get; }

        void Load();
        void Unload();
    }

    public interface IPluginLoader
    {
        string RootPath { get; set; }
        List<string> Paths { get; }

        string[] GetNames();
        IPlugin LoadPlugin(AppDomain domain, string name, string module);
    }
}
