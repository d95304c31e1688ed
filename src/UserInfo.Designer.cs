using System.ComponentModel;
using System.Windows.Forms;

namespace ConfigCentral
{
    partial class UserInfo
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = (IContainer)null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
                this.components.Dispose();
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(UserInfo));
            UserInfo fuserinfo = this;
            this.cb_not_show = new System.Windows.Forms.CheckBox();
            this.bt_Ok = new System.Windows.Forms.Button();
            this.labelText = new System.Windows.Forms.Label();
            this.pb_Icon = new System.Windows.Forms.PictureBox();
            ((ISupportInitialize)this.pb_Icon).BeginInit();
            this.SuspendLayout();
            this.cb_not_show.AutoSize = true;
            System.Windows.Forms.CheckBox cbNotShow = this.cb_not_show;
            System.Drawing.Point point1 = new System.Drawing.Point(74, 91);
            cbNotShow.Location = point1;
            this.cb_not_show.Name = "cb_not_show";
            System.Windows.Forms.CheckBox cbNotShow1 = this.cb_not_show;
            System.Drawing.Size size1 = new System.Drawing.Size(206, 17);
            cbNotShow1.Size = size1;
            this.cb_not_show.TabIndex = 0;
            this.cb_not_show.Text = "Não exibir esta mensagem novamente";
            this.cb_not_show.UseVisualStyleBackColor = true;
            this.bt_Ok.DialogResult = System.Windows.Forms.DialogResult.OK;
            System.Windows.Forms.Button btOk = this.bt_Ok;
            System.Drawing.Point point2 = new System.Drawing.Point(167, 114);
            btOk.Location = point2;
            this.bt_Ok.Name = "bt_Ok";
            System.Windows.Forms.Button btOk1 = this.bt_Ok;
            System.Drawing.Size size2 = new System.Drawing.Size(92, 23);
            btOk1.Size = size2;
            this.bt_Ok.TabIndex = 1;
            this.bt_Ok.Text = "OK";
            this.bt_Ok.UseVisualStyleBackColor = true;
            System.Windows.Forms.Label labelText1 = this.labelText;
            System.Drawing.Point point4 = new System.Drawing.Point(71, 9);
            labelText1.Location = point4;
            this.labelText.Name = "labelText";
            System.Windows.Forms.Label labelText2 = this.labelText;
            System.Drawing.Size size4 = new System.Drawing.Size(343, 79);
            labelText2.Size = size4;
            this.labelText.TabIndex = 2;
            this.labelText.Text = "Text";
            System.Windows.Forms.PictureBox pbIcon = this.pb_Icon;
            System.Drawing.Point point6 = new System.Drawing.Point(12, 12);
            pbIcon.Location = point6;
            this.pb_Icon.Name = "pb_Icon";
            System.Windows.Forms.PictureBox pbIcon1 = this.pb_Icon;
            System.Drawing.Size size6 = new System.Drawing.Size(53, 53);
            pbIcon1.Size = size6;
            this.pb_Icon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pb_Icon.TabIndex = 3;
            this.pb_Icon.TabStop = false;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            System.Drawing.Size size8 = new System.Drawing.Size(426, 149);
            fuserinfo.ClientSize = size8;
            this.Controls.Add((System.Windows.Forms.Control)this.pb_Icon);
            this.Controls.Add((System.Windows.Forms.Control)this.labelText);
            this.Controls.Add((System.Windows.Forms.Control)this.bt_Ok);
            this.Controls.Add((System.Windows.Forms.Control)this.cb_not_show);
            fuserinfo.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            fuserinfo.Icon = (System.Drawing.Icon)componentResourceManager.GetObject("$this.Icon");
            fuserinfo.MaximizeBox = false;
            fuserinfo.MinimizeBox = false;
            this.Name = "UserInfo";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Informação";
            fuserinfo.TopMost = true;
            ((ISupportInitialize)this.pb_Icon).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private CheckBox cb_not_show;
        private Button bt_Ok;
        private Label labelText;
        private PictureBox pb_Icon;

        #endregion
    }
}
