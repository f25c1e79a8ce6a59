namespace testinstall.UserControls
{
    partial class UserControlDBInstancess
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserControlDBInstancess));
            this.panel1 = new System.Windows.Forms.Panel();
            this.linkRestoreDB = new System.Windows.Forms.LinkLabel();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.buttonRestoreDB = new System.Windows.Forms.Button();
            this.label6 = new System.Windows.Forms.Label();
            this.panelInfo = new System.Windows.Forms.Panel();
            this.buttonCheckConnection = new System.Windows.Forms.Button();
            this.labelInfo = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.txtDatabaseName = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.lblLocalIP = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.chkIntegratedSecurity = new System.Windows.Forms.CheckBox();
            this.lblCurrentDatabase = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.btnRefresh = new System.Windows.Forms.Button();
            this.btnAddConnection = new System.Windows.Forms.Button();
            this.txtNewConnection = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.txtPasswd = new System.Windows.Forms.TextBox();
            this.txtLogin = new System.Windows.Forms.TextBox();
            this.listBox1 = new System.Windows.Forms.ListBox();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.panelInfo.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Controls.Add(this.linkRestoreDB);
            this.panel1.Controls.Add(this.pictureBox1);
            this.panel1.Controls.Add(this.buttonRestoreDB);
            this.panel1.Controls.Add(this.label6);
            this.panel1.Controls.Add(this.panelInfo);
            this.panel1.Controls.Add(this.panel2);
            this.panel1.Controls.Add(this.txtDatabaseName);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.lblLocalIP);
            this.panel1.Controls.Add(this.label5);
            this.panel1.Controls.Add(this.label4);
            this.panel1.Controls.Add(this.chkIntegratedSecurity);
            this.panel1.Controls.Add(this.lblCurrentDatabase);
            this.panel1.Controls.Add(this.label3);
            this.panel1.Controls.Add(this.btnRefresh);
            this.panel1.Controls.Add(this.btnAddConnection);
            this.panel1.Controls.Add(this.txtNewConnection);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.txtPasswd);
            this.panel1.Controls.Add(this.txtLogin);
            this.panel1.Controls.Add(this.listBox1);
            this.panel1.Cursor = System.Windows.Forms.Cursors.Default;
            this.panel1.Name = "panel1";
            // 
            // linkRestoreDB
            // 
            resources.ApplyResources(this.linkRestoreDB, "linkRestoreDB");
            this.linkRestoreDB.Name = "linkRestoreDB";
            this.linkRestoreDB.TabStop = true;
            this.linkRestoreDB.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkRestoreDB_LinkClicked);
            // 
            // pictureBox1
            // 
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBox1.Image = global::testinstall.Properties.Resources.refresh;
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            this.pictureBox1.Click += new System.EventHandler(this.pictureBox1_Click);
            // 
            // buttonRestoreDB
            // 
            resources.ApplyResources(this.buttonRestoreDB, "buttonRestoreDB");
            this.buttonRestoreDB.Name = "buttonRestoreDB";
            this.buttonRestoreDB.UseVisualStyleBackColor = true;
            this.buttonRestoreDB.Click += new System.EventHandler(this.buttonRestoreDB_Click);
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.label6.Name = "label6";
            // 
            // panelInfo
            // 
            resources.ApplyResources(this.panelInfo, "panelInfo");
            this.panelInfo.Controls.Add(this.buttonCheckConnection);
            this.panelInfo.Controls.Add(this.labelInfo);
            this.panelInfo.Name = "panelInfo";
            // 
            // buttonCheckConnection
            // 
            resources.ApplyResources(this.buttonCheckConnection, "buttonCheckConnection");
            this.buttonCheckConnection.Name = "buttonCheckConnection";
            this.buttonCheckConnection.UseVisualStyleBackColor = true;
            this.buttonCheckConnection.Click += new System.EventHandler(this.buttonCheckConnection_Click);
            // 
            // labelInfo
            // 
            resources.ApplyResources(this.labelInfo, "labelInfo");
            this.labelInfo.BackColor = System.Drawing.Color.Transparent;
            this.labelInfo.ForeColor = System.Drawing.Color.DimGray;
            this.labelInfo.Name = "labelInfo";
            this.labelInfo.Click += new System.EventHandler(this.labelInfo_Click);
            // 
            // panel2
            // 
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.BackColor = System.Drawing.SystemColors.Control;
            this.panel2.Name = "panel2";
            // 
            // txtDatabaseName
            // 
            resources.ApplyResources(this.txtDatabaseName, "txtDatabaseName");
            this.txtDatabaseName.Name = "txtDatabaseName";
            this.txtDatabaseName.TextChanged += new System.EventHandler(this.txtDatabaseName_TextChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // lblLocalIP
            // 
            resources.ApplyResources(this.lblLocalIP, "lblLocalIP");
            this.lblLocalIP.ForeColor = System.Drawing.SystemColors.GrayText;
            this.lblLocalIP.Name = "lblLocalIP";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // chkIntegratedSecurity
            // 
            resources.ApplyResources(this.chkIntegratedSecurity, "chkIntegratedSecurity");
            this.chkIntegratedSecurity.Name = "chkIntegratedSecurity";
            this.chkIntegratedSecurity.UseVisualStyleBackColor = true;
            // 
            // lblCurrentDatabase
            // 
            resources.ApplyResources(this.lblCurrentDatabase, "lblCurrentDatabase");
            this.lblCurrentDatabase.ForeColor = System.Drawing.SystemColors.GrayText;
            this.lblCurrentDatabase.Name = "lblCurrentDatabase";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // btnRefresh
            // 
            resources.ApplyResources(this.btnRefresh, "btnRefresh");
            this.btnRefresh.BackColor = System.Drawing.Color.Transparent;
            this.btnRefresh.Image = global::testinstall.Properties.Resources.refresh;
            this.btnRefresh.Name = "btnRefresh";
            this.btnRefresh.UseVisualStyleBackColor = false;
            this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
            // 
            // btnAddConnection
            // 
            resources.ApplyResources(this.btnAddConnection, "btnAddConnection");
            this.btnAddConnection.Name = "btnAddConnection";
            this.btnAddConnection.UseVisualStyleBackColor = true;
            this.btnAddConnection.Click += new System.EventHandler(this.btnAddConnection_Click);
            // 
            // txtNewConnection
            // 
            resources.ApplyResources(this.txtNewConnection, "txtNewConnection");
            this.txtNewConnection.Name = "txtNewConnection";
            this.txtNewConnection.TextChanged += new System.EventHandler(this.txtNewConnection_TextChanged);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // txtPasswd
            // 
            resources.ApplyResources(this.txtPasswd, "txtPasswd");
            this.txtPasswd.Name = "txtPasswd";
            // 
            // txtLogin
            // 
            resources.ApplyResources(this.txtLogin, "txtLogin");
            this.txtLogin.Name = "txtLogin";
            // 
            // listBox1
            // 
            resources.ApplyResources(this.listBox1, "listBox1");
            this.listBox1.Cursor = System.Windows.Forms.Cursors.Default;
            this.listBox1.FormattingEnabled = true;
            this.listBox1.Name = "listBox1";
            this.listBox1.SelectedIndexChanged += new System.EventHandler(this.listBox1_SelectedIndexChanged);
            // 
            // UserControlDBInstancess
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Name = "UserControlDBInstancess";
            this.Load += new System.EventHandler(this.UserControlDBInstancess_Load);
            this.Enter += new System.EventHandler(this.UserControlDBInstancess_Enter);
            this.Validating += new System.ComponentModel.CancelEventHandler(this.UserControlDBInstancess_Validating);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.panelInfo.ResumeLayout(false);
            this.panelInfo.PerformLayout();
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button buttonCheckConnection;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox txtPasswd;
        private System.Windows.Forms.TextBox txtLogin;
        private System.Windows.Forms.ListBox listBox1;
        private System.Windows.Forms.Button btnAddConnection;
        private System.Windows.Forms.TextBox txtNewConnection;
        private System.Windows.Forms.Button btnRefresh;
        private System.Windows.Forms.Label lblCurrentDatabase;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.CheckBox chkIntegratedSecurity;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label lblLocalIP;
        private System.Windows.Forms.TextBox txtDatabaseName;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Panel panelInfo;
        private System.Windows.Forms.Label labelInfo;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Button buttonRestoreDB;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.LinkLabel linkRestoreDB;
    }
}
