using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Xml;

namespace LannoDor
{
	/// <summary>
	/// Line styles, component styles and images of the program. The built-in default theme
	/// (Themes/Default.XmlTheme, also embedded) gives every line style; a theme loaded by name
	/// from &lt;path&gt;/Themes/&lt;name&gt;.XmlTheme overrides what it holds.
	/// </summary>
	public class Theme
	{
		public const string Extension = ".XmlTheme";

		private string m_name = "";
		private Dictionary<string, LineStyle> m_lineStyles = new Dictionary<string, LineStyle>(StringComparer.InvariantCultureIgnoreCase);
		private Dictionary<string, ThemeComponent> m_components = new Dictionary<string, ThemeComponent>(StringComparer.InvariantCultureIgnoreCase);
		private Dictionary<string, Image> m_images = new Dictionary<string, Image>(StringComparer.InvariantCultureIgnoreCase);

		/// <summary>
		/// Folders searched for Themes and Images: the user's data folder, then the program's.
		/// </summary>
		public static string[] Paths
		{
			get { return new string[] { Settings.Profile.DataFolder, AppDomain.CurrentDomain.BaseDirectory }; }
		}

		public Theme()
		{
			using (Stream s = typeof(Theme).Assembly.GetManifestResourceStream("LannoDor.Themes.Default.XmlTheme"))
			{
				XmlDocument doc = new XmlDocument();
				doc.Load(s);
				LoadXml(doc.DocumentElement);
			}
		}

		public string Name
		{
			get { return m_name; }
		}

		public void LoadXml(string themeName)
		{
			foreach (string path in Paths)
			{
				string file = Path.Combine(Path.Combine(path, "Themes"), themeName + Extension);
				if (File.Exists(file))
				{
					XmlDocument doc = new XmlDocument();
					doc.Load(file);
					LoadXml(doc.DocumentElement);
					m_name = themeName;
					return;
				}
			}
			throw new FileNotFoundException("Theme not found", themeName + Extension);
		}

		private void LoadXml(XmlNode xml)
		{
			foreach (XmlNode node in xml.ChildNodes)
			{
				try
				{
					switch (node.Name.ToLower())
					{
						case "linestyle":
							LineStyle style = new LineStyle(node);
							m_lineStyles[style.Name] = style;
							break;
						case "component":
							ThemeComponent component = new ThemeComponent(node);
							m_components[component.Name] = component;
							break;
					}
				}
				catch (Exception e)
				{
					Trace.WriteLine(e);
				}
			}
		}

		public LineStyle GetLineStyle(string name)
		{
			return m_lineStyles[name];
		}

		/// <summary>
		/// Applies the components named after the object's type and its base types, base first.
		/// </summary>
		public void LoadComponentStyle(object component)
		{
			List<Type> types = new List<Type>();
			for (Type t = component.GetType(); t != null; t = t.BaseType)
				types.Insert(0, t);
			foreach (Type t in types)
			{
				ThemeComponent style;
				if (m_components.TryGetValue(t.Name, out style))
					Apply(style, component);
			}
		}

		static PropertyInfo FindProperty(Type type, string name)
		{
			foreach (PropertyInfo pi in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
			{
				foreach (ThemeAttribute attr in pi.GetCustomAttributes(typeof(ThemeAttribute), true))
				{
					if (string.Compare(attr.PropertyName, name, true) == 0)
						return pi;
				}
			}
			return type.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
		}

		/// <summary>
		/// A property is set on the object (and on its child controls when Recursive); a nested
		/// component is applied to the object that the property of that name holds.
		/// </summary>
		static void Apply(ThemeComponent style, object target)
		{
			foreach (ThemeProperty property in style.Properties.Values)
			{
				try
				{
					SetProperty(property, target);
				}
				catch (Exception e)
				{
					Trace.WriteLine(e);
				}
			}
			foreach (ThemeComponent sub in style.Components.Values)
			{
				PropertyInfo pi = FindProperty(target.GetType(), sub.Name);
				if (pi == null || !pi.CanRead)
					continue;
				object value = pi.GetValue(target, null);
				if (value != null)
					Apply(sub, value);
			}
		}

		static void SetProperty(ThemeProperty property, object target)
		{
			PropertyInfo pi = FindProperty(target.GetType(), property.Name);
			if (pi != null && pi.CanWrite)
			{
				if (property.Type == null)
					property.Type = pi.PropertyType;
				object value = property.ConvertValue(true);
				if (value != null || !pi.PropertyType.IsValueType)
					pi.SetValue(target, value, null);
			}
			System.Windows.Forms.Control control = target as System.Windows.Forms.Control;
			if (property.Recursive && control != null)
			{
				foreach (System.Windows.Forms.Control child in control.Controls)
					SetProperty(property, child);
			}
		}

		/// <summary>
		/// The file in the theme's own folder, else in Images, under the first path that has it.
		/// </summary>
		public string GetResourceFilename(string filename)
		{
			string first = null;
			foreach (string path in Paths)
			{
				foreach (string dir in new string[] { Path.Combine(Path.Combine(path, "Themes"), m_name), Path.Combine(path, "Images") })
				{
					string file = Path.Combine(dir, filename);
					if (File.Exists(file))
						return file;
					if (first == null)
						first = file;
				}
			}
			return first;
		}

		public Image GetImage(string name, Image def)
		{
			lock (m_images)
			{
				Image image;
				if (m_images.TryGetValue(name, out image))
					return image;
				string file = GetResourceFilename(name);
				if (!File.Exists(file))
					return def;
				try
				{
					image = Image.FromFile(file);
				}
				catch (Exception e)
				{
					Trace.WriteLine(e);
					return def;
				}
				m_images[name] = image;
				return image;
			}
		}
	}
}
