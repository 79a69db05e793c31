// Stands in for Boo.Lang.List and Boo.Lang.ExtensionAttribute (Boo runtime), as used by Boo-compiled plug-ins.
using System;
using System.Collections;

namespace Boo.Lang
{
    public class List : ArrayList
    {
        public List(object[] items, bool takeOwnership) : base(items)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class ExtensionAttribute : Attribute
    {
    }
}
