#region

using System.ComponentModel;
using System.Windows.Forms;

#endregion

namespace LannoDor.Forms {
    partial class ServerListPanel {
        #region Fields (1)

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        #endregion

        #region Methods (3)

        // Protected Methods (1) 

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        // Private Methods (2) 

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.m_serverTree = new System.Windows.Forms.TreeView();
            this.SuspendLayout();
            // 
            // m_serverTree
            // 
            this.m_serverTree.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_serverTree.Location = new System.Drawing.Point(0, 0);
            this.m_serverTree.Name = "m_serverTree";
            this.m_serverTree.Size = new System.Drawing.Size(248, 580);
            this.m_serverTree.TabIndex = 0;
            this.m_serverTree.MouseDown += new System.Windows.Forms.MouseEventHandler(this._ServerTree_MouseDown);
            // 
            // ServerListPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(248, 580);
            this.Controls.Add(this.m_serverTree);
            this.DoubleBuffered = true;
            this.Name = "ServerListPanel";
            this.TabText = "ServerListPanel";
            this.Text = "Servers";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.ServerListPanel_FormClosed);
            this.Load += new System.EventHandler(this.ServerListPanel_Load);
            this.ResumeLayout(false);

        }
        #endregion

        #region Properties (13)

        public System.Drawing.Color NodeForeColor {
            set { m_nodeForeColor = value; }
            get { return m_nodeForeColor; }
        }

        public System.Drawing.Color NodeBackColor {
            set { m_nodeBackColor = value; }
            get { return m_nodeBackColor; }
        }

        public System.Drawing.Color OldNodeForeColor {
            set { m_readNodeForeColor = value; }
            get { return m_readNodeForeColor; }
        }

        public System.Drawing.Color UnreadNodeForeColor {
            set { m_unreadNodeForeColor = value; }
            get { return m_unreadNodeForeColor; }
        }

        public System.Drawing.Color OldNodeBackColor {
            set { m_readNodeBackColor = value; }
            get { return m_readNodeBackColor; }
        }

        public System.Drawing.Color UnreadNodeBackColor {
            set { m_unreadNodeBackColor = value; }
            get { return m_unreadNodeBackColor; }
        }

        public System.Drawing.Color NodeHighlightForeColor {
            set { m_nodeHighlightForeColor = value; }
            get { return m_nodeHighlightForeColor; }
        }

        public System.Drawing.Color NodeHighlightBackColor {
            set { m_nodeHighlightBackColor = value; }
            get { return m_nodeHighlightBackColor; }
        }

        public System.Drawing.Color NodeMessageForeColor {
            set { m_nodeMessageForeColor = value; }
            get { return m_nodeMessageForeColor; }
        }

        public System.Drawing.Color NodeMessageBackColor {
            set { m_nodeMessageBackColor = value; }
            get { return m_nodeMessageBackColor; }
        }

        public System.Drawing.Color NodeActionForeColor {
            set { m_nodeActionForeColor = value; }
            get { return m_nodeActionForeColor; }
        }

        public System.Drawing.Color NodeActionBackColor {
            set { m_nodeActionBackColor = value; }
            get { return m_nodeActionBackColor; }
        }

        [Theme("TreeView")]
        public TreeView TreeView {
            get { return m_serverTree; }
        }
        #endregion

        private TreeView m_serverTree;
    }
}
