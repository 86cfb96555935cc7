#define SINGLE_CONFIG

using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using System.IO;
using System.Reflection;
using System.Diagnostics;

namespace ValreRex.NameChecker
{
	/// <summary>
	/// Summary description for frmAutoSARChecker.
	/// </summary>
	public class frmAutoSARChecker : Form
	{
#if DEBUG
		private const bool	m_bDemoVersion = true;
#else
		private const bool	m_bDemoVersion = true;
#endif
		private System.ComponentModel.IContainer	components;

		private System.Windows.Forms.Button		btCancel;
		private System.Windows.Forms.Label		label1;
		private	System.Windows.Forms.Label		label3;
		private System.Windows.Forms.TextBox	tbName;
		private	System.Windows.Forms.Label		label4;
		private	System.Windows.Forms.PictureBox pBLEDStatus;
		private System.Windows.Forms.Button btBuildName;
		private System.Windows.Forms.Button btCheckName;
		private System.Windows.Forms.Button btHelp;
		private System.Windows.Forms.MainMenu mainMenu;
		private System.Windows.Forms.ComboBox cbNameBuilder;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Label lblValidByExecption;
		private System.Windows.Forms.Label lblTolerated;

		private System.Windows.Forms.MenuItem mnuConfig;
		private System.Windows.Forms.MenuItem mnuAbout;
		private System.Windows.Forms.MenuItem mnuExtra;
		private System.Windows.Forms.MenuItem mnuHelp;
		private System.Windows.Forms.MenuItem mnuHelpOverview;
		private System.Windows.Forms.MenuItem menuItem1;
		private	System.Windows.Forms.Label		lblDemo;

		private System.Windows.Forms.HelpProvider helpProvider;

		private	CALVARANameCheckerManager			m_NameCheckerManager;
		private string							m_strAppPathHelp;

		private string							m_strXmlDate;

		private int								m_nFunctionCallCounter = 0;

		private	enum LED_States
		{
			Out,
			OK,
			OK_BUT,
			ERROR
		};
		private void SetStatusLED(PictureBox led, LED_States state)
		{

			if (led.Image!=null)
			{
				led.Image.Dispose();
				led.Image = null;
			}
			if (state == LED_States.ERROR)
			{
				Bitmap bmp = new System.Drawing.Bitmap(this.GetType(), "LED red.png");
				led.Image = bmp;
			}
			else if (state == LED_States.OK)
			{
				Bitmap bmp = new System.Drawing.Bitmap(this.GetType(), "LED green.png");
				led.Image = bmp;
			}
			else if (state == LED_States.OK_BUT)
			{
				Bitmap bmp = new System.Drawing.Bitmap(this.GetType(), "LED orange.png");
				led.Image = bmp;
			}
			else
			{
				Bitmap bmp = new System.Drawing.Bitmap(this.GetType(), "LED grey.png");
				led.Image = bmp;
			}
		}


