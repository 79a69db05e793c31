/*
 * Sets up a single plugin manager whose loaders all look in one plugin folder, and writes plugin
 * load failures to the main window's console panel. CreateInstance must run after
 * MainForm.Instance exists, since the constructor reads its RootPath; until then Instance returns
 * null.
 */
using System;
using System.Diagnostics;
using System.IO;

using Welsabex.Plugins;

using LannoDor.Forms;

namespace LannoDor
{
    public class PluginMgr : Welsabex.Plugins.PluginMgr
    {
        private static PluginMgr s_instance;
        public static PluginMgr Instance
        {
            get { return s_instance; }
        }
        private PluginMgr()
        {
            // PluginDir is appended directly to RootPath, so RootPath must end with a separator
            // for this to be well formed, e.g. "C:\App\" gives "C:\App\Plugins\".
            string path = MainForm.Instance.RootPath + PluginDir + Path.DirectorySeparatorChar;
            
            BooPluginLoader pl = new BooPluginLoader();
            pl.RootPath = path;
            PluginLoaders.Add(pl);
            foreach (string ext in new string[] {".cs", ".vb", ".js" })
            {
                CodePluginLoader cpl = new CodePluginLoader();
                cpl.RootPath = path;
                cpl.Extension = ext;
                // Appending "proj" turns ".cs" into ".csproj", ".vb" into ".vbproj" and ".js" into
                // ".jsproj".
                cpl.ProjectExtension = ext + "proj";
                PluginLoaders.Add(cpl);
            }
            AssemblyPluginLoader apl = new AssemblyPluginLoader();
            apl.RootPath = path;
            apl.Paths.Add(@"bin\Release");

            PluginLoaders.Add(apl);

            foreach (IPluginLoader plugloader in PluginLoaders)
            {
                Trace.WriteLine(plugloader.GetType() + " = '" + plugloader.RootPath + "'");
            }
            NoDebug = true;
            NoTrace = true;
        }

        public static void CreateInstance()
        {
            s_instance = new PluginMgr();
        }
        public static string PluginDir = "Plugins";

        protected override void OnLoadException(LoadExceptionEventArgs e)
        {
            ConsolePanel cp = MainForm.Instance.ConsolePanel;
            // Compile failures log every compiler error line; any other failure logs only the
            // exception message.
            if (e.Exception is CompileErrorException)
            {
                CompileErrorException cee = e.Exception as CompileErrorException;
                cp.WriteError("Error compiling plugin " + e.Name + ":" + e.Module, "PluginMgr");

                foreach (string err in cee.Errors)
                {
                    cp.WriteError(err, "PluginMgr");
                }
            }
            else
            {
                cp.WriteError("Error loading plugin " + e.Name + ":" + e.Module, "PluginMgr");
                cp.WriteError(e.Exception.Message, "PluginMgr");
            }
            
            // Runs after logging so the base handling still happens.
            base.OnLoadException(e);
        }
    }
}
