namespace NormeTo
{
  partial class Form_Main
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
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form_Main));
      this.label_ServiceLisence = new System.Windows.Forms.Label();
      this.button_TermsOfService = new System.Windows.Forms.Button();
      this.button_PrivacyPolicy = new System.Windows.Forms.Button();
      this.checkBox_SendInfoAgree = new System.Windows.Forms.CheckBox();
      this.checkBox_JobSendAgree = new System.Windows.Forms.CheckBox();
      this.label_AgentTop = new System.Windows.Forms.Label();
      this.textBox_AgentKey = new System.Windows.Forms.TextBox();
      this.pictureBox_border = new System.Windows.Forms.PictureBox();
      this.button_Save = new System.Windows.Forms.Button();
      this.label_AppVersion = new System.Windows.Forms.Label();
      this.label_Top = new System.Windows.Forms.Label();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBox_border)).BeginInit();
      this.SuspendLayout();
      // 
      // label_ServiceLisence
      // 
      this.label_ServiceLisence.AutoEllipsis = true;
      this.label_ServiceLisence.Font = new System.Drawing.Font("Meiryo UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
      this.label_ServiceLisence.Location = new System.Drawing.Point(25, 45);
      this.label_ServiceLisence.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
      this.label_ServiceLisence.Name = "label_ServiceLisence";
      this.label_ServiceLisence.Size = new System.Drawing.Size(654, 28);
      this.label_ServiceLisence.TabIndex = 1;
      this.label_ServiceLisence.Text = "サービスの利用条件は以下で確認できます。";
      // 
      // button_TermsOfService
      // 
      this.button_TermsOfService.AutoEllipsis = true;
      this.button_TermsOfService.Font = new System.Drawing.Font("Meiryo UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
      this.button_TermsOfService.Location = new System.Drawing.Point(53, 84);
      this.button_TermsOfService.Margin = new System.Windows.Forms.Padding(4);
      this.button_TermsOfService.Name = "button_TermsOfService";
      this.button_TermsOfService.Size = new System.Drawing.Size(300, 32);
      this.button_TermsOfService.TabIndex = 2;
      this.button_TermsOfService.Text = "利用規約";
      this.button_TermsOfService.UseVisualStyleBackColor = true;
      this.button_TermsOfService.Click += new System.EventHandler(this.button_TermsOfService_Click);
      // 
      // button_PrivacyPolicy
      // 
      this.button_PrivacyPolicy.AutoEllipsis = true;
      this.button_PrivacyPolicy.Font = new System.Drawing.Font("Meiryo UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
      this.button_PrivacyPolicy.Location = new System.Drawing.Point(380, 84);
      this.button_PrivacyPolicy.Margin = new System.Windows.Forms.Padding(4);
      this.button_PrivacyPolicy.Name = "button_PrivacyPolicy";
      this.button_PrivacyPolicy.Size = new System.Drawing.Size(300, 32);
      this.button_PrivacyPolicy.TabIndex = 3;
      this.button_PrivacyPolicy.Text = "プライバシーポリシー";
      this.button_PrivacyPolicy.UseVisualStyleBackColor = true;
      this.button_PrivacyPolicy.Click += new System.EventHandler(this.button_PrivacyPolicy_Click);
      // 
      // checkBox_SendInfoAgree
      // 
      this.checkBox_SendInfoAgree.AutoEllipsis = true;
      this.checkBox_SendInfoAgree.Font = new System.Drawing.Font("Meiryo UI", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
      this.checkBox_SendInfoAgree.Location = new System.Drawing.Point(29, 144);
      this.checkBox_SendInfoAgree.Margin = new System.Windows.Forms.Padding(4);
      this.checkBox_SendInfoAgree.Name = "checkBox_SendInfoAgree";
      this.checkBox_SendInfoAgree.Size = new System.Drawing.Size(650, 30);
      this.checkBox_SendInfoAgree.TabIndex = 4;
      this.checkBox_SendInfoAgree.Text = "収集したデータをEPSONサーバーに送信することを許可します";
      this.checkBox_SendInfoAgree.UseVisualStyleBackColor = true;
      this.checkBox_SendInfoAgree.CheckedChanged += new System.EventHandler(this.checkBox_SendInfoAgree_CheckedChanged);
      // 
      // checkBox_JobSendAgree
      // 
      this.checkBox_JobSendAgree.AutoSize = true;
      this.checkBox_JobSendAgree.Enabled = false;
      this.checkBox_JobSendAgree.Font = new System.Drawing.Font("Meiryo UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
      this.checkBox_JobSendAgree.Location = new System.Drawing.Point(56, 181);
      this.checkBox_JobSendAgree.Margin = new System.Windows.Forms.Padding(4);
      this.checkBox_JobSendAgree.Name = "checkBox_JobSendAgree";
      this.checkBox_JobSendAgree.Size = new System.Drawing.Size(193, 26);
      this.checkBox_JobSendAgree.TabIndex = 5;
      this.checkBox_JobSendAgree.Text = "ジョブ名情報を送信する";
      this.checkBox_JobSendAgree.UseVisualStyleBackColor = true;
      // 
      // label_AgentTop
      // 
      this.label_AgentTop.AutoSize = true;
      this.label_AgentTop.Font = new System.Drawing.Font("Meiryo UI", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
      this.label_AgentTop.Location = new System.Drawing.Point(24, 241);
      this.label_AgentTop.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
      this.label_AgentTop.Name = "label_AgentTop";
      this.label_AgentTop.Size = new System.Drawing.Size(133, 24);
      this.label_AgentTop.TabIndex = 6;
      this.label_AgentTop.Text = "エージェントキー";
      // 
      // textBox_AgentKey
      // 
      this.textBox_AgentKey.Font = new System.Drawing.Font("Meiryo UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
      this.textBox_AgentKey.Location = new System.Drawing.Point(56, 274);
      this.textBox_AgentKey.Margin = new System.Windows.Forms.Padding(4);
      this.textBox_AgentKey.MaxLength = 2048;
      this.textBox_AgentKey.Multiline = true;
      this.textBox_AgentKey.Name = "textBox_AgentKey";
      this.textBox_AgentKey.Size = new System.Drawing.Size(623, 95);
      this.textBox_AgentKey.TabIndex = 8;
      // 
      // pictureBox_border
      // 
      this.pictureBox_border.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.pictureBox_border.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pictureBox_border.BackgroundImage")));
      this.pictureBox_border.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
      this.pictureBox_border.Location = new System.Drawing.Point(-1, 426);
      this.pictureBox_border.Margin = new System.Windows.Forms.Padding(4);
      this.pictureBox_border.Name = "pictureBox_border";
      this.pictureBox_border.Size = new System.Drawing.Size(729, 6);
      this.pictureBox_border.TabIndex = 9;
      this.pictureBox_border.TabStop = false;
      // 
      // button_Save
      // 
      this.button_Save.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.button_Save.Enabled = false;
      this.button_Save.Font = new System.Drawing.Font("Meiryo UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
      this.button_Save.Location = new System.Drawing.Point(534, 446);
      this.button_Save.Margin = new System.Windows.Forms.Padding(4);
      this.button_Save.Name = "button_Save";
      this.button_Save.Size = new System.Drawing.Size(171, 31);
      this.button_Save.TabIndex = 10;
      this.button_Save.Text = "適用";
      this.button_Save.UseVisualStyleBackColor = true;
      this.button_Save.Click += new System.EventHandler(this.button_Save_Click);
      // 
      // label_AppVersion
      // 
      this.label_AppVersion.AutoSize = true;
      this.label_AppVersion.Font = new System.Drawing.Font("Meiryo UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
      this.label_AppVersion.Location = new System.Drawing.Point(3, 466);
      this.label_AppVersion.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
      this.label_AppVersion.Name = "label_AppVersion";
      this.label_AppVersion.Size = new System.Drawing.Size(104, 22);
      this.label_AppVersion.TabIndex = 11;
      this.label_AppVersion.Text = "Ver.1.0.0.0";
      // 
      // label_Top
      // 
      this.label_Top.AutoSize = true;
      this.label_Top.Font = new System.Drawing.Font("Meiryo UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
      this.label_Top.ForeColor = System.Drawing.SystemColors.ControlText;
      this.label_Top.Location = new System.Drawing.Point(25, 18);
      this.label_Top.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
      this.label_Top.Name = "label_Top";
      this.label_Top.Size = new System.Drawing.Size(400, 22);
      this.label_Top.TabIndex = 12;
      this.label_Top.Tag = "";
      this.label_Top.Text = "サービスを利用するにはエージェントキーを設定してください。";
      // 
      // Form_Main
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 15F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BackColor = System.Drawing.Color.White;
      this.ClientSize = new System.Drawing.Size(720, 481);
      this.Controls.Add(this.label_Top);
      this.Controls.Add(this.label_AppVersion);
      this.Controls.Add(this.button_Save);
      this.Controls.Add(this.pictureBox_border);
      this.Controls.Add(this.textBox_AgentKey);
      this.Controls.Add(this.label_AgentTop);
      this.Controls.Add(this.checkBox_JobSendAgree);
      this.Controls.Add(this.checkBox_SendInfoAgree);
      this.Controls.Add(this.button_PrivacyPolicy);
      this.Controls.Add(this.button_TermsOfService);
      this.Controls.Add(this.label_ServiceLisence);
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.Margin = new System.Windows.Forms.Padding(4);
      this.MaximizeBox = false;
      this.MaximumSize = new System.Drawing.Size(738, 528);
      this.MinimumSize = new System.Drawing.Size(738, 528);
      this.Name = "Form_Main";
      this.Text = "MIVOLIX DC Agent for SC-V7000 Utility";
      this.Load += new System.EventHandler(this.Form_Main_Load);
      ((System.ComponentModel.ISupportInitialize)(this.pictureBox_border)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    private System.Windows.Forms.Label label_ServiceLisence;
    private System.Windows.Forms.Button button_TermsOfService;
    private System.Windows.Forms.Button button_PrivacyPolicy;
    private System.Windows.Forms.CheckBox checkBox_SendInfoAgree;
    private System.Windows.Forms.CheckBox checkBox_JobSendAgree;
    private System.Windows.Forms.Label label_AgentTop;
    private System.Windows.Forms.TextBox textBox_AgentKey;
    private System.Windows.Forms.PictureBox pictureBox_border;
    private System.Windows.Forms.Button button_Save;
    private System.Windows.Forms.Label label_AppVersion;
    private System.Windows.Forms.Label label_Top;
  }
}
