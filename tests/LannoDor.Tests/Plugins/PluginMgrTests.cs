using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.IO;

namespace LannoDor.Tests.Plugins
{
    using Welsabex.Plugins;
    using Xunit;

    /// <summary>
    /// Each test gets its own temporary plug-in folder and its own PluginMgr. Dispose deletes the
    /// folder and everything written into it.
    /// </summary>
    public class PluginMgrTests : IDisposable
    {
        readonly string m_dir = Path.Combine(Path.GetTempPath(), "plugins-" + Guid.NewGuid().ToString("N"));
        readonly PluginMgr m_mgr = new PluginMgr();
        readonly List<Exception> m_loadErrors = new List<Exception>();

        // Set up as the program's LannoDor.PluginMgr does.
        public PluginMgrTests()
        {
            Directory.CreateDirectory(m_dir);
            string root = m_dir + Path.DirectorySeparatorChar;
            m_mgr.PluginLoaders.Add(new BooPluginLoader { RootPath = root });
            foreach (string ext in new string[] { ".cs", ".vb", ".js" })
                m_mgr.PluginLoaders.Add(new CodePluginLoader { RootPath = root, Extension = ext, ProjectExtension = ext + "proj" });
            AssemblyPluginLoader apl = new AssemblyPluginLoader { RootPath = root };
            apl.Paths.Add(@"bin\Release");
            m_mgr.PluginLoaders.Add(apl);
            // Load throws PluginLoadException. The underlying cause reaches the tests only through
            // this event.
            m_mgr.LoadException += (s, e) => m_loadErrors.Add(e.Exception);
        }

        public void Dispose()
        {
            Directory.Delete(m_dir, true);
        }

        /// <summary>
        /// The counters are static, so every instance of the one Plugin type shares them.
        /// Description reads "loads/unloads": after Load it is "1/0", after Reload "2/1", after
        /// Unload "2/2".
        /// </summary>
        static string PluginSource(string name)
        {
            return "namespace " + name + " { public class Plugin : Welsabex.Plugins.GenericPlugin {"
                + " static int loads, unloads;"
                + " public override void Load() { loads++; } public override void Unload() { unloads++; }"
                + " public override string Description { get { return loads + \"/\" + unloads; } } } }";
        }

        [Fact]
        public void AssemblyPluginIsFoundLoadedReloadedAndUnloaded()
        {
            // The assembly is compiled straight into the root as AsmPlug.plugin, and GetNames
            // lists it under the file name without extension.
            CompilerParameters parameters = new CompilerParameters { OutputAssembly = Path.Combine(m_dir, "AsmPlug.plugin") };
            parameters.ReferencedAssemblies.Add(typeof(GenericPlugin).Assembly.Location);
            CompilerResults results = new Microsoft.CSharp.CSharpCodeProvider().CompileAssemblyFromSource(parameters, PluginSource("AsmPlug"));
            Assert.False(results.Errors.HasErrors);

            Assert.Contains("AsmPlug", m_mgr.GetNames());
            IPlugin loaded = null;
            m_mgr.PluginLoaded += (s, e) => loaded = e.Plugin;
            m_mgr.Load("AsmPlug");
            // The plug-in's Name is its full type name, "AsmPlug.Plugin". The manager looks it up
            // by "AsmPlug".
            Assert.Equal("AsmPlug.Plugin", loaded.Name);
            Assert.Equal("1/0", loaded.Description);

            // Reload is one more Unload and Load (1/0 becomes 2/1). The instance is fetched again
            // rather than reusing the one from the Load event.
            m_mgr.Reload("AsmPlug");
            IPlugin reloaded = m_mgr.GetPlugin("AsmPlug");
            Assert.Equal("2/1", reloaded.Description);
            m_mgr.Unload("AsmPlug");
            // The reference taken after Reload still reports the final Unload.
            Assert.Equal("2/2", reloaded.Description);
            Assert.False(m_mgr.IsLoaded("AsmPlug"));
            Assert.Empty(m_loadErrors);

            // a RootPath relative to the current folder loads too
            string relative = Uri.UnescapeDataString(new Uri(Environment.CurrentDirectory + Path.DirectorySeparatorChar).MakeRelativeUri(new Uri(m_dir + Path.DirectorySeparatorChar)).ToString());
            Assert.NotNull(new AssemblyPluginLoader { RootPath = relative }.LoadPlugin(AppDomain.CurrentDomain, "AsmPlug", "AsmPlug"));
        }

