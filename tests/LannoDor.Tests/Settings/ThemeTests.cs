using System.Drawing;
using System.IO;
using Xunit;

namespace LannoDor.Tests.SettingsLayer
{
    /// <summary>
    /// Tests in one xUnit collection never run in parallel, so this test cannot race the others
    /// over the shared data folder or the main form fixture.
    /// </summary>
    [Collection("MainForm")]
    public class ThemeTests
    {
        public class Part
        {
            public Color BackColor { get; set; } = Color.White;
        }

        /// <summary>
        /// Each default differs from the value the theme sets, so every assert below shows that the
        /// theme changed it.
        /// </summary>
        public class Window
        {
            public Color UnreadTabForeColor { get; set; } = Color.Blue;
            /// <summary>
            /// This property has no setter, so the nested TextBox component must style the existing
            /// Part rather than replace it.
            /// </summary>
            public Part TextBox { get; } = new Part();
        }

        [Fact]
        public void ThemeFileStylesObjectAndOverridesLineStyles()
        {
            using (var folder = new TempDataFolder())
            {
                Directory.CreateDirectory(Path.Combine(folder.Path, "Themes"));
                // Recursive='True' on the Panel's ForeColor is what carries that color down to the
                // child Label.
                File.WriteAllText(Path.Combine(folder.Path, "Themes", "Night.XmlTheme"),
                    "<Theme><LineStyle Name='Error' ForeColor='Orange' BackColor='Black' Format='!! $eMessage' />" +
                    "<Component Name='Window'><Property Name='UnreadTabForeColor' Value='Yellow' />" +
                    "<Component Name='TextBox'><Property Name='BackColor' Value='40, 40, 40' /></Component>" +
                    "</Component>" +
                    "<Component Name='Panel'><Property Name='BackColor' Value='Black' /><Property Name='ForeColor' Value='White' Recursive='True' /></Component></Theme>");

                var theme = new Theme();
                theme.LoadXml("Night");
                var window = new Window();
                theme.LoadComponentStyle(window);

                Assert.Equal(Color.Yellow, window.UnreadTabForeColor);
                // A value such as '40, 40, 40' is read as red, green and blue.
                Assert.Equal(Color.FromArgb(40, 40, 40), window.TextBox.BackColor);
                using (var panel = new System.Windows.Forms.Panel())
                {
                    var label = new System.Windows.Forms.Label();
                    panel.Controls.Add(label);
                    theme.LoadComponentStyle(panel);
                    Assert.Equal(Color.Black, panel.BackColor);
                    Assert.Equal(Color.White, label.ForeColor);
                }
                LineStyle error = theme.GetLineStyle("Error");
                Assert.Equal("!! $eMessage", error.Format);
                Assert.Equal(Color.Black, error.BackColor);
                // Join is not in the file, so it keeps its default style; the file overrides only
                // the line styles it names.
                Assert.Contains("$eWho", theme.GetLineStyle("Join").Format);
                Assert.Throws<FileNotFoundException>(() => theme.LoadXml("Missing"));
            }
        }

        [Fact]
        public void ComponentLoadedWithoutTypesSavesInFull()
        {
            var doc = new System.Xml.XmlDocument();
            doc.LoadXml("<Component Name='Window'><Property Name='UnreadTabForeColor' Value='Yellow' /></Component>");
            var text = new StringWriter();
            using (var xml = System.Xml.XmlWriter.Create(text))
            {
                xml.WriteStartElement("Component");
                // The source element has no Recursive attribute, yet Recursive="False" must still
                // be written.
                new ThemeComponent(doc.DocumentElement).Save(xml, false);
                xml.WriteEndElement();
            }
            // EndsWith skips the XML declaration that XmlWriter writes first.
            Assert.EndsWith("<Component Name=\"Window\"><Property Name=\"UnreadTabForeColor\" Value=\"Yellow\" Recursive=\"False\" /></Component>", text.ToString());
        }

        [Fact]
        public void EveryLineStyleHasADefault()
        {
            var theme = new Theme();
            var names = typeof(LineStyles).GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static);
            // Adding a line style means changing this count and giving the new style a default.
            Assert.Equal(40, names.Length);
            foreach (var p in names)
                Assert.Equal(p.Name, theme.GetLineStyle(p.Name).Name);
        }
    }
}
