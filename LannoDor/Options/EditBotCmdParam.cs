/*
 * Dialog that edits one bot command parameter. The Value setter loads a BotParamInfo into the
 * name, description, optional and source controls, and the getter builds a new BotParamInfo from
 * their current state. The Language constructor localizes the captions and fills the source list.
 * The OK and Cancel buttons carry the dialog results that close it.
 */
using System.Windows.Forms;
using LannoDor.Settings;
using Welsabex.Common.Localization;

namespace LannoDor.Options
{
    public partial class EditBotCmdParam : OptionsDialog
    {
        #region Properties
        
        public BotParamInfo Value
        {
            get
            {
                // The cast expects the selection to be one of the BotAutoParam values added in the
                // Language constructor.
                var source = (BotAutoParam)m_autoParam.SelectedItem;
                return new BotParamInfo(m_name.Text, m_desc.Text, source, m_opt.Checked);
            }
            set
            {
                // Init
                m_autoParam.SelectedItem = BotAutoParam.None;

                // A null value blanks both text fields and clears Optional, while the source stays
                // at None from the reset above.
                if (value == null)
                {
                    m_name.Text = string.Empty;
                    m_desc.Text = string.Empty;
                    m_opt.Checked = false;
                    return;
                }

                m_name.Text = value.Name;
                m_desc.Text = value.Description;
                m_opt.Checked = value.Optional;
                m_autoParam.SelectedItem = value.AutoParam;
            }
        }

        #endregion

        #region C'tors, Init, Dtor
        
        public EditBotCmdParam()
        {
            InitializeComponent();
        }
        
        public EditBotCmdParam(Language language)
            : this()
        {
            Text = language.GetString("Edit parameter");
            m_okBtn.Text = language.GetString("OK");
            m_cancelBtn.Text = language.GetString("Cancel");
            m_nameLabel.Text = language.GetString("Name");
            m_descLabel.Text = language.GetString("Description");
            m_opt.Text = language.GetString("Optional");
            m_autoLabel.Text = language.GetString("Source");

            // Only None, Channel and Nickname are offered, and the Value getter reads the choice
            // back from these items.
            m_autoParam.Items.AddRange(new object[] {
                BotAutoParam.None,
                BotAutoParam.Channel,
                BotAutoParam.Nickname});
        }

        #endregion
    }
}
