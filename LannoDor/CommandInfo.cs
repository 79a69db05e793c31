using System.Windows.Forms;

namespace LannoDor
{
    /// <summary>
    /// Describes a command: its name, parameters and description
    /// </summary>
    public class CommandInfo
    {
        /// <summary>
        /// Public fields with no checks; any may be null.
        /// </summary>
        public string Name;
        public string Params;
        public string Desc;
    }
}
