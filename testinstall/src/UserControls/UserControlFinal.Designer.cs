namespace testinstall.UserControls
{
    partial class UserControlFinal
    {
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label labelPhrase;
        private System.Windows.Forms.Label labelInstallationResult;
        public System.Windows.Forms.CheckBox checkBoxRemoveInstallDir;
        private System.Windows.Forms.LinkLabel lblAgentLink;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.LinkLabel linkLabelInstallFilesLink;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserControlFinal));
            this.panel1 = new System.Windows.Forms.Panel();
            this.linkLabelInstallFilesLink = new System.Windows.Forms.LinkLabel();
            this.lblAgentLink = new System.Windows.Forms.LinkLabel();
            this.label3 = new System.Windows.Forms.Label();
            this.checkBoxRemoveInstallDir = new System.Windows.Forms.CheckBox();
            this.labelPhrase = new System.Windows.Forms.Label();
            this.labelInstallationResult = new System.Windows.Forms.Label();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Controls.Add(this.linkLabelInstallFilesLink);
            this.panel1.Controls.Add(this.lblAgentLink);
            this.panel1.Controls.Add(this.label3);
            this.panel1.Controls.Add(this.checkBoxRemoveInstallDir);
            this.panel1.Controls.Add(this.labelPhrase);
            this.panel1.Controls.Add(this.labelInstallationResult);
            this.panel1.Name = "panel1";
            // 
            // linkLabelInstallFilesLink
            // 
            resources.ApplyResources(this.linkLabelInstallFilesLink, "linkLabelInstallFilesLink");
            this.linkLabelInstallFilesLink.Name = "linkLabelInstallFilesLink";
            this.linkLabelInstallFilesLink.TabStop = true;
            this.linkLabelInstallFilesLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelInstallFilesLink_LinkClicked);
            // 
            // lblAgentLink
            // 
            resources.ApplyResources(this.lblAgentLink, "lblAgentLink");
            this.lblAgentLink.Name = "lblAgentLink";
            this.lblAgentLink.TabStop = true;
            this.lblAgentLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lblAgentLink_LinkClicked);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // checkBoxRemoveInstallDir
            // 
            resources.ApplyResources(this.checkBoxRemoveInstallDir, "checkBoxRemoveInstallDir");
            this.checkBoxRemoveInstallDir.Name = "checkBoxRemoveInstallDir";
            this.checkBoxRemoveInstallDir.UseVisualStyleBackColor = true;
            // 
            // labelPhrase
            // 
            resources.ApplyResources(this.labelPhrase, "labelPhrase");
            this.labelPhrase.Name = "labelPhrase";
            // 
            // labelInstallationResult
            // 
            resources.ApplyResources(this.labelInstallationResult, "labelInstallationResult");
            this.labelInstallationResult.Name = "labelInstallationResult";
            // 
            // UserControlFinal
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Name = "UserControlFinal";
            this.Enter += new System.EventHandler(this.UserControlFinal_Enter);
            this.Validating += new System.ComponentModel.CancelEventHandler(this.UserControlFinal_Validating);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
