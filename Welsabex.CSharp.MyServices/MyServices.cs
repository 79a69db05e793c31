/*
 * Exposes Visual Basic-style application, user and computer services to C# through one static
 * class. Each property returns an instance that is created once and then shared for the whole
 * process.
 */
namespace Welsabex.CSharp.MyServices
{
    using Microsoft.VisualBasic;
    using Microsoft.VisualBasic.ApplicationServices;
    using Microsoft.VisualBasic.CompilerServices;
    using Microsoft.VisualBasic.Devices;
    using System.Security.Principal;

    #pragma warning disable 169
    public static class My
    {
        private static MyApplication s_application = new MyApplication();
        public static MyApplication Application
        {
            get
            {
                return s_application;
            }
        }

        /// <summary>
        /// The principal wraps the Windows identity that is current when the class initializes, so
        /// User does not reflect later impersonation changes.
        /// </summary>
        private static WindowsPrincipal s_user = new WindowsPrincipal(WindowsIdentity.GetCurrent());
        public static IPrincipal User
        {
            get
            {
                return s_user;
            }
        }
        
        private static Computer s_computer = new Computer();
        public static Computer Computer
        {
            get
            {
                return s_computer;
            }
        }
    }
    #pragma warning restore 169
}

namespace Welsabex.CSharp.MyServices
{
    using Microsoft.VisualBasic.ApplicationServices;

    /// <summary>
    /// Adds nothing to WindowsFormsApplicationBase; My.Application holds the single shared
    /// instance.
    /// </summary>
    public class MyApplication : WindowsFormsApplicationBase
    {
        public MyApplication()
        {

        }

    }
}
