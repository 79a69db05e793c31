/*
 * Finds and builds plugins from three kinds of files: source code listed in a project file, Boo
 * source files, and prebuilt assemblies with a plugin extension. Each loader searches its Paths
 * entries under RootPath in order. The base GetNames walks the directories that exist and lets the
 * subclass add names. LoadPlugin finds the first matching file, compiles or loads it into an
 * assembly, and hands that assembly to ConstructPlugin, which creates the IPlugin through a public
 * parameterless constructor. Compile failures come out as CompileErrorException, with each
 * compiler message as a string.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.CodeDom.Compiler;
using System.Xml;

namespace Welsabex.Plugins
{
    /// <summary>
    /// Holds the shared search settings and the step that turns an assembly into a plugin;
    /// subclasses only decide which entries in a directory count as plugins and how a name becomes
    /// an assembly.
    /// </summary>
    public abstract class PluginLoader : IPluginLoader
    {
        protected PluginLoader()
        {
            m_rootPath = "";
            // Paths starts with one entry that is a lone separator; the Paths property hands out
            // this same list, so callers edit it in place.
            m_paths = new List<string>(new string[] { Path.DirectorySeparatorChar.ToString() });
        }

        string m_rootPath;
        public string RootPath
        {
            set { m_rootPath = value; }
            get { return m_rootPath; }
        }

        List<string> m_paths;
        public List<string> Paths
        {
            get { return m_paths; }
        }

        /// <summary>
        /// Names from every search directory that exists are gathered into one list, in Paths
        /// order. Each entry is joined to RootPath with a separator and made absolute: RootPath
        /// C:\app with entry plugins gives C:\app\plugins. Missing directories are skipped rather
        /// than treated as errors. Duplicate handling is left to the subclass, which sees the list
        /// built so far.
        /// </summary>
        public string[] GetNames()
        {
            List<string> names = new List<string>();

            foreach (string path in m_paths)
            {
                string fullpath = Path.GetFullPath(m_rootPath + Path.DirectorySeparatorChar + path);
                if (Directory.Exists(fullpath))
                {
                    GetNames(fullpath, ref names);
                }
            }

            return names.ToArray();
        }
        protected abstract void GetNames(string path, ref List<string> names);
        
        public abstract IPlugin LoadPlugin(AppDomain domain, string name, string module);
        
        /// <summary>
        /// Looks for a type named module.Plugin first and falls back to module itself, both matched
        /// ignoring case: module Chat tries Chat.Plugin, then Chat. The type needs a public
        /// parameterless constructor, and the created object must implement IPlugin or the cast
        /// throws InvalidCastException.
        /// </summary>
        protected IPlugin ConstructPlugin(string module, Assembly asm)
        {
            Type type = asm.GetType(module + ".Plugin", false, true);
            if (type == null)
            {
                type = asm.GetType(module, false, true);
            }
            if (type == null)
                throw new TypeLoadException("No type " + module + ".Plugin or " + module + " in " + asm.FullName);

            ConstructorInfo ctor = type.GetConstructor(new Type[] { });
            if (ctor == null)
                throw new MissingMethodException(type.FullName, ".ctor");
            return (IPlugin)ctor.Invoke(new Object[] { });
        }
    }
    /// <summary>
    /// Builds plugins from source code. A plugin is a folder that holds a project file of the same
    /// name, and that file's Compile and Reference items decide what is compiled and linked;
    /// Extension picks the compiler, not which files are read.
    /// </summary>
    public class CodePluginLoader : PluginLoader
    {
        String m_extension = ".cs";
        public String Extension
        {
            get { return m_extension; }
            set { m_extension = value; }
        }
        String m_projectExtension = ".csproj";
        public String ProjectExtension
        {
            get { return m_projectExtension; }
            set { m_projectExtension = value; }
        }

        private string[] FindFiles(string path, string name, string ext)
        {
            char dc = Path.DirectorySeparatorChar;

            string sourcedir = path + dc + name + dc;
            if (Directory.Exists(sourcedir))
            {
                string[] files = Directory.GetFiles(sourcedir, "*" + ext);
                if (files.Length > 0)
                {
                    return files;
                }
            }

            string sourcefile = path + dc + name + ext;
            if (File.Exists(sourcefile))
            {
                return new string[]{ sourcefile };
            }

            return new string[] { };
        }

        /// <summary>
        /// A subdirectory counts as a plugin only when it holds a project file named after it;
        /// path\Chat\Chat.csproj yields Chat. A name already found under an earlier search path is
        /// not added again.
        /// </summary>
        protected override void GetNames(string path, ref List<string> names)
        {
            string[] dirs = Directory.GetDirectories(path);
            foreach (string dir in dirs)
            {
                DirectoryInfo di = new DirectoryInfo(dir);
                if (!names.Contains(di.Name))
                {
                    if (File.Exists(path + Path.DirectorySeparatorChar + di.Name + Path.DirectorySeparatorChar + di.Name + this.ProjectExtension))
                    {
                        names.Add(di.Name);
                    }
                }
            }
        }

        /// <summary>
        /// Returns null when no search path holds name\name plus ProjectExtension, which lets the
        /// manager move on to its next loader; the first path in Paths order that has the project
        /// is used.
        /// </summary>
        public override IPlugin LoadPlugin(AppDomain domain, string name, string module)
        {
            char dc = Path.DirectorySeparatorChar;
            CodeDomProvider provider = null;

            string name_csproj = null;
            foreach (string path in this.Paths)
            {
                string mypath = this.RootPath + dc + path + dc + name + dc + name + this.ProjectExtension;
                if (File.Exists(mypath))
                {
                    name_csproj = mypath;
                    break;
                }
            }
            if (name_csproj == null)
                return null;

            // The language comes from Extension, compared ignoring case. The JScript and C++
            // providers are created at run time from assembly and type names, so those assemblies
            // must be resolvable. Any other extension throws before the project is read.
            if (string.Compare(m_extension, ".cs", true) == 0)
            {
                provider = new Microsoft.CSharp.CSharpCodeProvider();
            }
            else if (string.Compare(m_extension, ".vb", true) == 0)
            {
                provider = new Microsoft.VisualBasic.VBCodeProvider();
            }
            else if (string.Compare(m_extension, ".js", true) == 0)
            {
                provider = (CodeDomProvider)Activator.CreateInstance("Microsoft.JScript", "Microsoft.JScript.JScriptCodeProvider").Unwrap();
            }
            else if (string.Compare(m_extension, ".cpp", true) == 0)
            {
                provider = (CodeDomProvider)Activator.CreateInstance("Microsoft.VisualC", "Microsoft.VisualC.CppCodeProvider").Unwrap();
            }
            else
            {
                throw new Exception("Unsupported language " + m_extension);
            }

            CompilerParameters parameters = new CompilerParameters();
            // The result is a library kept in memory, with no file written to disk.
            parameters.GenerateInMemory = true;
            parameters.GenerateExecutable = false;

            string sourcedir = Path.GetDirectoryName(name_csproj);

            {
                List<string> sources = new List<string>();
                XmlDocument doc = new XmlDocument();
                // With no resolver set, loading the project does not fetch external DTDs or
                // entities.
                doc.XmlResolver = null;
                doc.Load(name_csproj);
                // Only children of the root element are scanned.
                foreach (XmlNode a in doc.DocumentElement.ChildNodes)
                {
                    if (string.Compare(a.Name, "ItemGroup", true) == 0)
                    {
                        foreach (XmlNode b in a.ChildNodes)
                        {
                            if (string.Compare(b.Name, "Reference", true) == 0)
                            {
                                // The reference gets its extension from a HintPath when one is
                                // present and .dll otherwise: Include System.Xml with no HintPath
                                // becomes System.Xml.dll, while a HintPath ending in .exe gives
                                // the Include name plus .exe. A Reference or Compile element
                                // without an Include attribute makes this lookup throw
                                // NullReferenceException.
                                string assemblyName = b.Attributes["Include"].InnerText;
                                string assemblyExtension = ".dll";

                                foreach (XmlNode c in b.ChildNodes)
                                {
                                    if (string.Compare(c.Name, "HintPath", true) == 0)
                                    {
                                        assemblyExtension = Path.GetExtension(c.InnerText);
                                        break;
                                    }
                                }

                                parameters.ReferencedAssemblies.Add(assemblyName + assemblyExtension);
                            }
                            else if (string.Compare(b.Name, "Compile", true) == 0)
                            {
                                // Compile paths are taken as relative to the project file's own
                                // directory.
                                sources.Add(sourcedir + dc + b.Attributes["Include"].InnerText);
                            }
                        }
                    }
                }
                CompilerResults results = provider.CompileAssemblyFromFile(parameters, sources.ToArray());

                // Only errors stop the load and warnings are ignored; the text of every error is
                // collected into the exception.
                if (results.Errors.HasErrors)
                {
                    List<string> list = new List<string>();
                    foreach (CompilerError e in results.Errors)
                    {
                        list.Add(e.ToString());
                    }

                    throw new CompileErrorException("Compile error", list.ToArray());
                }

                return this.ConstructPlugin(module, results.CompiledAssembly);
            }
        }
    }
    /// <summary>
    /// Wraps a Boo compiler error collection. ToString gives one line per error, each ending in
    /// CRLF, and an empty collection yields an empty string.
    /// </summary>
    public class BooCompilerErrors : Exception
    {
        private Boo.Lang.Compiler.CompilerErrorCollection errors;
        public Boo.Lang.Compiler.CompilerErrorCollection Errors
        {
            get { return this.errors; }
        }
        public BooCompilerErrors(Boo.Lang.Compiler.CompilerErrorCollection errors)
        {
            this.errors = errors;
        }
        public override string ToString()
        {
            string text = "";
            foreach (Boo.Lang.Compiler.CompilerError error in this.errors)
            {
                text += error.ToString() + "\r\n";
            }
            return text;
        }
    }
    /// <summary>
    /// Builds plugins from Boo source: a plugin is either a folder of .boo files or a single .boo
    /// file, compiled in memory.
    /// </summary>
    public class BooPluginLoader : PluginLoader
    {
        /// <summary>
        /// A folder named after the plugin is preferred if it holds at least one file matching ext;
        /// otherwise the single file path\name plus ext is tried. For name Chat this checks
        /// path\Chat\*.boo, then path\Chat.boo, and an empty array means neither exists.
        /// </summary>
        private string[] FindFiles(string path, string name, string ext)
        {
            char dc = Path.DirectorySeparatorChar;

            string sourcedir = path + dc + name + dc;
            if (Directory.Exists(sourcedir))
            {
                string[] files = Directory.GetFiles(sourcedir, "*" + ext);
                if (files.Length > 0)
                {
                    return files;
                }
            }

            string sourcefile = path + dc + name + ext;
            if (File.Exists(sourcefile))
            {
                return new string[] { sourcefile };
            }

            return new string[] { };
        }

        /// <summary>
        /// Names come from two places. Each subdirectory holding at least one .boo file (extension
        /// compared ignoring case) gives its folder name, and each .boo file directly in path gives
        /// its file name without the extension. A name already in the list is skipped, so a folder
        /// and a file with the same name count once.
        /// </summary>
        protected override void GetNames(string path, ref List<string> names)
        {
            char pd = Path.DirectorySeparatorChar;
            char rd = Path.AltDirectorySeparatorChar;

            string[] dirs = Directory.GetDirectories(path);
            foreach (string dir in dirs)
            {
                string[] files = Directory.GetFiles(dir);
                foreach (string file in files)
                {
                    // The folder name is cut after the last separator of either kind.
                    string name = dir.Substring(dir.LastIndexOfAny(new char[] { pd, rd }) + 1);
                    if ((string.Compare(Path.GetExtension(file), ".boo", true) == 0) && !names.Contains(name))
                    {
                        names.Add(name);
                        // One .boo file is enough to register the folder, so the scan of that
                        // folder stops here.
                        break;
                    }
                }
            }
            {
                string[] files = Directory.GetFiles(path);
                foreach (string file in files)
                {
                    string name = Path.GetFileNameWithoutExtension(file);
                    if ((string.Compare(Path.GetExtension(file), ".boo", true) == 0) && !names.Contains(name))
                    {
                        names.Add(name);
                    }
                }
            }
        }

        /// <summary>
        /// Search paths are tried in order and the first that yields files is used; null is
        /// returned when none do, so the manager can try its next loader.
        /// </summary>
        public override IPlugin LoadPlugin(AppDomain domain, string name, string module)
        {
            string[] files = null;
            foreach (string path in this.Paths)
            {
                files = FindFiles(this.RootPath + Path.DirectorySeparatorChar + path, name, ".boo");
                if (files.Length > 0)
                {
                    break;
                }
            }
            if ((files == null) || (files.Length == 0))
                return null;

            {
                Boo.Lang.Compiler.BooCompiler compiler = new Boo.Lang.Compiler.BooCompiler();
                foreach (string file in files)
                {
                    if (string.Compare(Path.GetExtension(file), ".boo", true) == 0)
                    {
                        compiler.Parameters.Input.Add(new Boo.Lang.Compiler.IO.FileInput(file));
                    }
                }
                compiler.Parameters.Pipeline = new Boo.Lang.Compiler.Pipelines.CompileToMemory();
                compiler.Parameters.Ducky = true;
                Boo.Lang.Compiler.CompilerContext result = compiler.Run();

                // A missing generated assembly is treated as failure, and the compiler's errors
                // are copied as strings into CompileErrorException.
                if (result.GeneratedAssembly == null)
                {
                    List<string> list = new List<string>();
                    foreach (Boo.Lang.Compiler.CompilerError e in result.Errors)
                    {
                        list.Add(e.ToString());
                    }

                    throw new CompileErrorException("Compile error", list.ToArray());
                }

                return ConstructPlugin(module, result.GeneratedAssembly);
            }
        }
    }
    /// <summary>
    /// Loads prebuilt assemblies whose file name, minus PluginExtension, is the plugin name;
    /// nothing is compiled.
    /// </summary>
    public class AssemblyPluginLoader : PluginLoader
    {
        protected override void GetNames(string path, ref List<string> names)
        {
            // Only the top level of each search directory is listed, and names are not checked for
            // repeats here; the manager's GetNames removes them.
            string[] files = Directory.GetFiles(path, "*" + this.PluginExtension, System.IO.SearchOption.TopDirectoryOnly);
            foreach (string file in files)
            {
                names.Add(Path.GetFileNameWithoutExtension(file));
            }
        }

        String m_pluginExtension = ".plugin";
        public String PluginExtension
        {
            get { return m_pluginExtension; }
            set { m_pluginExtension = value; }
        }

        public override IPlugin LoadPlugin(AppDomain domain, string name, string module)
        {
            Assembly assembly = null;
            foreach (string path in this.Paths)
            {
                // The search entry is placed directly before name with no separator between them,
                // so an entry such as plugins\ with name Chat gives RootPath\plugins\Chat.plugin.
                string filePath = this.RootPath + Path.DirectorySeparatorChar + path + name + this.PluginExtension;

                if (File.Exists(filePath))
                {
                    // Assembly.LoadFile needs an absolute path, hence GetFullPath.
                    assembly = Assembly.LoadFile(Path.GetFullPath(filePath));
                    break;
                }
            }

            // Unlike the source loaders, a missing file throws FileNotFoundException instead of
            // returning null; the manager catches it, raises LoadException and still tries its
            // next loader.
            if (assembly == null)
                throw new FileNotFoundException();

            return this.ConstructPlugin(module, assembly);
        }
    }
}
