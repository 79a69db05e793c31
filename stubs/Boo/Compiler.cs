// Stands in for the Boo compiler API (Boo.Lang.Compiler). No Boo compiler is available here, so Run() compiles
// nothing: it returns a context without a GeneratedAssembly and one error saying so.
using System.Collections.Generic;
using System.Reflection;

namespace Boo.Lang.Compiler
{
    public class BooCompiler
    {
        CompilerParameters m_parameters = new CompilerParameters();
        public CompilerParameters Parameters
        {
            get { return m_parameters; }
        }

        public CompilerContext Run()
        {
            List<string> names = m_parameters.Input.ConvertAll(input => input.Name);
            CompilerContext context = new CompilerContext();
            context.Errors.Add(new CompilerError("Boo sources cannot be compiled here, no Boo compiler is available: " + string.Join(", ", names)));
            return context;
        }
    }

    public class CompilerParameters
    {
        public List<IO.FileInput> Input { get; } = new List<IO.FileInput>();
        public Pipelines.CompileToMemory Pipeline { get; set; }
        public bool Ducky { get; set; }
    }

    public class CompilerContext
    {
        public Assembly GeneratedAssembly { get; }
        public CompilerErrorCollection Errors { get; } = new CompilerErrorCollection();
    }

    public class CompilerError
    {
        string m_message;
        public CompilerError(string message)
        {
            m_message = message;
        }

        public override string ToString()
        {
            return m_message;
        }
    }

    public class CompilerErrorCollection : List<CompilerError>
    {
    }
}

namespace Boo.Lang.Compiler.IO
{
    public class FileInput
    {
        public FileInput(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}

namespace Boo.Lang.Compiler.Pipelines
{
    public class CompileToMemory
    {
    }
}
