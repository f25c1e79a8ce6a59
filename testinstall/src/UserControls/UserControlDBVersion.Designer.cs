namespace testinstall.UserControls
{
    partial class UserControlDBVersion
    {
        private System.Windows.Forms.RadioButton rdbSQL2005;
        private System.Windows.Forms.RadioButton rdbSQL2014_32;
        private System.Windows.Forms.RadioButton rdbSQL2014_64;
        private System.Windows.Forms.TextBox textBox11;
        private System.Windows.Forms.RadioButton rdbSQL2008_32;
        private System.Windows.Forms.RadioButton rdbSQL2008_64;
        private System.Windows.Forms.TextBox textBox2;
        private System.Windows.Forms.TextBox txtInstanceName;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.RadioButton rdbSQL2012_32;
        private System.Windows.Forms.RadioButton rdbSQL2012_64;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.CheckBox chkTools;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.TextBox txtDBName;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.CheckBox chkTestDataRestore;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.RadioButton rdbSQL2019_64;
        private System.Windows.Forms.Label label5;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserControlDBVersion));
            this.rdbSQL2005 = new System.Windows.Forms.RadioButton();
            this.rdbSQL2014_32 = new System.Windows.Forms.RadioButton();
            this.rdbSQL2014_64 = new System.Windows.Forms.RadioButton();
            this.textBox11 = new System.Windows.Forms.TextBox();
            this.rdbSQL2008_32 = new System.Windows.Forms.RadioButton();
            this.rdbSQL2008_64 = new System.Windows.Forms.RadioButton();
            this.textBox2 = new System.Windows.Forms.TextBox();
            this.txtInstanceName = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.rdbSQL2012_32 = new System.Windows.Forms.RadioButton();
            this.rdbSQL2012_64 = new System.Windows.Forms.RadioButton();
            this.label11 = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.chkTools = new System.Windows.Forms.CheckBox();
            this.label13 = new System.Windows.Forms.Label();
            this.txtDBName = new System.Windows.Forms.TextBox();
            this.label14 = new System.Windows.Forms.Label();
            this.chkTestDataRestore = new System.Windows.Forms.CheckBox();
            this.label15 = new System.Windows.Forms.Label();
            this.rdbSQL2019_64 = new System.Windows.Forms.RadioButton();
            this.label5 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // rdbSQL2005
            // 
            resources.ApplyResources(this.rdbSQL2005, "rdbSQL2005");
            this.rdbSQL2005.Name = "rdbSQL2005";
            this.rdbSQL2005.TabStop = true;
            this.rdbSQL2005.UseVisualStyleBackColor = true;
            this.rdbSQL2005.CheckedChanged += new System.EventHandler(this.rdbSQL2005_CheckedChanged);
            // 
            // rdbSQL2014_32
            // 
            resources.ApplyResources(this.rdbSQL2014_32, "rdbSQL2014_32");
            this.rdbSQL2014_32.Name = "rdbSQL2014_32";
            this.rdbSQL2014_32.TabStop = true;
            this.rdbSQL2014_32.UseVisualStyleBackColor = true;
            this.rdbSQL2014_32.CheckedChanged += new System.EventHandler(this.rdbSQL2014_32_CheckedChanged);
            // 
            // rdbSQL2014_64
            // 
            resources.ApplyResources(this.rdbSQL2014_64, "rdbSQL2014_64");
            this.rdbSQL2014_64.Name = "rdbSQL2014_64";
            this.rdbSQL2014_64.TabStop = true;
            this.rdbSQL2014_64.UseVisualStyleBackColor = true;
            this.rdbSQL2014_64.CheckedChanged += new System.EventHandler(this.rdbSQL2014_64_CheckedChanged);
            // 
            // textBox11
            // 
            resources.ApplyResources(this.textBox11, "textBox11");
            this.textBox11.BackColor = System.Drawing.Color.White;
            this.textBox11.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBox11.ForeColor = System.Drawing.Color.Black;
            this.textBox11.Name = "textBox11";
            this.textBox11.ReadOnly = true;
            // 
            // rdbSQL2008_32
            // 
            resources.ApplyResources(this.rdbSQL2008_32, "rdbSQL2008_32");
            this.rdbSQL2008_32.Name = "rdbSQL2008_32";
            this.rdbSQL2008_32.TabStop = true;
            this.rdbSQL2008_32.UseVisualStyleBackColor = true;
            this.rdbSQL2008_32.CheckedChanged += new System.EventHandler(this.rdbSQL2008_32_CheckedChanged);
            // 
            // rdbSQL2008_64
            // 
            resources.ApplyResources(this.rdbSQL2008_64, "rdbSQL2008_64");
            this.rdbSQL2008_64.Name = "rdbSQL2008_64";
            this.rdbSQL2008_64.TabStop = true;
            this.rdbSQL2008_64.UseVisualStyleBackColor = true;
            this.rdbSQL2008_64.CheckedChanged += new System.EventHandler(this.rdbSQL2008_64_CheckedChanged);
            // 
            // textBox2
            // 
            resources.ApplyResources(this.textBox2, "textBox2");
            this.textBox2.BackColor = System.Drawing.Color.White;
            this.textBox2.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBox2.ForeColor = System.Drawing.Color.Black;
            this.textBox2.Name = "textBox2";
            this.textBox2.ReadOnly = true;
            // 
            // txtInstanceName
            // 
            resources.ApplyResources(this.txtInstanceName, "txtInstanceName");
            this.txtInstanceName.Name = "txtInstanceName";
            this.txtInstanceName.TextChanged += new System.EventHandler(this.txtInstanceName_TextChanged);
            this.txtInstanceName.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtInstanceName_KeyDown);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.label2.Name = "label2";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.label3.Name = "label3";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.label4.Name = "label4";
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            // 
            // rdbSQL2012_32
            // 
            resources.ApplyResources(this.rdbSQL2012_32, "rdbSQL2012_32");
            this.rdbSQL2012_32.Name = "rdbSQL2012_32";
            this.rdbSQL2012_32.TabStop = true;
            this.rdbSQL2012_32.UseVisualStyleBackColor = true;
            this.rdbSQL2012_32.CheckedChanged += new System.EventHandler(this.rdbSQL2012_32_CheckedChanged);
            // 
            // rdbSQL2012_64
            // 
            resources.ApplyResources(this.rdbSQL2012_64, "rdbSQL2012_64");
            this.rdbSQL2012_64.Name = "rdbSQL2012_64";
            this.rdbSQL2012_64.TabStop = true;
            this.rdbSQL2012_64.UseVisualStyleBackColor = true;
            this.rdbSQL2012_64.CheckedChanged += new System.EventHandler(this.rdbSQL2012_64_CheckedChanged);
            // 
            // label11
            // 
            resources.ApplyResources(this.label11, "label11");
            this.label11.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.label11.Name = "label11";
            // 
            // label12
            // 
            resources.ApplyResources(this.label12, "label12");
            this.label12.Name = "label12";
            // 
            // chkTools
            // 
            resources.ApplyResources(this.chkTools, "chkTools");
            this.chkTools.Checked = true;
            this.chkTools.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkTools.Name = "chkTools";
            this.chkTools.UseVisualStyleBackColor = true;
            this.chkTools.CheckedChanged += new System.EventHandler(this.chkTools_CheckedChanged);
            // 
            // label13
            // 
            resources.ApplyResources(this.label13, "label13");
            this.label13.Name = "label13";
            // 
            // txtDBName
            // 
            resources.ApplyResources(this.txtDBName, "txtDBName");
            this.txtDBName.Name = "txtDBName";
            this.txtDBName.TextChanged += new System.EventHandler(this.txtDBName_TextChanged);
            // 
            // label14
            // 
            resources.ApplyResources(this.label14, "label14");
            this.label14.Name = "label14";
            // 
            // chkTestDataRestore
            // 
            resources.ApplyResources(this.chkTestDataRestore, "chkTestDataRestore");
            this.chkTestDataRestore.Name = "chkTestDataRestore";
            this.chkTestDataRestore.UseVisualStyleBackColor = true;
            this.chkTestDataRestore.CheckedChanged += new System.EventHandler(this.chkTestDataRestore_CheckedChanged);
            // 
            // label15
            // 
            resources.ApplyResources(this.label15, "label15");
            this.label15.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.label15.Name = "label15";
            this.label15.Click += new System.EventHandler(this.label15_Click);
            // 
            // rdbSQL2019_64
            // 
            resources.ApplyResources(this.rdbSQL2019_64, "rdbSQL2019_64");
            this.rdbSQL2019_64.Name = "rdbSQL2019_64";
            this.rdbSQL2019_64.TabStop = true;
            this.rdbSQL2019_64.UseVisualStyleBackColor = true;
            this.rdbSQL2019_64.CheckedChanged += new System.EventHandler(this.rdbSQL2019_64_CheckedChanged);
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.label5.Name = "label5";
            // 
            // UserControlDBVersion
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label5);
            this.Controls.Add(this.rdbSQL2019_64);
            this.Controls.Add(this.label15);
            this.Controls.Add(this.chkTestDataRestore);
            this.Controls.Add(this.label14);
            this.Controls.Add(this.txtDBName);
            this.Controls.Add(this.label13);
            this.Controls.Add(this.chkTools);
            this.Controls.Add(this.label12);
            this.Controls.Add(this.label11);
            this.Controls.Add(this.rdbSQL2012_64);
            this.Controls.Add(this.rdbSQL2012_32);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.txtInstanceName);
            this.Controls.Add(this.textBox2);
            this.Controls.Add(this.rdbSQL2008_64);
            this.Controls.Add(this.rdbSQL2008_32);
            this.Controls.Add(this.textBox11);
            this.Controls.Add(this.rdbSQL2014_64);
            this.Controls.Add(this.rdbSQL2014_32);
            this.Controls.Add(this.rdbSQL2005);
            this.Name = "UserControlDBVersion";
            this.Load += new System.EventHandler(this.UserControlDBVersion_Load);
            this.Enter += new System.EventHandler(this.UserControlDBVersion_Enter);
            this.Validating += new System.ComponentModel.CancelEventHandler(this.UserControlDBVersion_Validating);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
