/*
 * Numeric IP address entry control built from four three-character text boxes separated by dot
 * labels. InitializeComponent lays them out and the constructor then strips their borders so they
 * read as one field. Each KeyPress handler lets only digits and backspace through, and a typed dot
 * moves focus to the next box. The four Ip*_Box_Text properties parse their box on every read and
 * return 1000 when the text is not a number.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace BralaVio.CustomCtrl
{
    /// <summary>
    /// 拾ΗIP[Xp[Xo̓[U[pRg[Ncă
    /// </summary>
    public class IPAddressBox : System.Windows.Forms.UserControl
    {
        private System.ComponentModel.IContainer components;


        /// <summary>
        /// 㩸޲Ęg_
        /// </summary>
        private System.Windows.Forms.TextBox m_TxtIp1;
        /// <summary>
        /// Ķ:.:_
        /// </summary>
        private System.Windows.Forms.Label label1;
        /// <summary>
        /// Ķ:.:_2
        /// </summary>
        private System.Windows.Forms.Label label2;
        /// <summary>
        /// 㩸޲Ęg_2
        /// </summary>
        private System.Windows.Forms.TextBox m_TxtIp2;
        /// <summary>
        /// 㩸޲Ęg_4
        /// </summary>
        private System.Windows.Forms.TextBox m_TxtIp4;
        /// <summary>
        /// Ķ:.:_4
        /// </summary>
        private System.Windows.Forms.Label label4;
        /// <summary>
        /// 㩸޲Ęg_3
        /// </summary>
        private System.Windows.Forms.TextBox m_TxtIp3;
        /// <summary> 
        /// gpĂ݂\[XNA܂B
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Designer components are released only on an explicit Dispose, not on the finalizer
            // path. The base call runs in both cases and disposes the child boxes and labels.
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region R|[lgƐ
        /// <summary>
        /// Boxes sit at x = 0, 46, 92 and 138, each 36 px wide, with 10 px dot labels at 36, 82 and
        /// 128, so the width totals 174 and matches MinimumSize. Boxes take tab indexes 0, 2, 4 and
        /// 6. Each box starts with the text 0 and gets its KeyPress handler here.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_TxtIp1 = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.m_TxtIp2 = new System.Windows.Forms.TextBox();
            this.m_TxtIp4 = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.m_TxtIp3 = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // m_TxtIp1
            // 
            this.m_TxtIp1.BackColor = System.Drawing.SystemColors.Window;
            this.m_TxtIp1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_TxtIp1.Location = new System.Drawing.Point(0, 4);
            this.m_TxtIp1.MaxLength = 3;
            this.m_TxtIp1.Name = "m_TxtIp1";
            this.m_TxtIp1.Size = new System.Drawing.Size(36, 19);
            this.m_TxtIp1.TabIndex = 0;
            this.m_TxtIp1.Text = "0";
            this.m_TxtIp1.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.m_TxtIp1.WordWrap = false;
            this.m_TxtIp1.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.m_TxtIp1_KeyPress);
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.SystemColors.Window;
            this.label1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label1.Location = new System.Drawing.Point(36, 2);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(10, 19);
            this.label1.TabIndex = 1;
            this.label1.Text = ".";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label2
            // 
            this.label2.BackColor = System.Drawing.SystemColors.Window;
            this.label2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label2.Location = new System.Drawing.Point(82, 2);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(10, 19);
            this.label2.TabIndex = 3;
            this.label2.Text = ".";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // m_TxtIp2
            // 
            this.m_TxtIp2.BackColor = System.Drawing.SystemColors.Window;
            this.m_TxtIp2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_TxtIp2.Location = new System.Drawing.Point(46, 4);
            this.m_TxtIp2.MaxLength = 3;
            this.m_TxtIp2.Name = "m_TxtIp2";
            this.m_TxtIp2.Size = new System.Drawing.Size(36, 19);
            this.m_TxtIp2.TabIndex = 2;
            this.m_TxtIp2.Text = "0";
            this.m_TxtIp2.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.m_TxtIp2.WordWrap = false;
            this.m_TxtIp2.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.m_TxtIp2_KeyPress);
            // 
            // m_TxtIp4
            // 
            this.m_TxtIp4.BackColor = System.Drawing.SystemColors.Window;
            this.m_TxtIp4.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_TxtIp4.Location = new System.Drawing.Point(138, 4);
            this.m_TxtIp4.MaxLength = 3;
            this.m_TxtIp4.Name = "m_TxtIp4";
            this.m_TxtIp4.Size = new System.Drawing.Size(36, 19);
            this.m_TxtIp4.TabIndex = 6;
            this.m_TxtIp4.Text = "0";
            this.m_TxtIp4.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.m_TxtIp4.WordWrap = false;
            this.m_TxtIp4.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.m_TxtIp4_KeyPress);
            // 
            // label4
            // 
            this.label4.BackColor = System.Drawing.SystemColors.Window;
            this.label4.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label4.Location = new System.Drawing.Point(128, 2);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(10, 19);
            this.label4.TabIndex = 5;
            this.label4.Text = ".";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // m_TxtIp3
            // 
            this.m_TxtIp3.BackColor = System.Drawing.SystemColors.Window;
            this.m_TxtIp3.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_TxtIp3.Location = new System.Drawing.Point(92, 4);
            this.m_TxtIp3.MaxLength = 3;
            this.m_TxtIp3.Name = "m_TxtIp3";
            this.m_TxtIp3.Size = new System.Drawing.Size(36, 19);
            this.m_TxtIp3.TabIndex = 4;
            this.m_TxtIp3.Text = "0";
            this.m_TxtIp3.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.m_TxtIp3.WordWrap = false;
            this.m_TxtIp3.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.m_TxtIp3_KeyPress);
            // 
            // IPAddressBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.m_TxtIp4);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.m_TxtIp3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.m_TxtIp2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.m_TxtIp1);
            this.MinimumSize = new System.Drawing.Size(174, 22);
            this.Name = "IPAddressBox";
            this.Size = new System.Drawing.Size(174, 22);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion



        #region RXgN^

        /// <summary>
        /// RXgN^
        /// </summary>
        public IPAddressBox()
        {
            // InitializeComponent must run first so the fields exist. The FixedSingle borders set
            // there are then removed, so only the control's own outer border shows.
            InitializeComponent();
            this.SuspendLayout();

            m_TxtIp1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            label1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            label2.BorderStyle = System.Windows.Forms.BorderStyle.None;
            m_TxtIp2.BorderStyle = System.Windows.Forms.BorderStyle.None;
            m_TxtIp4.BorderStyle = System.Windows.Forms.BorderStyle.None;
            label4.BorderStyle = System.Windows.Forms.BorderStyle.None;
            m_TxtIp3.BorderStyle = System.Windows.Forms.BorderStyle.None;

            this.ResumeLayout(false);
        }
        #endregion

        #region Ep[NGccs̔


        /// <summary>
        /// XgL[̔
        /// </summary>
        /// <param name="character">͕</param>
        /// <returns>U:OK</returns>
        private bool IsInvalidedKey(char character)
        {
            bool ret = false;
            // Returns true, meaning reject, for anything other than '0' to '9' or backspace
            // (0x08). Because of this, '.' is also rejected as text even though the handlers use
            // it to move focus.
            if ((character >= '0' && character <= '9') || (character == 0x08))
            {
                //͕L
            }
            else
            {
                //͕Ȃ

                ret = true;
            }
            return ret;
        }
        #endregion

        #region Ppeit[


        /// <summary>
        /// IP1Ԗꉹ݂̂
        /// </summary>
        public int Ip1_Box_Text
        {
            get{
                try{
                    // int.Parse throws on empty text, for example a box cleared with backspace,
                    // and on anything non-numeric. The catch turns that into 1000, which three
                    // digits cannot produce. A typed 300 comes back as 300 with no range check.
                    int num = int.Parse(m_TxtIp1.Text);
                    return num;
                }
                catch
                {
                    return 1000; // G[IP
                }
            }
        }
        /// <summary>
        /// IP2Ԗꉹ݂̂
        /// </summary>
        public int Ip2_Box_Text
        {
            get {
                try{
                    // Same parse-or-1000 rule as Ip1_Box_Text, applied to the second box.
                    int num = int.Parse(m_TxtIp2.Text);
                    return num;
                }
                catch
                {
                    return 1000; // G[IP
                }               
            }
        }
        /// <summary>
        /// IP3Ԗꉹ݂̂
        /// </summary>
        public int Ip3_Box_Text
        {
            get {
                try{
                    // Same parse-or-1000 rule, applied to the third box.
                    int num = int.Parse(m_TxtIp3.Text);
                    return num;
                }
                catch
                {
                    return 1000; // G[IP
                }               
            }
        }
        /// <summary>
        /// IP4Ԗꉹ݂̂
        /// </summary>
        public int Ip4_Box_Text
        {
            get {
                try{
                    // Same parse-or-1000 rule, applied to the fourth box.
                    int num = int.Parse(m_TxtIp4.Text);
                    return num;
                }
                catch
                {
                    return 1000; // G[IP
                }               
            }
        }
        #endregion

        /// <summary>
        /// KeyPress
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_TxtIp1_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            // Handled is set first, which drops any non-digit including '.'. The check below still
            // sees the key, so a dot moves focus to the second box without inserting a character.
            e.Handled = IsInvalidedKey(e.KeyChar);

            if (e.KeyChar == '.')
            {
                m_TxtIp2.Focus();
            }
        }
        /// <summary>
        /// KeyPress
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_TxtIp2_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            // Same filtering; a dot moves focus on to the third box.
            e.Handled = IsInvalidedKey(e.KeyChar);

            if (e.KeyChar == '.')
            {
                m_TxtIp3.Focus();
            }
        }
        /// <summary>
        /// KeyPress
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_TxtIp3_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            // Same filtering; a dot moves focus on to the fourth box.
            e.Handled = IsInvalidedKey(e.KeyChar);

            if (e.KeyChar == '.')
            {
                m_TxtIp4.Focus();
            }
        }
        /// <summary>
        /// KeyPress
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_TxtIp4_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            // In the last box a dot is only rejected, since there is no next box to move to.
            e.Handled = IsInvalidedKey(e.KeyChar);
        }
    }
}
