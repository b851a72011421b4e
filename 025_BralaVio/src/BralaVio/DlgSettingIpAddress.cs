/*
 * A fixed dialog that takes an IPv4 address typed into an IPAddressBox and hands it to the caller
 * through two public fields. The constructor builds the designer controls, docks the address box
 * into the panel, and then takes the title, label and button texts and button positions from the
 * CLanguage object. OK checks the four octets in order, building a dotted string, and closes the
 * dialog only when all four are 0 to 255. The caller reads Set_IpAddress only when
 * Set_IpAddress_flag is true.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using LanguageXML;


namespace BralaVio
{
    public class DlgSettingIpAddress : Form
    {

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button m_BtnOk;
        private System.Windows.Forms.Label m_LblSettingIpAddress;
        private System.Windows.Forms.Panel m_PnlSettingIpAddress;
        private System.Windows.Forms.Button m_BtnCancel;

        private BralaVio.CustomCtrl.IPAddressBox m_TxtIpBox;
		
		/// <summary>
		/// Set to null on each OK click. When an octet fails, it keeps the prefix built so far,
		/// such as "10.0.", so it is meaningful only when the flag is true.
		/// </summary>
		public string Set_IpAddress = null;
		/// <summary>
		/// True only after an OK click in which all four octets passed. The constructor and every
		/// failed octet reset it to false, and Cancel leaves it unchanged.
		/// </summary>
		public bool   Set_IpAddress_flag = false;
		
        LanguageXML.CLanguage cLanguage;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    
        #region Windows Form デザイナで生成されたコード
        private void InitializeComponent()
        {
            this.m_BtnOk = new System.Windows.Forms.Button();
            this.m_LblSettingIpAddress = new System.Windows.Forms.Label();
            this.m_PnlSettingIpAddress = new System.Windows.Forms.Panel();
            this.m_BtnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // m_BtnOk
            // 
            this.m_BtnOk.Location = new System.Drawing.Point(146, 54);
            this.m_BtnOk.Name = "m_BtnOk";
            this.m_BtnOk.Size = new System.Drawing.Size(75, 26);
            this.m_BtnOk.TabIndex = 1;
            this.m_BtnOk.Text = "登録";
            this.m_BtnOk.UseVisualStyleBackColor = true;
            this.m_BtnOk.Click += new System.EventHandler(this.m_BtnOk_Click);
            // 
            // m_LblSettingIpAddress
            // 
            this.m_LblSettingIpAddress.AutoSize = true;
            this.m_LblSettingIpAddress.Location = new System.Drawing.Point(13, 13);
            this.m_LblSettingIpAddress.Name = "m_LblSettingIpAddress";
            this.m_LblSettingIpAddress.Size = new System.Drawing.Size(99, 12);
            this.m_LblSettingIpAddress.TabIndex = 1;
            this.m_LblSettingIpAddress.Text = "検索対象IPアドレス";
            // 
            // m_PnlSettingIpAddress
            // 
            this.m_PnlSettingIpAddress.Location = new System.Drawing.Point(47, 28);
            this.m_PnlSettingIpAddress.Name = "m_PnlSettingIpAddress";
            this.m_PnlSettingIpAddress.Size = new System.Drawing.Size(174, 22);
            this.m_PnlSettingIpAddress.TabIndex = 0;
            // 
            // m_BtnCancel
            // 
            this.m_BtnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_BtnCancel.Location = new System.Drawing.Point(227, 54);
            this.m_BtnCancel.Name = "m_BtnCancel";
            this.m_BtnCancel.Size = new System.Drawing.Size(75, 26);
            this.m_BtnCancel.TabIndex = 2;
            this.m_BtnCancel.Text = "閉じる";
            this.m_BtnCancel.UseVisualStyleBackColor = true;
            this.m_BtnCancel.Click += new System.EventHandler(this.m_BtnCancel_Click);
            // 
            // DlgSettingIpAddress
            // 
            this.AcceptButton = this.m_BtnOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.m_BtnCancel;
            this.ClientSize = new System.Drawing.Size(325, 92);
            this.Controls.Add(this.m_BtnCancel);
            this.Controls.Add(this.m_PnlSettingIpAddress);
            this.Controls.Add(this.m_LblSettingIpAddress);
            this.Controls.Add(this.m_BtnOk);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.ImeMode = System.Windows.Forms.ImeMode.Disable;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgSettingIpAddress";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "検索対象IPアドレスの設定";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion


		public DlgSettingIpAddress(LanguageXML.CLanguage m_cLanguage)
		{
			cLanguage = m_cLanguage;
		    InitializeComponent();
			
			// The address box is created outside InitializeComponent, so layout is suspended while
			// it is added and while the buttons are moved.
			this.SuspendLayout();
	        // 
	        // IPAddressBox1
	        // 
	        this.m_TxtIpBox = new BralaVio.CustomCtrl.IPAddressBox();
	     
	        this.m_TxtIpBox.Name = "IPAddressBox1";
	        this.m_TxtIpBox.Location = new System.Drawing.Point(10, 10);
	        this.m_TxtIpBox.Size = new System.Drawing.Size(174, 22);
	        this.m_TxtIpBox.TabIndex = 10;
			
	        this.Controls.Add(this.m_TxtIpBox);
			
			// A WinForms control has one parent, so adding the box to the panel moves it out of
			// the form's collection. Dock Fill then overrides the location (10,10) and sizes the
			// box to the panel.
			m_PnlSettingIpAddress.Controls.Add(this.m_TxtIpBox);
	        this.m_TxtIpBox.Dock = DockStyle.Fill;

			// タイトル
			 this.Text = cLanguage.GetLangText("Title_SearchIpAddress");
			// XMLの「Label_SearchIpAddress」キーの値を設定
			m_LblSettingIpAddress.Text = cLanguage.GetLangText("Label_SearchIpAddress");
		
			// Reference width and height for the positions in the language file. Top and left are
			// scaled by the form's outer Size over these values. For example, a form 300 wide with
			// left 146 gives 300*146/331 = 132 after integer division. Width and height are
			// applied unscaled.
			int cc = 331;
			int rr = 117;
			
			short no;
			
			int btn_top;
			int btn_left;
			
			// An ID of -1 skips the block, so the designer text and geometry of the button stay in
			// place.
			no = cLanguage.GetLangTextID("Bottun_SearchIpAddress_SetIpAddress");
			
			if(no != -1) {
				btn_top = cLanguage.GetLangRectTopByID(no);
				btn_left = cLanguage.GetLangRectLeftByID(no);
				
				btn_top = (this.Size.Height * btn_top) / rr;  
				btn_left = (this.Size.Width * btn_left) / cc;  
				
				m_BtnOk.Text = cLanguage.GetLangTextByID(no);
				m_BtnOk.Top = btn_top;
				m_BtnOk.Left = btn_left;
				m_BtnOk.Width = (int)cLanguage.GetLangRectWidthByID(no);
				m_BtnOk.Height = (int)cLanguage.GetLangRectHeightByID(no);
				
			}
			
			no = cLanguage.GetLangTextID("Bottun_SearchIpAddress_Close");
			
			if(no != -1) {
				btn_top = cLanguage.GetLangRectTopByID(no);
				btn_left = cLanguage.GetLangRectLeftByID(no);
			
				btn_top = (this.Size.Height * btn_top) / rr;  
				btn_left = (this.Size.Width * btn_left) / cc;  
			
				m_BtnCancel.Text = cLanguage.GetLangTextByID(no);
				m_BtnCancel.Top = btn_top;
				m_BtnCancel.Left = btn_left;
				m_BtnCancel.Width = (int)cLanguage.GetLangRectWidthByID(no);
				m_BtnCancel.Height = (int)cLanguage.GetLangRectHeightByID(no);
				
			}

			this.ResumeLayout(false);
			
		    Set_IpAddress_flag = false;
			
		}
		
		public Point m_Location {
			set {
				Location = value;
			}
		}		
		
        /// <summary>
        /// Checks each octet in order and appends it with a dot after it. The first value outside 0
        /// to 255 shows Msg_Error_06 and returns with the dialog still open. For example,
        /// 192,168,300,1 stops at the third octet and leaves "192.168.".
        /// </summary>
        private void m_BtnOk_Click(object sender, EventArgs e)
        {
			Set_IpAddress = null;
			Set_IpAddress_flag = true;
			
			if((m_TxtIpBox.Ip1_Box_Text <= 255) && (m_TxtIpBox.Ip1_Box_Text >= 0)) {
				Set_IpAddress = Set_IpAddress + m_TxtIpBox.Ip1_Box_Text.ToString() + ".";  
			} else {
				MessageBox.Show(cLanguage.GetLangText("Msg_Error_06"), cLanguage.GetLangText("Msg_Title_Error"),MessageBoxButtons.OK, MessageBoxIcon.Error);	
				Set_IpAddress_flag = false;	
				return;
			}
			
			if((m_TxtIpBox.Ip2_Box_Text <= 255) && (m_TxtIpBox.Ip2_Box_Text >= 0)) {
				Set_IpAddress = Set_IpAddress + m_TxtIpBox.Ip2_Box_Text.ToString() + ".";  
			} else {
				MessageBox.Show(cLanguage.GetLangText("Msg_Error_06"), cLanguage.GetLangText("Msg_Title_Error"),MessageBoxButtons.OK, MessageBoxIcon.Error);	
				Set_IpAddress_flag = false;	
				return;
			}
			
			if((m_TxtIpBox.Ip3_Box_Text <= 255) && (m_TxtIpBox.Ip3_Box_Text >= 0)) {
				Set_IpAddress = Set_IpAddress + m_TxtIpBox.Ip3_Box_Text.ToString() + ".";  
			} else {
				MessageBox.Show(cLanguage.GetLangText("Msg_Error_06"), cLanguage.GetLangText("Msg_Title_Error"),MessageBoxButtons.OK, MessageBoxIcon.Error);	
				Set_IpAddress_flag = false;	
				return;
			}
			
			if((m_TxtIpBox.Ip4_Box_Text <= 255) && (m_TxtIpBox.Ip4_Box_Text >= 0)) {
				// The last octet gets no trailing dot, which gives "a.b.c.d".
				Set_IpAddress = Set_IpAddress + m_TxtIpBox.Ip4_Box_Text.ToString() + "";  
			} else {
				MessageBox.Show(cLanguage.GetLangText("Msg_Error_06"), cLanguage.GetLangText("Msg_Title_Error"),MessageBoxButtons.OK, MessageBoxIcon.Error);	
				Set_IpAddress_flag = false;	
				return;
			}
			
			// The dialog closes only after all four checks pass, so the flag is true at this
			// point.
			Close();
        }

        private void m_BtnCancel_Click(object sender, EventArgs e)
        {
			Close();
        }

    }
		
}
