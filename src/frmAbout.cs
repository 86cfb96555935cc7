/*
 * A fixed-size About dialog that shows the program name with its owner's version number, a bold
 * Demo-Version line and one OK button that answers both Enter and Escape.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ValreRex.NameChecker
{
	/// <summary>
	/// About dialog: the program's name and version, taken from its owner, and the Demo-Version mark.
	/// </summary>
	public class frmAbout : Form
	{
		private System.Windows.Forms.Label	lblName;
		private System.Windows.Forms.Label	lblDemo;
		private System.Windows.Forms.Button	btOK;

		public frmAbout(frmAutoSARChecker owner)
		{
			InitializeComponent();
			lblName.Text = string.Format("CALVARA Name Checker V{0}", owner.VersionNumber);
		}

		#region Designercode
		private void InitializeComponent()
		{
			this.lblName = new System.Windows.Forms.Label();
			this.lblDemo = new System.Windows.Forms.Label();
			this.btOK = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblName
			// 
			this.lblName.Location = new System.Drawing.Point(16, 16);
			this.lblName.Name = "lblName";
			this.lblName.Size = new System.Drawing.Size(256, 16);
			this.lblName.TabIndex = 0;
			// 
			// lblDemo
			// 
			this.lblDemo.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblDemo.Location = new System.Drawing.Point(16, 40);
			this.lblDemo.Name = "lblDemo";
			this.lblDemo.Size = new System.Drawing.Size(256, 16);
			this.lblDemo.TabIndex = 1;
			this.lblDemo.Text = "Demo-Version";
			// 
			// btOK
			// 
			this.btOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btOK.Location = new System.Drawing.Point(192, 72);
			this.btOK.Name = "btOK";
			this.btOK.Size = new System.Drawing.Size(80, 23);
			this.btOK.TabIndex = 2;
			this.btOK.Text = "&OK";
			// 
			// frmAbout
			// 
			this.AcceptButton = this.btOK;
			this.CancelButton = this.btOK;
			this.ClientSize = new System.Drawing.Size(288, 108);
			this.Controls.Add(this.lblName);
			this.Controls.Add(this.lblDemo);
			this.Controls.Add(this.btOK);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmAbout";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "About";
			this.ResumeLayout(false);
		}
		#endregion
	}
} //namespace ValreRex.NameChecker
