/*
 * Clone returns a shallow memberwise copy of a HotKey.
 */
using System;
using System.Windows.Forms;

namespace LannoDor.Settings {
	public class HotKey : ICloneable {
		#region ICloneable Members
		public object Clone() {
			return MemberwiseClone();
		}
		#endregion
	}
}
