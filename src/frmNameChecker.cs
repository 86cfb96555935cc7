/*
 * Dialog that shows the result of checking one name against a name pattern and lets the user edit
 * the name, switch checker or pattern, and re-check. OnLoad fills the checker list, which cascades
 * into the pattern list, then derives an initial result from the supplied status elements and asks
 * the checker for an exception when an error is present. Each later check either searches for a
 * matching pattern or keeps a pattern the user picked explicitly, then redraws the list and the
 * status LED. The flag fields gate the combo box handlers against each other during programmatic
 * selection. After the dialog closes, callers read CheckedName, CheckResult, StatusCollection,
 * CancelAll and IgnoreAll.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;
using System.IO;
using System.Runtime.InteropServices;

namespace ValreRex.NameChecker
{
	[ComVisible(false)]
	public class frmNameChecker : System.Windows.Forms.Form
	{
        /// <summary>
        /// Each value selects one embedded image in SetStatusLED; Out is shown whenever the name
        /// text changes and no result is current.
        /// </summary>
        private enum LED_States
		{
			Out = 0,
			OK = 1,
			OK_BUT = 2,
            ERROR = 3
		}

		// This is the container for the designer.
		private System.ComponentModel.IContainer components = null;
		// Labels
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.PictureBox pBLEDStatus;
        
        // Buttons
		private System.Windows.Forms.Button btHelp;
		private System.Windows.Forms.ComboBox cbNameBuilder;
		private System.Windows.Forms.ComboBox cbPattern;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Button btStartCheck;
		private System.Windows.Forms.Button btCancel;
		private System.Windows.Forms.Button btCancelAll;
		private System.Windows.Forms.TextBox tbName;
		private System.Windows.Forms.Button btOK;
		private System.Windows.Forms.ListView lvResult;
		private System.Windows.Forms.ImageList imageListResult;
		private System.Windows.Forms.ToolTip toolTipResult;

		/// <summary>
		/// The manager may be null; in that case only the single checker passed in is offered, and
		/// m_NameChecker is never replaced.
		/// </summary>
		private CALVARANameCheckerManager m_NameCheckerManager;
		private CALVARANameChecker m_NameChecker;
		/// <summary>
		/// This is the current pattern; while it is null, no CheckName call happens and OnLoad
		/// leaves the Check button disabled.
		/// </summary>
		private CALVARANamePattern m_NamePattern;
		/// <summary>
		/// This is write-only through Type and is passed to both FindMatchingPattern and CheckName.
		/// </summary>
		private E_TYPE m_eType;
		private E_RESULT m_eResult;

		/// <summary>
		/// After each check this is replaced by the pattern's Status. OnLoad may clear it and
		/// refill it with a single exception element.
		/// </summary>
		private CALVARAStatusElementCollection m_StatusCollection;

		/// <summary>
		/// This is true during OnLoad and while btStartCheck selects a pattern itself. In that
		/// state cbPattern_SelectedIndexChanged only updates the Check button and runs no check.
		/// </summary>
		private bool m_bOnLoad;
		/// <summary>
		/// This is true only while a checker change resets the pattern box to index 0, so that
		/// reset does not set m_bForceSelect.
		/// </summary>
		private bool m_bNameCheckerSelectionChanged;
		/// <summary>
		/// When true, btStartCheck keeps the user-picked pattern instead of searching for a
		/// matching one.
		/// </summary>
		private bool m_bForceSelect;
		/// <summary>
		/// DrawStatus rebuilds this from the displayed elements; btOK_Click reads it to decide the
		/// dialog result.
		/// </summary>
		private bool m_bError;
		private bool m_bCancelAll;
		private bool m_bIgnoreAll;
        private Label lblValidByExecption;
        private Label lblTolerated;
        private Button btIgnoreAll;

		//--------------------------------------------------------------
		protected override void Dispose( bool disposing )
		{
			if( disposing )
				if(components != null)
				  components.Dispose();

			base.Dispose( disposing );
		}

		//--------------------------------------------------------------
		#region WINDOWS Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmNameChecker));
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.btHelp = new System.Windows.Forms.Button();
            this.btCancel = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.pBLEDStatus = new System.Windows.Forms.PictureBox();
            this.label6 = new System.Windows.Forms.Label();
            this.btStartCheck = new System.Windows.Forms.Button();
            this.btCancelAll = new System.Windows.Forms.Button();
            this.tbName = new System.Windows.Forms.TextBox();
            this.btOK = new System.Windows.Forms.Button();
            this.cbNameBuilder = new System.Windows.Forms.ComboBox();
            this.cbPattern = new System.Windows.Forms.ComboBox();
            this.lvResult = new System.Windows.Forms.ListView();
            this.imageListResult = new System.Windows.Forms.ImageList(this.components);
            this.toolTipResult = new System.Windows.Forms.ToolTip(this.components);
            this.lblValidByExecption = new System.Windows.Forms.Label();
            this.lblTolerated = new System.Windows.Forms.Label();
            this.btIgnoreAll = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.pBLEDStatus)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(8, 11);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(88, 16);
            this.label1.TabIndex = 0;
            this.label1.Text = "Name Checker:";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(8, 107);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(88, 16);
            this.label2.TabIndex = 8;
            this.label2.Text = "Check Details:";
            // 
            // btHelp
            // 
            this.btHelp.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right))));
            this.btHelp.Location = new System.Drawing.Point(520, 400);
            this.btHelp.Name = "btHelp";
            this.btHelp.Size = new System.Drawing.Size(75, 23);
            this.btHelp.TabIndex = 13;
            this.btHelp.Text = "&Help";
            this.btHelp.Click += new System.EventHandler(this.btHelp_Click);
            // 
            // btCancel
            // 
            this.btCancel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right))));
            this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btCancel.Location = new System.Drawing.Point(344, 400);
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new System.Drawing.Size(75, 23);
            this.btCancel.TabIndex = 11;
            this.btCancel.Text = "&Cancel";
            this.btCancel.Click += new System.EventHandler(this.btCancel_Click);
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(8, 43);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(88, 16);
            this.label3.TabIndex = 4;
            this.label3.Text = "Checked Name:";
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(8, 75);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(80, 16);
            this.label4.TabIndex = 6;
            this.label4.Text = "Check Result:";
            // 
            // pBLEDStatus
            // 
            this.pBLEDStatus.Location = new System.Drawing.Point(96, 72);
            this.pBLEDStatus.Name = "pBLEDStatus";
            this.pBLEDStatus.Size = new System.Drawing.Size(24, 24);
            this.pBLEDStatus.TabIndex = 9;
            this.pBLEDStatus.TabStop = false;
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(344, 11);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(48, 16);
            this.label6.TabIndex = 2;
            this.label6.Text = "Pattern:";
            // 
            // btStartCheck
            // 
            this.btStartCheck.Location = new System.Drawing.Point(229, 72);
            this.btStartCheck.Name = "btStartCheck";
            this.btStartCheck.Size = new System.Drawing.Size(75, 23);
            this.btStartCheck.TabIndex = 7;
            this.btStartCheck.Text = "Ch&eck";
            this.btStartCheck.Click += new System.EventHandler(this.btStartCheck_Click);
            // 
            // btCancelAll
            // 
            this.btCancelAll.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right))));
            this.btCancelAll.Location = new System.Drawing.Point(432, 400);
            this.btCancelAll.Name = "btCancelAll";
            this.btCancelAll.Size = new System.Drawing.Size(75, 23);
            this.btCancelAll.TabIndex = 12;
            this.btCancelAll.Text = "Cancel &All";
            this.btCancelAll.Click += new System.EventHandler(this.btCancelAll_Click);
            // 
            // tbName
            // 
            this.tbName.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right))));
            this.tbName.BackColor = System.Drawing.SystemColors.Info;
            this.tbName.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tbName.ForeColor = System.Drawing.SystemColors.Highlight;
            this.tbName.Location = new System.Drawing.Point(96, 40);
            this.tbName.Name = "tbName";
            this.tbName.Size = new System.Drawing.Size(504, 21);
            this.tbName.TabIndex = 5;
            this.tbName.Text = "textBox1";
            this.tbName.TextChanged += new System.EventHandler(this.tbName_TextChanged);
            // 
            // btOK
            // 
            this.btOK.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right))));
            this.btOK.Location = new System.Drawing.Point(256, 400);
            this.btOK.Name = "btOK";
            this.btOK.Size = new System.Drawing.Size(75, 23);
            this.btOK.TabIndex = 10;
            this.btOK.Text = "&OK";
            this.btOK.Click += new System.EventHandler(this.btOK_Click);
            // 
            // cbNameBuilder
            // 
            this.cbNameBuilder.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbNameBuilder.Location = new System.Drawing.Point(96, 8);
            this.cbNameBuilder.Name = "cbNameBuilder";
            this.cbNameBuilder.Size = new System.Drawing.Size(208, 21);
            this.cbNameBuilder.TabIndex = 1;
            this.cbNameBuilder.Sorted = true;
            this.cbNameBuilder.SelectedIndexChanged += new System.EventHandler(this.cbNameBuilder_SelectedIndexChanged);
            // 
            // cbPattern
            // 
            this.cbPattern.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right))));
            this.cbPattern.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbPattern.Location = new System.Drawing.Point(392, 8);
            this.cbPattern.Name = "cbPattern";
            this.cbPattern.Size = new System.Drawing.Size(208, 21);
            this.cbPattern.TabIndex = 3;
            this.cbPattern.SelectedIndexChanged += new System.EventHandler(this.cbPattern_SelectedIndexChanged);
            // 
            // lvResult
            // 
            this.lvResult.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lvResult.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lvResult.FullRowSelect = true;
            this.lvResult.Location = new System.Drawing.Point(8, 128);
            this.lvResult.MultiSelect = false;
            this.lvResult.Name = "lvResult";
            this.lvResult.ShowItemToolTips = true;
            this.lvResult.Size = new System.Drawing.Size(592, 264);
            this.lvResult.SmallImageList = this.imageListResult;
            this.lvResult.TabIndex = 9;
            this.lvResult.UseCompatibleStateImageBehavior = false;
            this.lvResult.View = System.Windows.Forms.View.Details;
            // 
            // imageListResult
            // 
            this.imageListResult.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListResult.ImageStream")));
            this.imageListResult.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListResult.Images.SetKeyName(0, "");
            this.imageListResult.Images.SetKeyName(1, "LED orange.bmp");
            this.imageListResult.Images.SetKeyName(2, "");
            // 
            // lblValidByExecption
            // 
            this.lblValidByExecption.AutoSize = true;
            this.lblValidByExecption.Location = new System.Drawing.Point(126, 77);
            this.lblValidByExecption.Name = "lblValidByExecption";
            this.lblValidByExecption.Size = new System.Drawing.Size(98, 13);
            this.lblValidByExecption.TabIndex = 18;
            this.lblValidByExecption.Text = "(valid by exception)";
            this.lblValidByExecption.Visible = false;
            // 
            // lblTolerated
            // 
            this.lblTolerated.AutoSize = true;
            this.lblTolerated.Location = new System.Drawing.Point(126, 77);
            this.lblTolerated.Name = "lblTolerated";
            this.lblTolerated.Size = new System.Drawing.Size(54, 13);
            this.lblTolerated.TabIndex = 20;
            this.lblTolerated.Text = "(tolerated)";
            this.lblTolerated.Visible = false;
            // 
            // btIgnoreAll
            // 
            this.btIgnoreAll.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left))));
            this.btIgnoreAll.Location = new System.Drawing.Point(8, 400);
            this.btIgnoreAll.Name = "btIgnoreAll";
            this.btIgnoreAll.Size = new System.Drawing.Size(75, 23);
            this.btIgnoreAll.TabIndex = 21;
            this.btIgnoreAll.Text = "Ignore All";
            this.btIgnoreAll.UseVisualStyleBackColor = true;
            this.btIgnoreAll.Click += new System.EventHandler(this.btIgnoreAll_Click);
            // 
            // frmNameChecker
            // 
            this.AcceptButton = this.btOK;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.btCancel;
            this.ClientSize = new System.Drawing.Size(608, 437);
            this.Controls.Add(this.btIgnoreAll);
            this.Controls.Add(this.lblTolerated);
            this.Controls.Add(this.lblValidByExecption);
            this.Controls.Add(this.lvResult);
            this.Controls.Add(this.btOK);
            this.Controls.Add(this.tbName);
            this.Controls.Add(this.btCancelAll);
            this.Controls.Add(this.btStartCheck);
            this.Controls.Add(this.cbPattern);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.cbNameBuilder);
            this.Controls.Add(this.pBLEDStatus);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.btHelp);
            this.Controls.Add(this.btCancel);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.MinimumSize = new System.Drawing.Size(616, 400);
            this.Name = "frmNameChecker";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "CALVARA Name Checker Result";
            ((System.ComponentModel.ISupportInitialize)(this.pBLEDStatus)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
		#endregion

        //--------------------------------------------------------------
		public frmNameChecker( CALVARANameCheckerManager manager, CALVARANameChecker nameChecker,
			CALVARANamePattern namePattern, CALVARAStatusElementCollection StatusCollection)
		{
			InitializeComponent();

            m_NameCheckerManager = manager;
			m_NameChecker = nameChecker;
			m_NamePattern = namePattern;
            // The && short-circuits, so a null manager simply hides Ignore All.
            btIgnoreAll.Visible = m_NameCheckerManager != null && m_NameCheckerManager.AllowInvalidNames && m_NameCheckerManager.EnableIgnore4All;
            m_StatusCollection = StatusCollection;
		}

        //--------------------------------------------------------------
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad( e );
			
			// Raised before any combo selection below, so the cascading SelectedIndexChanged
			// handlers do not run checks while the form is loading.
			m_bOnLoad = true;

			if( m_NameCheckerManager != null )
			{
				// The displayed text "Name Version" (for example "Std 1.0") is later used verbatim
				// as the NameCheckers key in cbNameBuilder_SelectedIndexChanged.
				foreach(CALVARANameChecker nameChecker in m_NameCheckerManager.NameCheckers )
				{
					string strToAdd = String.Format( "{0} {1}",
						nameChecker.NameOfNameChecker, nameChecker.Version );
					cbNameBuilder.Items.Add( strToAdd );
				}
			}
			else
			{
				string strToAdd = String.Format( "{0} {1}",
					m_NameChecker.NameOfNameChecker, m_NameChecker.Version );
				cbNameBuilder.Items.Add( strToAdd );
			}

			// m_NameChecker is dereferenced here even when a manager exists. Setting SelectedIndex
			// fires cbNameBuilder_SelectedIndexChanged, which fills cbPattern, so the pattern
			// lookup below depends on this step running first.
			int index = cbNameBuilder.FindString(  String.Format( "{0} {1}",
				m_NameChecker.NameOfNameChecker, m_NameChecker.Version ) );
			if( index != -1 )
			{
				cbNameBuilder.SelectedIndex = index;
			}
			else
			{
				cbNameBuilder.SelectedIndex = 0;
			}

			if( m_NamePattern != null )
			{
				// FindString matches case-insensitively on a prefix and returns the first hit in
				// list order.
				index = cbPattern.FindString( m_NamePattern.ID );
				if( index != -1 )
				{
					cbPattern.SelectedIndex = index;
				}
				else
				{
					cbPattern.SelectedIndex = 0;
				}
			}

			// The five column shares (3+4+4+3+10) add up to 24 twenty-fourths of the usable width.
			// For example, a usable width of 571 gives 71, 95, 95, 71 and 237 pixels after
			// flooring.
			int width = lvResult.Width - 2 * System.Windows.Forms.SystemInformation.Border3DSize.Width
				- System.Windows.Forms.SystemInformation.VerticalScrollBarWidth;

			lvResult.Columns.Add( "Status", (int)(Math.Floor( (width * 3) / (double)24 )), HorizontalAlignment.Left );
			lvResult.Columns.Add( "Keyword", (int)(Math.Floor( (width * 4) / (double)24 )), HorizontalAlignment.Left );
			lvResult.Columns.Add( "Catalog", (int)(Math.Floor( (width * 4) / (double)24 )), HorizontalAlignment.Left );
			lvResult.Columns.Add( "Delimiter", (int)(Math.Floor( (width * 3) / (double)24 )), HorizontalAlignment.Left );
            lvResult.Columns.Add("Description", (int)(Math.Floor((width * 10) / (double)24)), HorizontalAlignment.Left);

            // The result starts as VALID. Any tolerated element seen before the first error makes
            // it TOLERATED, and the first error stops the scan with m_bError set.
            m_eResult = E_RESULT.VALID;
            foreach (CALVARANamePattern.StatusElement statusElement in m_StatusCollection)
            {
                if (statusElement.Error)
                {
                    m_bError = true;
                    break;
                }
                if (statusElement.Tolerated)
                {
                    m_eResult = E_RESULT.TOLERATED;
                }
            }

            // errors with found name pattern => look for exceptions
            if (m_bError)
            {
                string strDescription;
                // The checker is asked about the current text. On VALID_BY_EXCEPTION, the error
                // list is replaced by one element carrying the returned description; otherwise the
                // result becomes NOT_VALID.
                E_RESULT eResultByExeption = m_NameChecker.ValidByException(CheckedName, out strDescription);
                if (eResultByExeption == E_RESULT.VALID_BY_EXCEPTION)
                {
                    m_eResult = eResultByExeption;
                    m_StatusCollection.Clear();
                    CALVARANamePattern.StatusElement element =
                        new CALVARANamePattern.StatusElement(CheckedName, "Exceptions", strDescription, 0, false);
                    m_StatusCollection.Add(element);
                }
                else
                {
                    m_eResult = E_RESULT.NOT_VALID;
                }
            }

            // DrawStatus recomputes m_bError from whatever the collection now holds.
            DrawStatus(); 
			
			// tbName_TextChanged later enables this button for any non-empty text, regardless of
			// the pattern.
			btStartCheck.Enabled = ( m_NamePattern != null );

			m_bOnLoad = false;
		}

        //--------------------------------------------------------------
		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown( e );
			// KeyPreview is set, so F1 reaches this handler from any focused control; the help
			// handler ignores its null arguments.
			if( e.KeyCode == Keys.F1 )
				btHelp_Click( null, null );
		}

        //--------------------------------------------------------------
		public E_TYPE Type
		{
			set { m_eType = value; }
		}

        //--------------------------------------------------------------
		public String CheckedName
		{
			// This reads the textbox live. After Cancel, Cancel All, Ignore All or a rejected OK,
			// it is an empty string.
			get {return tbName.Text;}
			set {tbName.Text = value;}
		}
        //--------------------------------------------------------------
        public CALVARAStatusElementCollection StatusCollection
        {
            get { return m_StatusCollection; }
        }

        //--------------------------------------------------------------
		public E_RESULT CheckResult
		{
			get {return m_eResult;}
			// OnLoad overwrites any value set before the form loads.
			set {m_eResult = value;}
		}

        //--------------------------------------------------------------
		public bool CancelAll
		{
			get {return m_bCancelAll;}
		}

        //--------------------------------------------------------------
		public bool IgnoreAll
		{
			get { return m_bIgnoreAll; }
		}

        //--------------------------------------------------------------
		private void cbNameBuilder_SelectedIndexChanged(object sender, System.EventArgs e)
		{
            string strNameChecker = cbNameBuilder.Text;
            if (m_NameCheckerManager != null)
            {
                // The combo text serves as the lookup key and is also stored as the manager's
                // default checker.
                m_NameChecker = (CALVARANameChecker)m_NameCheckerManager.NameCheckers[strNameChecker];
                m_NameCheckerManager.DefaultNameChecker = strNameChecker;
            }
			// This rebuilds the pattern list from the now-current checker; clearing the items
			// drops the old selection.
			FillPatternCB();

			// After loading, or during load when a pattern was supplied, the pattern box resets to
			// its first entry. The surrounding flag keeps that reset from counting as an explicit
			// user pick.
			if( !m_bOnLoad || m_NamePattern != null )
			{
				m_bNameCheckerSelectionChanged = true;
				cbPattern.SelectedIndex = 0;
				m_bNameCheckerSelectionChanged = false;
			}
		}

        //--------------------------------------------------------------
		private void cbPattern_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if( !m_bOnLoad )
			{
				// The combo index is used directly into NamePattern; this works because
				// FillPatternCB adds IDs in collection order and cbPattern is not sorted.
				m_NamePattern = m_NameChecker.NamePattern[ cbPattern.SelectedIndex ];
				if( !m_bNameCheckerSelectionChanged )
				{
					// A direct user pick forces the check to use this pattern instead of searching
					// for a matching one.
					m_bForceSelect = true;
				}
				btStartCheck_Click( null, System.EventArgs.Empty );
				m_bForceSelect = false;
			}
			btStartCheck.Enabled = ( m_NamePattern != null );
		}

        //--------------------------------------------------------------
		private void btStartCheck_Click(object sender, System.EventArgs e)
		{
			// If trimming changes the text, tbName_TextChanged fires and clears the display before
			// DrawStatus refills it below.
			tbName.Text = tbName.Text.Trim();

			string strMessage;
			if( m_NameChecker != null && !m_bForceSelect )
			{
				// When a pattern matches the name and type, it becomes current and the pattern
				// combo is moved to it.
				CALVARANamePattern matchingPattern = m_NameChecker.FindMatchingPattern( tbName.Text, m_eType );
				if( matchingPattern != null )
				{
					m_NamePattern = matchingPattern;
				
					int index = cbPattern.FindString( m_NamePattern.ID );
					if( index != -1 )
					{
						// feuere cbPattern_SelectedIndexChanged() nicht ab
						m_bOnLoad = true;
						// The handler still runs but skips its check, which keeps it from
						// re-entering this method.
						cbPattern.SelectedIndex = index;
						m_bOnLoad = false;
					}
				}
			}
			if( m_NamePattern != null )
			{
				// The status collection is replaced by the pattern's Status. With no pattern, the
				// previous result and elements are simply redrawn.
				m_eResult = m_NamePattern.CheckName( tbName.Text, m_eType, out strMessage);
				m_StatusCollection = m_NamePattern.Status;
			}
			DrawStatus();
		}

        //--------------------------------------------------------------
		private void btOK_Click(object sender, System.EventArgs e)
		{
			// The name is re-checked first, so edits made after the last check are counted;
			// DrawStatus sets m_bError.
			btStartCheck_Click( null, null );

			// An error is only accepted when the checker allows invalid names; otherwise the name
			// is cleared and the dialog returns Cancel.
			if( m_bError && !m_NameChecker.AllowInvalidNames )
			{
				tbName.Text = "";
				DialogResult = DialogResult.Cancel;
			}
			else
			{
				DialogResult = DialogResult.OK;
			}
		}

        //--------------------------------------------------------------
		private void btCancel_Click(object sender, System.EventArgs e)
		{
			// btCancel carries DialogResult.Cancel, so the form closes after this handler, leaving
			// CheckedName empty.
			tbName.Text = "";
		}

        //--------------------------------------------------------------
		private void btCancelAll_Click(object sender, System.EventArgs e)
		{
			// Callers read this flag through CancelAll after the dialog closes.
			m_bCancelAll = true;
			tbName.Text = "";
			Close();
		}

        //--------------------------------------------------------------
		private void btIgnoreAll_Click(object sender, System.EventArgs e)
		{
			// Callers read this flag through IgnoreAll; the name is cleared as well.
			m_bIgnoreAll = true;
			tbName.Text = "";
			Close();
		}

        //--------------------------------------------------------------
		private void btHelp_Click(object sender, System.EventArgs e)
		{
			// The help file is expected in the directory of the executing assembly.
			String strHelpPath = Assembly.GetExecutingAssembly().Location;
			strHelpPath = Path.GetDirectoryName(strHelpPath);
			strHelpPath += "\\CALVARANameChecker.chm";
			Help.ShowHelp( this, strHelpPath, "CALVARANameChecker\\CALVARA_Name_Checker_Result.htm" );
		}

        //--------------------------------------------------------------
		private void FillPatternCB()
		{
			// The item order must stay aligned with NamePattern, because
			// cbPattern_SelectedIndexChanged indexes that collection by position.
			cbPattern.Items.Clear();
			
			foreach(CALVARANamePattern namePattern in m_NameChecker.NamePattern )
			{
				cbPattern.Items.Add( namePattern.ID );
			}
		}

        //--------------------------------------------------------------
		private void DrawStatus()
		{
			// This is reset here so it reflects only the elements drawn in this call.
			m_bError = false;
			lvResult.Items.Clear();
			foreach(CALVARANamePattern.StatusElement statusElement in m_StatusCollection )
			{
				ListViewItem lvItem;
				// Image indices refer to imageListResult. Tolerated elements show "obsolete" with
				// image 2 if they are also errors, else 1; an exception result uses 1; otherwise
				// errors use 2 and the rest use 0.
				if (statusElement.Tolerated)
				{
                    lvItem = lvResult.Items.Add("obsolete", (statusElement.Error) ? 2 : 1);
				}
				else if(m_eResult == E_RESULT.VALID_BY_EXCEPTION)
				{
					lvItem = lvResult.Items.Add( "", 1 );
				}
				else
				{
					lvItem = lvResult.Items.Add( "", (statusElement.Error) ? 2 : 0 );
				}
				lvItem.Tag = statusElement; 
				if( statusElement.Error )
				{
					m_bError = true;
				}
                if (statusElement.KeyWord != null)
                {
                    if (statusElement.KeyWordDescription != null && statusElement.KeyWordDescription.Length > 0)
                    {
                        // For example, keyword ABC with description Area is shown as 'ABC' (Area).
                        lvItem.SubItems.Add(String.Format("'{0}' ({1})", statusElement.KeyWord, statusElement.KeyWordDescription));
                    }
                    else
                    {
                        lvItem.SubItems.Add(String.Format("'{0}'", statusElement.KeyWord));
                    }
                }
				else
				{
					lvItem.SubItems.Add( "" );
				}
				if( statusElement.IsCatalog )
				{
					lvItem.SubItems.Add( statusElement.Catalog );
				}
				else
				{
					lvItem.SubItems.Add( "" );
				}
				if( statusElement.Delimiter != null )
				{
					lvItem.SubItems.Add( String.Format("'{0}'", statusElement.Delimiter) );
				}
				else
				{
					lvItem.SubItems.Add( "" );
				}
				// A position of -1 means there is no position; otherwise it is appended, as in
				// "... (at position: 4)".
				if( statusElement.Position != -1 )
				{
					lvItem.SubItems.Add( String.Format( "{0} (at position: {1})",
							statusElement.Description, statusElement.Position ) );
				}
				else
				{
					lvItem.SubItems.Add( statusElement.Description ); 
				}
			}
			// Exception and tolerated results both show the OK_BUT LED and differ only in which
			// label is visible. Any other result shows red if any element is an error, else green.
			if(m_eResult == E_RESULT.VALID_BY_EXCEPTION)
			{
				SetStatusLED(pBLEDStatus, LED_States.OK_BUT);
				lblValidByExecption.Visible = true;
                lblTolerated.Visible = false;
			}
            else if(m_eResult == E_RESULT.TOLERATED)
            {
                SetStatusLED(pBLEDStatus, LED_States.OK_BUT);
                lblValidByExecption.Visible = false;
                lblTolerated.Visible = true;
            }
			else
			{
				SetStatusLED( pBLEDStatus, (m_bError) ? LED_States.ERROR: LED_States.OK );
				lblValidByExecption.Visible = false;
                lblTolerated.Visible = false;
			}
		}

        //--------------------------------------------------------------
		private void SetStatusLED( System.Windows.Forms.PictureBox led, LED_States state )
		{
			// The previous bitmap is disposed before it is replaced, so repeated updates do not
			// keep old images alive.
			if( led.Image != null )
			{
				led.Image.Dispose();
				led.Image = null;
			}

            if (state == LED_States.ERROR)
            {
                // This Bitmap constructor loads an embedded resource named relative to this type's
                // namespace.
                Bitmap imageLED = new System.Drawing.Bitmap(this.GetType(), "Ampel_rot.png");
                led.Image = imageLED;
            }
            else if (state == LED_States.OK)
            {
                Bitmap imageLED = new System.Drawing.Bitmap(this.GetType(), "Ampel_grün.png");
                led.Image = imageLED;
            }
            else if (state == LED_States.OK_BUT)
            {
                Bitmap imageLED = new System.Drawing.Bitmap(this.GetType(), "Ampel_orange.png");
                led.Image = imageLED;
            }
            else
            {
                Bitmap imageLED = new System.Drawing.Bitmap(this.GetType(), "Ampel_grau.png");
                led.Image = imageLED;
            }
		}

        //--------------------------------------------------------------
		private void tbName_TextChanged(object sender, System.EventArgs e)
		{
			// Any edit invalidates the shown result: the LED is greyed, both labels are hidden and
			// the list is cleared. Check is enabled only for non-empty text.
			SetStatusLED( pBLEDStatus, LED_States.Out );
			lblValidByExecption.Visible = false;
            lblTolerated.Visible = false;
            lvResult.Items.Clear();
			if(tbName.Text.Length > 0)
			{
				btStartCheck.Enabled = true;
			}
			else
			{
				btStartCheck.Enabled = false;
			}
		}

	}
}
