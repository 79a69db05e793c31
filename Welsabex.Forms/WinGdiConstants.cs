/*
 * Return codes of GDI region calls: error, empty, rectangle, complex.
 */
using System.Drawing.Imaging;

namespace Welsabex.Forms
{
	internal class WinGdiConstants
	{
		public const int ERROR = 0;
		public const int NULLREGION = 1;
		public const int SIMPLEREGION = 2;
		public const int COMPLEXREGION = 3;

		public WinGdiConstants() { }
	}
}