		#region Constructor, Destructor
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}
		#endregion
		#region Designercode
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmAutoSARChecker));
			this.btCancel = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.tbName = new System.Windows.Forms.TextBox();
			this.label4 = new System.Windows.Forms.Label();
			this.pBLEDStatus = new System.Windows.Forms.PictureBox();
			this.btBuildName = new System.Windows.Forms.Button();
			this.btCheckName = new System.Windows.Forms.Button();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.lblValidByExecption = new System.Windows.Forms.Label();
			this.lblDemo = new System.Windows.Forms.Label();
			this.mainMenu = new System.Windows.Forms.MainMenu(this.components);
			this.mnuHelp = new System.Windows.Forms.MenuItem();
			this.mnuHelpOverview = new System.Windows.Forms.MenuItem();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.mnuAbout = new System.Windows.Forms.MenuItem();
			this.mnuConfig = new System.Windows.Forms.MenuItem();
			this.mnuExtra = new System.Windows.Forms.MenuItem();
			this.cbNameBuilder = new System.Windows.Forms.ComboBox();
			this.btHelp = new System.Windows.Forms.Button();
			this.helpProvider = new System.Windows.Forms.HelpProvider();
			this.lblTolerated = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.pBLEDStatus)).BeginInit();
			this.SuspendLayout();
			// 
			// btCancel
			// 
			this.btCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btCancel.Location = new System.Drawing.Point(382, 105);
			this.btCancel.Name = "btCancel";
			this.btCancel.Size = new System.Drawing.Size(80, 23);
			this.btCancel.TabIndex = 7;
			this.btCancel.Text = "&Close";
			this.btCancel.Click += new System.EventHandler(this.btCancel_Click);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 19);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(88, 16);
			this.label1.TabIndex = 0;
			this.label1.Text = "Name Checker:";
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(8, 48);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(88, 16);
			this.label3.TabIndex = 2;
			this.label3.Text = "Name to Check:";
			// 
			// tbName
			// 
			this.tbName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.tbName.BackColor = System.Drawing.SystemColors.Info;
			this.tbName.ForeColor = System.Drawing.SystemColors.Highlight;
			this.helpProvider.SetHelpKeyword(this.tbName, "");
			this.helpProvider.SetHelpString(this.tbName, "Enter the name to check");
			this.tbName.Location = new System.Drawing.Point(96, 44);
			this.tbName.Name = "tbName";
			this.helpProvider.SetShowHelp(this.tbName, false);
			this.tbName.Size = new System.Drawing.Size(448, 20);
			this.tbName.TabIndex = 3;
			this.tbName.TextChanged += new System.EventHandler(this.tbName_TextChanged);
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(8, 80);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(80, 16);
			this.label4.TabIndex = 4;
			this.label4.Text = "Check Result:";
			// 
			// pBLEDStatus
			// 
			this.pBLEDStatus.Location = new System.Drawing.Point(96, 76);
			this.pBLEDStatus.Name = "pBLEDStatus";
			this.pBLEDStatus.Size = new System.Drawing.Size(24, 24);
			this.pBLEDStatus.TabIndex = 15;
			this.pBLEDStatus.TabStop = false;
			// 
			// btBuildName
			// 
			this.btBuildName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btBuildName.Location = new System.Drawing.Point(206, 105);
			this.btBuildName.Name = "btBuildName";
			this.btBuildName.Size = new System.Drawing.Size(80, 23);
			this.btBuildName.TabIndex = 5;
			this.btBuildName.Text = "Build Name";
			this.btBuildName.Click += new System.EventHandler(this.btBuildName_Click);
			// 
			// btCheckName
			// 
			this.btCheckName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btCheckName.Location = new System.Drawing.Point(294, 105);
			this.btCheckName.Name = "btCheckName";
			this.btCheckName.Size = new System.Drawing.Size(80, 23);
			this.btCheckName.TabIndex = 6;
			this.btCheckName.Text = "Check Name";
			this.btCheckName.Click += new System.EventHandler(this.btCheckName_Click);
			// 
			// groupBox1
			// 
			this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.groupBox1.Location = new System.Drawing.Point(8, 0);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(544, 8);
			this.groupBox1.TabIndex = 16;
			this.groupBox1.TabStop = false;
			// 
			// lblValidByExecption
			// 
			this.lblValidByExecption.Location = new System.Drawing.Point(128, 80);
			this.lblValidByExecption.Name = "lblValidByExecption";
			this.lblValidByExecption.Size = new System.Drawing.Size(120, 16);
			this.lblValidByExecption.TabIndex = 17;
			this.lblValidByExecption.Text = "(valid by exception)";
			this.lblValidByExecption.Visible = false;
			// 
			// lblDemo
			// 
			this.lblDemo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.lblDemo.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblDemo.Location = new System.Drawing.Point(8, 129);
			this.lblDemo.Name = "lblDemo";
			this.lblDemo.Size = new System.Drawing.Size(256, 16);
			this.lblDemo.TabIndex = 18;
			this.lblDemo.Text = "Demo-Version";
			this.lblDemo.Visible = false;
			// 
			// mainMenu
			// 
			this.mainMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					 this.mnuHelp});
			// 
			// mnuHelp
			// 
			this.mnuHelp.Index = 0;
			this.mnuHelp.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					this.mnuHelpOverview,
																					this.menuItem1,
																					this.mnuAbout});
			this.mnuHelp.Text = "Help";
			// 
			// mnuHelpOverview
			// 
			this.mnuHelpOverview.Index = 0;
			this.mnuHelpOverview.Text = "Overview...";
			this.mnuHelpOverview.Click += new System.EventHandler(this.mnuHelpOverview_Click);
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 1;
			this.menuItem1.Text = "-";
			// 
			// mnuAbout
			// 
			this.mnuAbout.Index = 2;
			this.mnuAbout.Text = "About";
			this.mnuAbout.Click += new System.EventHandler(this.mnuAbout_Click);
			// 
			// mnuConfig
			// 
			this.mnuConfig.Index = -1;
			this.mnuConfig.Text = "";
			// 
			// mnuExtra
			// 
			this.mnuExtra.Index = -1;
			this.mnuExtra.Text = "";
			// 
			// cbNameBuilder
			// 
			this.cbNameBuilder.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbNameBuilder.Location = new System.Drawing.Point(96, 16);
			this.cbNameBuilder.Name = "cbNameBuilder";
			this.cbNameBuilder.Size = new System.Drawing.Size(208, 21);
			this.cbNameBuilder.TabIndex = 1;
			this.cbNameBuilder.Sorted = true;
			this.cbNameBuilder.SelectedIndexChanged += new System.EventHandler(this.cbNameBuilder_SelectedIndexChanged);
			// 
			// btHelp
			// 
			this.btHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btHelp.Location = new System.Drawing.Point(468, 105);
			this.btHelp.Name = "btHelp";
			this.btHelp.Size = new System.Drawing.Size(75, 23);
			this.btHelp.TabIndex = 8;
			this.btHelp.Text = "&Help";
			this.btHelp.Click += new System.EventHandler(this.btHelp_Click);
			// 
			// lblTolerated
			// 
			this.lblTolerated.AutoSize = true;
			this.lblTolerated.Location = new System.Drawing.Point(128, 80);
			this.lblTolerated.Name = "lblTolerated";
			this.lblTolerated.Size = new System.Drawing.Size(54, 13);
			this.lblTolerated.TabIndex = 19;
			this.lblTolerated.Text = "(tolerated)";
			this.lblTolerated.Visible = false;
			// 
			// frmAutoSARChecker
			// 
			this.AcceptButton = this.btCheckName;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btCancel;
			this.ClientSize = new System.Drawing.Size(560, 173);
			this.Controls.Add(this.lblTolerated);
			this.Controls.Add(this.btHelp);
			this.Controls.Add(this.lblValidByExecption);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.cbNameBuilder);
			this.Controls.Add(this.btCheckName);
			this.Controls.Add(this.btBuildName);
			this.Controls.Add(this.pBLEDStatus);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.tbName);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.btCancel);
			this.Controls.Add(this.lblDemo);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.KeyPreview = true;
			this.MaximumSize = new System.Drawing.Size(1200, 207);
			this.Menu = this.mainMenu;
			this.MinimumSize = new System.Drawing.Size(460, 207);
			this.Name = "frmAutoSARChecker";
			this.helpProvider.SetShowHelp(this, true);
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.Text = "ValreRex! -AUTOSAR  Name Builder / Checker";
			((System.ComponentModel.ISupportInitialize)(this.pBLEDStatus)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		#region Constructor, Destructor, OnLoad
		public frmAutoSARChecker()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			
			m_NameCheckerManager = new CALVARANameCheckerManager();

			m_NameCheckerManager.DefaultNameChecker = "AUTOSAR";

			m_strAppPathHelp = Assembly.GetExecutingAssembly().Location;
			m_strAppPathHelp = Path.GetDirectoryName(m_strAppPathHelp);
			m_strAppPathHelp += @"\CALVARANameChecker.chm";
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad (e);

			this.Text += string.Format(" V{0}", VersionNumber);

			InitializeNameCheckerManager();

			if (m_strXmlDate != null && m_strXmlDate.Length > 0)
			{
				this.Text += string.Format(" - Xml Creation: {0}", m_strXmlDate);
			}

			SetStatusLED(pBLEDStatus, LED_States.Out);

			lblDemo.Visible = true;
			mnuExtra.Visible = false;

			btCheckName.Enabled = false;

			btBuildName.Top = 109;
			btCheckName.Top = 109;
			btCancel.Top = 109;
			btHelp.Top = 109;
		}


		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown (e);

			if (e.KeyCode == Keys.F1)
			{
				btHelp_Click(null, null);
			}
		}
		private void InitializeNameCheckerManager()
		{
			try
			{
				StreamReader configStream = new StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream("ValreRex.NameChecker.CALVARANameChecker.config"));

				XmlDocument	doc = new System.Xml.XmlDocument();
				using (configStream)
					doc.Load(configStream);

				VITXML calvaraXML = new VITXML(doc);
				m_strXmlDate = calvaraXML.GetAttribute(null, "VersionInfo", "CreationDate");

				IVITPatternAccess accessPattern;
				IVITCatalogAccess accessCatalog;

				accessPattern = CALVARAXmlAccess.CreatePatternAccess(doc);
				accessCatalog = CALVARAXmlAccess.CreateCatalogAccess(doc);

				if (accessPattern!=null && accessCatalog!=null && m_NameCheckerManager.InitNameChecker(accessPattern, accessCatalog))
				{
					foreach (CALVARANameChecker calvaraNameChecker in m_NameCheckerManager.NameCheckers)
					{
						string strListItem = string.Format("{0} {1}",
															calvaraNameChecker.NameOfNameChecker,
															calvaraNameChecker.Version);
						cbNameBuilder.Items.Add(strListItem);
					}
				}
				doc = null;
				GC.Collect();
			}
			catch (Exception e)
			{
				MessageBox.Show(this, "Loading XML Configuration failed!\nReason: " + e.Message, "CALVARA AutoSARChecker",
								MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			if (cbNameBuilder.Items.Count > 0)
			{
				int nIndex = cbNameBuilder.FindString(m_NameCheckerManager.DefaultNameChecker);
				if (nIndex != -1)
				{
					cbNameBuilder.SelectedIndex = nIndex;
				}
				else
				{
					cbNameBuilder.SelectedIndex = 0;
				}
			}
			else
			{
				btBuildName.Enabled = false;
				btCheckName.Enabled = false;
			}
		}


		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main() 
		{
			Application.EnableVisualStyles();
			Application.Run(new frmAutoSARChecker());
		}
		#endregion

		public string VersionNumber
		{
			get
			{
				FileVersionInfo fvi = FileVersionInfo.GetVersionInfo(System.Reflection.Assembly.GetExecutingAssembly().Location);
				return string.Concat(fvi.FileMajorPart, ".", fvi.FileMinorPart, ".", fvi.FileBuildPart);
			}
		}

		#region EventHandler

		private void cbNameBuilder_SelectedIndexChanged(object sender, EventArgs e)
		{
			m_NameCheckerManager.DefaultNameChecker = cbNameBuilder.Text;
			SetStatusLED(pBLEDStatus, LED_States.Out);
			lblValidByExecption.Visible = false;
			lblTolerated.Visible = false;
		}
		#endregion

		#region funktions
		private void _DisplayResult(E_RESULT eResult)
		{
			if (eResult == E_RESULT.VALID_BY_EXCEPTION)
			{
				SetStatusLED(pBLEDStatus, LED_States.OK_BUT);
				lblValidByExecption.Visible = true;
				lblTolerated.Visible = false;
			}
			else if (eResult == E_RESULT.TOLERATED)
			{
				SetStatusLED(pBLEDStatus, LED_States.OK_BUT);
				lblValidByExecption.Visible = false;
				lblTolerated.Visible = true;
			}
			else
			{
				bool bInvalid = eResult == E_RESULT.NOT_VALID || eResult == E_RESULT.CANCEL_ALL;
				SetStatusLED(pBLEDStatus, bInvalid ? LED_States.ERROR : LED_States.OK);
				lblValidByExecption.Visible = false;
				lblTolerated.Visible = false;
			}
		}
		#endregion

		#region button event-handler

		private void btBuildName_Click(object sender, EventArgs e)
		{
			m_nFunctionCallCounter++;
			if (m_nFunctionCallCounter > 3)
			{
				m_nFunctionCallCounter = 0;
				mnuAbout_Click(null, null);
				return;
			}

			string		strName = tbName.Text.Trim();
			E_TYPE		eType = E_TYPE.DO_TYPE_NO;

			bool bBuilt = m_NameCheckerManager.BuildName(strName, out strName, ref eType);

			if (cbNameBuilder.Items.Count > 0)
			{
				int nIndex = cbNameBuilder.FindString(m_NameCheckerManager.DefaultNameChecker);
				if (nIndex != -1)
				{
					cbNameBuilder.SelectedIndex = nIndex;
				}
				else
				{
					cbNameBuilder.SelectedIndex = 0;
				}
			}

			if (bBuilt)
			{
				tbName.Text = strName;
				CALVARANameChecker calvaraNameChecker = (CALVARANameChecker)m_NameCheckerManager.NameCheckers[m_NameCheckerManager.DefaultNameChecker];

				string strLongName, strErrorMsg;
				E_RESULT eResult;
				eResult = calvaraNameChecker.CheckName(strName, out strName, out strLongName, E_TYPE.DO_TYPE_NO, out strErrorMsg, true, true);
				_DisplayResult(eResult);
			}

		}



		private void btCheckName_Click(object sender, EventArgs e)
		{
			m_nFunctionCallCounter++;
			if (m_nFunctionCallCounter > 3)
			{
				m_nFunctionCallCounter = 0;
				mnuAbout_Click(null, null);
				return;
			}

			string		strName = tbName.Text.Trim();
			CALVARANameChecker calvaraNameChecker = (CALVARANameChecker)m_NameCheckerManager.NameCheckers[m_NameCheckerManager.DefaultNameChecker];

			if (calvaraNameChecker == null)
			{
				return;
			}

			string strErrorMsg;
			string strLongName;
			E_RESULT eResult = calvaraNameChecker.CheckName(strName, out strName, out strLongName, E_TYPE.DO_TYPE_NO, out strErrorMsg, bSilentOnSuccess:false, bSilentOnError:false);
			tbName.Text = strName;

			int nIndex = cbNameBuilder.FindString(m_NameCheckerManager.DefaultNameChecker);
			if (nIndex != -1)
			{
				cbNameBuilder.SelectedIndex = nIndex;
			}
			else
			{
				cbNameBuilder.SelectedIndex = 0;
			}
			_DisplayResult(eResult);
		}

	
		private void btCancel_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}
		#endregion
		private void btHelp_Click(object sender, EventArgs e)
		{
			Help.ShowHelp(this, m_strAppPathHelp, @"CALVARANameChecker\ValreRex_Name_Builder_Checker.htm");
		}
		private void mnuHelpOverview_Click(object sender, System.EventArgs e)
		{
			Help.ShowHelp(this, m_strAppPathHelp, @"CALVARANameChecker\CALVARANameChecker.htm");
		}
		private void tbName_TextChanged(object sender, EventArgs e)
		{
			SetStatusLED(pBLEDStatus, LED_States.Out);
			lblValidByExecption.Visible = false;
			lblTolerated.Visible = false;
			if (tbName.Text.Length>0)
			{
				btCheckName.Enabled = true;
			}
			else
			{
				btCheckName.Enabled = false;
			}
		}

		private void mnuAbout_Click(object sender, System.EventArgs e)
		{
			frmAbout dlg = new frmAbout(this);
			dlg.ShowDialog();
			dlg.Dispose();
		}
	}
} //namespace ValreRex.NameChecker
