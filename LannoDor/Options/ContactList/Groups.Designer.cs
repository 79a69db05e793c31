namespace LannoDor.Options.ContactList
{
    public partial class Groups : OptionsControl
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.m_listControl = new ListControl3();
            this.SuspendLayout();
            // 
            // m_listControl
            // 
            this.m_listControl.CategoryVisible = false;
            this.m_listControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_listControl.Location = new System.Drawing.Point(0, 0);
            this.m_listControl.Name = "m_listControl";
            this.m_listControl.TabIndex = 0;
            // 
            // Groups
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.m_listControl);
            this.Name = "Groups";
            this.ResumeLayout(false);

        }

        private ListControl3 m_listControl;
    }
}
