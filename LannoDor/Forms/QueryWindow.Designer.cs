namespace LannoDor.Forms
{
    public partial class QueryWindow
    {
        private System.ComponentModel.IContainer components;

        #region Component Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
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
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Text = "QueryWindow";
            this.Name = "QueryWindow";
        }

        #endregion
    }
}