        /// <summary>
        /// Writes the layout a source plug-in needs: a subfolder named after it holding Plugin.cs
        /// and &lt;name&gt;.csproj. The HintPath "..\Welsabex.Plugins.dll" points at the plug-in
        /// root folder.
        /// </summary>
        void WriteCodePlugin(string name, string source)
        {
            string dir = Path.Combine(m_dir, name);
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "Plugin.cs"), source);
            File.WriteAllText(Path.Combine(dir, name + ".csproj"),
                "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n"
                + "<Project DefaultTargets=\"Build\" xmlns=\"http://schemas.microsoft.com/developer/msbuild/2003\">\n"
                + "  <ItemGroup>\n    <Reference Include=\"System\" />\n"
                + "    <Reference Include=\"Welsabex.Plugins\">\n"
                + "      <HintPath>..\\Welsabex.Plugins.dll</HintPath>\n    </Reference>\n  </ItemGroup>\n"
                + "  <ItemGroup>\n    <Compile Include=\"Plugin.cs\" />\n  </ItemGroup>\n</Project>\n");
        }

        [Fact]
        public void SourcePluginIsCompiledAndLoaded()
        {
            WriteCodePlugin("CodePlug", PluginSource("CodePlug"));

            Assert.Contains("CodePlug", m_mgr.GetNames());
            m_mgr.Load("CodePlug");
            Assert.Equal("1/0", m_mgr.GetPlugin("CodePlug").Description);
            Assert.Empty(m_loadErrors);
        }

        [Fact]
        public void SourcePluginCompileErrorIsReported()
        {
            // The base type does not exist, so compilation fails.
            WriteCodePlugin("BadPlug", "namespace BadPlug { public class Plugin : Missing { } }");

            Assert.Throws<PluginLoadException>(() => m_mgr.Load("BadPlug"));
            // The first reported error is the compile failure, and its text names the missing
            // type.
            CompileErrorException error = Assert.IsType<CompileErrorException>(m_loadErrors[0]);
            Assert.Contains(error.Errors, e => e.Contains("Missing"));
        }

        [Fact]
        public void BooPluginReportsCompileError()
        {
            // A .boo file is listed by its name without extension, but Boo compilation is not
            // supported, so loading it always fails.
            File.WriteAllText(Path.Combine(m_dir, "Script.boo"), "print 'hi'\n");

            Assert.Contains("Script", m_mgr.GetNames());
            Assert.Throws<PluginLoadException>(() => m_mgr.Load("Script"));
            CompileErrorException error = Assert.IsType<CompileErrorException>(m_loadErrors[0]);
            Assert.Contains("Boo sources cannot be compiled", error.Errors[0]);
            // A failed load leaves the name not loaded.
            Assert.False(m_mgr.IsLoaded("Script"));
        }

        [Fact]
        public void LoadingTwiceThrowsAlreadyLoaded()
        {
            WriteCodePlugin("TwicePlug", PluginSource("TwicePlug"));
            m_mgr.Load("TwicePlug");

            // Names match regardless of case, so "twiceplug" counts as the plug-in already loaded.
            Assert.Throws<PluginAlreadyLoadedException>(() => m_mgr.Load("twiceplug"));
        }

        [Fact]
        public void UnknownPluginThrowsLoadException()
        {
            Assert.Throws<PluginLoadException>(() => m_mgr.Load("Nothing"));
            // Exactly one error is reported for a name with no file behind it.
            Assert.IsType<FileNotFoundException>(Assert.Single(m_loadErrors));
        }
    }
}
