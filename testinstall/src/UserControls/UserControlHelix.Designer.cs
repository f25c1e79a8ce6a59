namespace testinstall.UserControls
{
    partial class UserControlHelix
    {
        private System.Windows.Forms.TextBox textBoxLocalIP;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox textBox5;
        private System.Windows.Forms.Label label2;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserControlHelix));
            this.textBoxLocalIP = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.textBox5 = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // textBoxLocalIP
            // 
            resources.ApplyResources(this.textBoxLocalIP, "textBoxLocalIP");
            this.textBoxLocalIP.Name = "textBoxLocalIP";
            this.textBoxLocalIP.TextChanged += new System.EventHandler(this.textBoxLocalIP_TextChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // textBox5
            // 
            resources.ApplyResources(this.textBox5, "textBox5");
            this.textBox5.BackColor = System.Drawing.Color.White;
            this.textBox5.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBox5.ForeColor = System.Drawing.Color.Black;
            this.textBox5.Name = "textBox5";
            this.textBox5.ReadOnly = true;
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.ForeColor = System.Drawing.Color.Black;
            this.label2.Name = "label2";
            // 
            // UserControlHelix
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label2);
            this.Controls.Add(this.textBox5);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.textBoxLocalIP);
            this.Name = "UserControlHelix";
            this.Enter += new System.EventHandler(this.UserControlHelix_Enter);
            this.Validating += new System.ComponentModel.CancelEventHandler(this.UserControlHelix_Validating);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
