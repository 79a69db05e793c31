using System;
using System.Windows.Forms;
using Welsabex.Common.Localization;

namespace LannoDor
{
    /// <summary>
    /// Form that knows about Language
    /// </summary>
    public class LocalizableForm : Form
    {
        /// <summary>
        /// Initializes a new instance of the LocalizableForm class.
        /// </summary>
        public LocalizableForm()
        {
        }

        /// <summary>
        /// Called automatically by Language class if any
        /// </summary>
        protected virtual void LoadLanguage()
        {
            // override me to load language for this form
        }

        /// <summary>
        /// Raises the Load event.
        /// </summary>
        /// <param name="e">Arguments</param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Without a Language instance the form keeps its designer text and never subscribes.
            if (Language.Instance != null)
            {
                // Subscribing keeps the text in step with later language changes, not only the one
                // at load.
                Language.Instance.Loaded += Language_Loaded;
                LoadLanguage(); // load label languages
            }            
        }

        protected override void OnClosed(EventArgs e)
        {
            if (Language.Instance != null)
            {
                // Unsubscribes so the shared Language instance stops calling LoadLanguage on a
                // closed form.
                Language.Instance.Loaded -= Language_Loaded;
            }
            base.OnClosed(e);
        }

        private void Language_Loaded(object sender, EventArgs e)
        {
            LoadLanguage();
        }
    }
}
