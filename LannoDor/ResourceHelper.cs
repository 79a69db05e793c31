using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using LannoDor.Forms;

namespace LannoDor
{
	/// <summary>
	/// One image list for the tree views; each icon gets its index once.
	/// </summary>
	public static class ResourceHelper
	{
		private static ImageList s_imageList;
		private static Dictionary<Icon, int> s_indexes = new Dictionary<Icon, int>();

		public static ImageList ImageList
		{
			get
			{
				if (s_imageList == null)
				{
					s_imageList = new ImageList();
					s_imageList.ColorDepth = ColorDepth.Depth32Bit;
					s_imageList.ImageSize = new Size(16, 16);
				}
				return s_imageList;
			}
		}

		public static int GetIconAsImageIndex(Icon icon)
		{
			lock (s_indexes)
			{
				int index;
				if (!s_indexes.TryGetValue(icon, out index))
				{
					ImageList.Images.Add(icon);
					index = ImageList.Images.Count - 1;
					s_indexes[icon] = index;
				}
				return index;
			}
		}

		/// <summary>
		/// Names such as "ServerOnline" or "Connected" are icon names (see Icons.Get).
		/// </summary>
		public static int GetIconAsImageIndex(string name)
		{
			return GetIconAsImageIndex(Icons.Get(name));
		}

		public static Image GetIconAsImage(string name)
		{
			return Icons.Get(name).ToBitmap();
		}
	}
}
