/*
 * Lets a user build a name from a selected name checker and pattern. Catalog parts get combo
 * boxes, delimiters get labels, free text gets text boxes, and repeating parts get +/- buttons.
 * Choosing a builder fills the pattern list, and choosing a pattern rebuilds the controls with
 * GenerateBaseControls. If an initial name was given, GenerateNameControls then parses it into
 * extra rows of controls and status entries. Each pattern element owns a ControlCollection, and a
 * control's Top tells which repetition row it belongs to, so LABEL_OFFSET and CONTROL_OFFSET are
 * layout rules shared by parsing, add/remove and GenerateName. Every edit calls GenerateName,
 * which rebuilds m_strName and lblName from control texts row by row. OK checks length and
 * CheckName before closing.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Reflection;

namespace ValreRex.NameChecker
{
	/// <summary>
	/// ComVisible(false) keeps this form out of COM type export.
	/// </summary>
	[ComVisible(false)]
	public class frmNameBuilder : System.Windows.Forms.Form
	{
		/// <summary>
		/// Start time of the current type-ahead search; comboBox_KeyPress compares each keystroke
		/// with it to decide whether m_strSearch is extended or restarted.
		/// </summary>
		DateTime m_dtStart = DateTime.Now;
		/// <summary>
		/// Delimiter labels sit this many pixels below their row's top so their text lines up with
		/// combo and text box text; code subtracts it to get a label's row Y. Half of it places the
		/// overlay label inside each combo.
		/// </summary>
		private const int LABEL_OFFSET = 6;
		/// <summary>
		/// Vertical step from a caption to its controls and between repetition rows; a gap larger
		/// than this between consecutive controls of one element marks the start of a new block.
		/// </summary>
		private const int CONTROL_OFFSET = 24;
		/// <summary>
		/// Win32 combo box message that opens or closes the drop-down list, posted through
		/// PostMessage.
		/// </summary>
		private const int CB_SHOWDROPDOWN = 0x014F;

		/// <summary>
		/// Null when the form was built for a single checker; then the builder list holds only that
		/// checker.
		/// </summary>
		private CALVARANameCheckerManager	m_NameCheckerManager;
		/// <summary>
		/// Set directly by the second constructor or looked up from the manager when a builder is
		/// selected.
		/// </summary>
		private CALVARANameChecker			m_NameChecker;
		private CALVARANamePattern			m_NamePattern;
		/// <summary>
		/// Holds the name passed in until the user edits; GenerateName overwrites it with the name
		/// rebuilt from the controls, and BuiltName returns it.
		/// </summary>
		private string					m_strName;
		private E_TYPE					m_eType;
		/// <summary>
		/// Next tab index to hand out; each Create* helper takes one, and
		/// cbPattern_SelectedIndexChanged resets it to just after lbYPosDummy.
		/// </summary>
		private int						m_nTabIndex;		
		/// <summary>
		/// Status entries collected while parsing the initial name; btStartCheck_Click replaces it
		/// with the pattern's own status list.
		/// </summary>
		private CALVARAStatusElementCollection m_StatusCollection;
		/// <summary>
		/// Controls made by GenerateBaseControls (captions, brackets, buttons, first controls),
		/// kept so RemoveNameBuilderControls can remove them together.
		/// </summary>
		private ArrayList					m_BaseControlCol;
		/// <summary>
		/// Width for generated text boxes, measured once in OnLoad.
		/// </summary>
		private int							m_nTextBoxWidth;
		/// <summary>
		/// Skip info copied from the pattern after a valid or tolerated CheckName;
		/// GenerateNameControls reads it by m_nStackIndex to skip optional or repeated groups.
		/// </summary>
		private ArrayList					m_arrayListSkipInfo;
		/// <summary>
		/// Position in m_arrayListSkipInfo; advanced once for each optional or multiple group
		/// visited while parsing.
		/// </summary>
		private int							m_nStackIndex;
		/// <summary>
		/// Characters typed into a catalog combo within the type-ahead window.
		/// </summary>
		private string						m_strSearch;

		#region Designer Controls

		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label lblName;
		private System.Windows.Forms.Button btHelp;
		private System.Windows.Forms.Button btCancel;
		private System.Windows.Forms.Button btOK;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.ComboBox cbNameBuilder;
		/// <summary>
		/// Hidden label whose Location and TabIndex give the starting point and first tab index for
		/// all generated controls.
		/// </summary>
		private System.Windows.Forms.Label lbYPosDummy;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.ComboBox cbPattern;
		private System.Windows.Forms.Button btStartCheck;
		/// <summary>
		///  Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		/// <summary>
		/// Shows the description of the selected catalog entry on its combo and on the combo's
		/// overlay label.
		/// </summary>
		private System.Windows.Forms.ToolTip toolTip;
		#endregion
		// 
		// First time create the frmNameBuilder for a NameChecker
		//
		public frmNameBuilder(CALVARANameCheckerManager manager, string strName, E_TYPE eType)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// m_NameChecker stays null here; cbNameBuilder_SelectedIndexChanged looks it up from
			// the manager by the selected item text.
			m_NameCheckerManager = manager;
			m_strName			 = strName;
			m_eType				 = eType;
			m_StatusCollection	 = new CALVARAStatusElementCollection();
			m_BaseControlCol	 = new ArrayList();
		}
		// 
		// First time create the frmNameBuilder for a NameChecker
		//
		public frmNameBuilder(CALVARANameChecker nameChecker, string strName, E_TYPE eType)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// With no manager, OnLoad lists only this checker and selects it.
			m_NameChecker		= nameChecker;
			m_strName			= strName;
			m_eType				= eType;
			m_StatusCollection	= new CALVARAStatusElementCollection();
			m_BaseControlCol	= new ArrayList();
		}
		/// <summary>
		/// Used to queue CB_SHOWDROPDOWN to a catalog combo so the list reopens after the current
		/// notification has finished.
		/// </summary>
		[DllImport("user32.dll")]
		private static extern IntPtr PostMessage(IntPtr hWnd, int msg, int wPar, IntPtr lPar);

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only managed components are disposed when called from Dispose(); the finalizer path
			// goes straight to the base class.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmNameBuilder));
			this.btHelp = new System.Windows.Forms.Button();
			this.btCancel = new System.Windows.Forms.Button();
			this.btOK = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.lblName = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.lbYPosDummy = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.btStartCheck = new System.Windows.Forms.Button();
			this.cbNameBuilder = new System.Windows.Forms.ComboBox();
			this.cbPattern = new System.Windows.Forms.ComboBox();
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.SuspendLayout();
			// 
			// btHelp
			// 
			this.btHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btHelp.Location = new System.Drawing.Point(504, 160);
			this.btHelp.Name = "btHelp";
			this.btHelp.Size = new System.Drawing.Size(75, 23);
			this.btHelp.TabIndex = 103;
			this.btHelp.Text = "&Help";
			this.btHelp.Click += new System.EventHandler(this.btHelp_Click);
			// 
			// btCancel
			// 
			this.btCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btCancel.Location = new System.Drawing.Point(328, 160);
			this.btCancel.Name = "btCancel";
			this.btCancel.Size = new System.Drawing.Size(75, 23);
			this.btCancel.TabIndex = 101;
			this.btCancel.Text = "&Cancel";
			// 
			// btOK
			// 
			this.btOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btOK.Location = new System.Drawing.Point(240, 160);
			this.btOK.Name = "btOK";
			this.btOK.Size = new System.Drawing.Size(75, 23);
			this.btOK.TabIndex = 100;
			this.btOK.Text = "&OK";
			this.btOK.Click += new System.EventHandler(this.btOK_Click);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 40);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(64, 16);
			this.label1.TabIndex = 4;
			this.label1.Text = "Name:";
			// 
			// lblName
			// 
			this.lblName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.lblName.BackColor = System.Drawing.SystemColors.Info;
			this.lblName.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblName.ForeColor = System.Drawing.SystemColors.Highlight;
			this.lblName.Location = new System.Drawing.Point(88, 40);
			this.lblName.Name = "lblName";
			this.lblName.Size = new System.Drawing.Size(496, 16);
			this.lblName.TabIndex = 5;
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(8, 11);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(80, 16);
			this.label2.TabIndex = 0;
			this.label2.Text = "Name Builder:";
			// 
			// lbYPosDummy
			// 
			this.lbYPosDummy.Location = new System.Drawing.Point(8, 72);
			this.lbYPosDummy.Name = "lbYPosDummy";
			this.lbYPosDummy.Size = new System.Drawing.Size(56, 23);
			this.lbYPosDummy.TabIndex = 6;
			this.lbYPosDummy.Text = "label3";
			this.lbYPosDummy.Visible = false;
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(328, 11);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(48, 16);
			this.label3.TabIndex = 2;
			this.label3.Text = "Pattern:";
			// 
			// btStartCheck
			// 
			this.btStartCheck.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btStartCheck.Location = new System.Drawing.Point(416, 160);
			this.btStartCheck.Name = "btStartCheck";
			this.btStartCheck.Size = new System.Drawing.Size(75, 23);
			this.btStartCheck.TabIndex = 102;
			this.btStartCheck.Text = "Ch&eck";
			this.btStartCheck.Click += new System.EventHandler(this.btStartCheck_Click);
			// 
			// cbNameBuilder
			// 
			this.cbNameBuilder.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbNameBuilder.Location = new System.Drawing.Point(88, 8);
			this.cbNameBuilder.Name = "cbNameBuilder";
			this.cbNameBuilder.Size = new System.Drawing.Size(208, 21);
			this.cbNameBuilder.TabIndex = 1;
			this.cbNameBuilder.Sorted = true;
			this.cbNameBuilder.SelectedIndexChanged += new System.EventHandler(this.cbNameBuilder_SelectedIndexChanged);
			// 
			// cbPattern
			// 
			this.cbPattern.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbPattern.Location = new System.Drawing.Point(376, 8);
			this.cbPattern.Name = "cbPattern";
			this.cbPattern.Size = new System.Drawing.Size(208, 21);
			this.cbPattern.TabIndex = 3;
			this.cbPattern.SelectedIndexChanged += new System.EventHandler(this.cbPattern_SelectedIndexChanged);
			// 
			// frmNameBuilder
			// 
			this.AcceptButton = this.btOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btCancel;
			this.ClientSize = new System.Drawing.Size(592, 193);
			this.Controls.Add(this.btStartCheck);
			this.Controls.Add(this.cbPattern);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.lbYPosDummy);
			this.Controls.Add(this.cbNameBuilder);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.lblName);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.btHelp);
			this.Controls.Add(this.btCancel);
			this.Controls.Add(this.btOK);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.KeyPreview = true;
			this.MinimumSize = new System.Drawing.Size(600, 220);
			this.Name = "frmNameBuilder";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "CALVARA Name Builder";
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// OnLoad Event: Create full pattern control
		/// </summary>
		/// <param name="e"></param>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad (e);
			// Text box width is the measured width of a sample string plus 4 pixels plus a border
			// on each side, so all generated text boxes share one width.
			Graphics g = this.CreateGraphics();
			int nWidthBorder = SystemInformation.BorderSize.Width * 2;
			int nTextWidth   = (int)(g.MeasureString("ACTION_xxxxxxxxxxxxxxxxxxxxxxxx", this.Font).Width + 4);
			g.Dispose();
			m_nTextBoxWidth = nWidthBorder + nTextWidth;

			if (m_NameCheckerManager != null)
			{
				// Each item reads "<name> <version>"; the combo is sorted, so items appear
				// alphabetically, not in manager order.
				foreach (CALVARANameChecker nameChecker in m_NameCheckerManager.NameCheckers)
				{
					string strItem = string.Format("{0} {1}", nameChecker.NameOfNameChecker, nameChecker.Version);
					cbNameBuilder.Items.Add(strItem);
				}
				if (m_NameCheckerManager.DefaultNameChecker != null && m_NameCheckerManager.DefaultNameChecker.Length > 0)
				{
					// FindString matches by prefix, so a stored default without a version still
					// finds the first entry beginning with it.
					int nIndex = cbNameBuilder.FindString(m_NameCheckerManager.DefaultNameChecker);
					if(nIndex != -1)
					{
						// Setting SelectedIndex raises cbNameBuilder_SelectedIndexChanged, which
						// fills the pattern list and builds the controls during load.
						cbNameBuilder.SelectedIndex = nIndex;
					}
				}
			}
			else
			{
				string strItem = string.Format("{0} {1}", m_NameChecker.NameOfNameChecker, m_NameChecker.Version);
				cbNameBuilder.Items.Add(strItem);
			}
			// Falls back to the first item when no default matched or no manager was given.
			if (cbNameBuilder.SelectedIndex == -1)
			{
				cbNameBuilder.SelectedIndex = 0;
			}
		}
		/// <summary>
		/// Removing the element controls leaves no pattern element holding controls of a closed
		/// form; this needs m_NamePattern, which is set once a pattern has been selected.
		/// </summary>
		protected override void OnClosing(CancelEventArgs e)
		{
			base.OnClosing (e);
			RemoveControls(m_NamePattern.Pattern);
		}
		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			// KeyPreview is on, so F1 reaches the form even when a child control has focus.
			if (e.KeyCode == Keys.F1)
			{
				btHelp_Click(null, null);

			}
		}

		/// <summary>
		/// Lays out one column per element from left to right on the caption row at ptPos.Y, with
		/// controls one row lower. ptPos is passed by ref so nested groups continue the same X.
		/// Each column is as wide as the larger of its control and its caption label.
		/// </summary>
		private void GenerateBaseControls(CALVARAPatternElementCollection pattern, ref Point ptPos)
		{
			foreach(CALVARANamePattern.CALVARAPatternElement pattern_elem in pattern)
			{
				// Right edge of this element's caption label, or 0 when it has none; used to widen
				// the column and to place +/- buttons.
				int nPartRight = 0;
				string s = "";
				// The caption shows the catalog name with brackets when optional and a range when
				// repeated; for example an optional, multiple catalog "XX" gives "[XX...XX]".
				if (pattern_elem.CatalogName.Length > 0)
				{
					if (pattern_elem.Optional)
					{
						s = "[";
					}
					s += pattern_elem.CatalogName;
					if (pattern_elem.Multiple)
					{
						s += "..." + pattern_elem.CatalogName;
						if (pattern_elem.Optional)
						{
							s += "]";
						}
					}
					else
					{
						if (pattern_elem.Optional)
						{
							s += "]";
						}
					}
					Label lbl1 = CreateLabel(ptPos, s);
					m_BaseControlCol.Add(lbl1);
					nPartRight = lbl1.Right;
				}
				if (pattern_elem.Catalog != null)
				{
					// The combo goes one row under its caption; CreateComboBox adds it to the
					// element's ControlCollection itself.
					Point ptCbPos = new Point(ptPos.X, ptPos.Y + CONTROL_OFFSET);
					ComboBox cb1  = CreateComboBox(ptCbPos, pattern_elem);
					m_BaseControlCol.Add(cb1);
					ptPos.X += cb1.Width;
					ptPos.X = Math.Max(ptPos.X, nPartRight);
				}
				else if (pattern_elem.Text != null && pattern_elem.Text.Length > 0)
				{
					// Delimiter labels are pushed down by LABEL_OFFSET to line up with combo text
					// and are recorded both here and in the element's collection.
					Point ptTextPos = new Point(ptPos.X, ptPos.Y + CONTROL_OFFSET + LABEL_OFFSET);
					Label lb = CreateLabel(ptTextPos, pattern_elem.Text);
					m_BaseControlCol.Add(lb);
					pattern_elem.ControlCollection.Add(lb);
					ptPos.X += lb.Width;
					ptPos.X = Math.Max(ptPos.X, nPartRight);
				}
				else if (pattern_elem.EditMode != CALVARANamePattern.CALVARAPatternElement.E_EDIT.No)
				{
					// Editable elements get a text box, which only becomes part of the element
					// once added to its ControlCollection.
					Point ptTbPos = new Point(ptPos.X, ptPos.Y + CONTROL_OFFSET);
					TextBox tb    = CreateTextBox(ptTbPos);
					m_BaseControlCol.Add(tb);
					pattern_elem.ControlCollection.Add(tb);
					ptPos.X += tb.Width;
					ptPos.X = Math.Max(ptPos.X, nPartRight);
				}
				else if (pattern_elem.Optional == true)
				{
					// Optional Element starts with '['
					Label lb = CreateLabel(ptPos, "[");
					// An optional group without its own control is drawn inline as "[", its
					// sub-elements, "]" on the caption row, with X advanced past each bracket so
					// the recursive call continues after the "[".
					m_BaseControlCol.Add(lb);
					ptPos.X += lb.Width;
					ptPos.X = Math.Max(ptPos.X, nPartRight);
					if (pattern_elem.SubElements != null) 
					{
						GenerateBaseControls(pattern_elem.SubElements, ref ptPos);
					}
					// Optional Element ends with ']'
					lb = CreateLabel(ptPos, "]");
					m_BaseControlCol.Add(lb);
					ptPos.X += lb.Width;
					ptPos.X = Math.Max(ptPos.X, nPartRight);
				}
				else if (pattern_elem.SubElements != null) 
				{
					// A mandatory group is drawn inline by the recursive call with no brackets.
					GenerateBaseControls(pattern_elem.SubElements, ref ptPos);
				}
				if (pattern_elem.Multiple)
				{
					// The + and - buttons sit on the caption row, right of the caption (or of the
					// control when there is no caption); storing them on the element lets
					// btAdd_Click and btRemove_Click map a click back to it.
					Point ptButtonPos = new Point(nPartRight == 0 ? ptPos.X : nPartRight, ptPos.Y);
					Button btAdd = CreateButton(ptButtonPos, true);
					m_BaseControlCol.Add(btAdd);
					pattern_elem.AddButton = btAdd;
					ptButtonPos.X += btAdd.Width;
					Button btRemove = CreateButton(ptButtonPos, false);
					m_BaseControlCol.Add(btRemove);
					pattern_elem.RemoveButton = btRemove;
					ptButtonPos.X += btRemove.Width;
					ptPos.X = Math.Max(ptPos.X, ptButtonPos.X);
				}
			}
		}
		/// <summary>
		/// Parses strName against pattern, removing matched text from its front, filling the
		/// existing controls and creating controls on lower rows for repetitions. nStringPosition
		/// (1-based) advances with the consumed characters and is stored in each status entry.
		/// Returns true when something was matched, and then moves nLastYPos to the last row used.
		/// </summary>
		private bool GenerateNameControls(ref string strName, CALVARAPatternElementCollection pattern, ref int nLastYPos, bool bParentOptional, bool bParentMultiple, ref int nStringPosition)
		{
			// Nothing left to parse counts as no match, so the caller treats the group as absent.
			if (strName.Length == 0)
			{
				return false;
			}
			// Original input, kept so a failing optional group can restore it and so a repeated
			// parent can tell whether anything was consumed.
			string  strCopy		  = strName;
			bool	bAddElement   = false;
			int		nYPos		  = nLastYPos;
			CALVARANamePattern.StatusElement statusElement;
			
			for (int i=0; i<pattern.Count; i++)
			{
				CALVARANamePattern.CALVARAPatternElement pattern_elem = pattern[i];

				// The input ran out before this element. nYPos goes back one row; if the previous
				// element has several controls, it moves to the top of that element's last block
				// (the first gap above CONTROL_OFFSET when scanning upward).
				if (strName.Length == 0) 
				{
					nYPos -= CONTROL_OFFSET;
					if(i > 0)
					{
						CALVARANamePattern.CALVARAPatternElement preElem_elem = pattern[i-1];
						if (preElem_elem.ControlCollection.Count > 1)
						{
							Control c1 = preElem_elem.ControlCollection[preElem_elem.ControlCollection.Count-1] as Control;
							for (int j=preElem_elem.ControlCollection.Count-2; j>=0; j--)
							{
								Control c2 = preElem_elem.ControlCollection[j] as Control;
								if (c1.Top - c2.Top > CONTROL_OFFSET)
								{
									nYPos = c1.Top;
									break;
								}
								c1 = c2;
							}
						}
					}					
					// Each remaining element must be optional. The first mandatory one adds a "not
					// set" status and fails. Optional ones get an empty control on nYPos when that
					// row lies below their last control.
					while(i < pattern.Count)
					{
						pattern_elem = pattern[i];
						if (pattern_elem.Optional == false)
						{
							if(pattern_elem.Catalog != null)
							{
								statusElement = new CALVARANamePattern.StatusElement
									(
									true, 
									null,
									"",
									pattern_elem.CatalogName, 
									"Catalog entry NOT found",
									"The name is NOT valid. Not all mandatory parts are set, e.g. catalog '" + pattern_elem.CatalogName + "'", 
									nStringPosition,
									true
									);
							}
							else if(pattern_elem.Text != null)
							{
								statusElement = new CALVARANamePattern.StatusElement
									(
									false,
									null,
									"",
									pattern_elem.Text, 
									"Delimiter NOT found",
									"The name is NOT valid. Not all mandatory parts are set, e.g. delimiter '" + pattern_elem.Text + "'",
									nStringPosition,
									true
									);
							}
							else
							{
								statusElement = new CALVARANamePattern.StatusElement
									(
									null,
									"Error",
									"The name is NOT valid. Not all mandatory parts are set!",
									nStringPosition,
									true
									);
							}
							m_StatusCollection.Add(statusElement);
							return false;

						}
						if(pattern_elem.Catalog != null)
						{
							ComboBox cb1 = pattern_elem.ControlCollection[pattern_elem.ControlCollection.Count-1] as ComboBox;
							Point    pt2 = cb1.Location;
							if(nYPos > pt2.Y)
							{
								pt2.Y = nYPos;
								cb1   = CreateComboBox(pt2, pattern_elem);
							}
						}
						else if(pattern_elem.Text != null)
						{
							Control c1  = pattern_elem.ControlCollection[pattern_elem.ControlCollection.Count-1] as Control;
							Point   pt2 = c1.Location;
							pt2.Y -= LABEL_OFFSET;
							if (nYPos > pt2.Y)
							{
								pt2.Y = nYPos + LABEL_OFFSET;
								Label lb = CreateLabel(pt2, pattern_elem.Text);
								pattern_elem.ControlCollection.Add(lb);
							}
						}
						else if (pattern_elem.EditMode != CALVARANamePattern.CALVARAPatternElement.E_EDIT.No)
						{
							TextBox tb  = pattern_elem.ControlCollection[pattern_elem.ControlCollection.Count-1] as TextBox;
							Point   pt2 = tb.Location;
							if (nYPos > pt2.Y)
							{
								pt2.Y = nYPos;
								tb    = CreateTextBox(pt2);
								pattern_elem.ControlCollection.Add(tb);
							}
						}
						i++;
					}
					// Reached only when every element after the end of the input was optional.
					return true;
				}
				// Matching starts from a one-character candidate that grows towards nSubLen.
				string sub      = strName.Substring(0, 1);
				nYPos			= nLastYPos;
				// Upper bound for the candidate length; by default the whole remaining input.
				int nSubLen	    = strName.Length;
				bool bNextIsText = false;
				// For a catalog element followed by a delimiter, the candidate is limited to the
				// text before that delimiter. For example "ABC_12" with next delimiter "_" gives
				// nSubLen 3 and, for a single element, sub "ABC". A missing delimiter makes the
				// whole rest the candidate.
				if (pattern_elem.Catalog != null) 
				{
					if (i+1 < pattern.Count)
					{
						bool bOptional = false;
						CALVARANamePattern.CALVARAPatternElement nextAvailElem = CALVARANamePattern.GetNextRealElement(pattern, i+1, ref bOptional);
						if (nextAvailElem != null && nextAvailElem.Text != null)
						{
							int nNextIndex = strName.IndexOf(nextAvailElem.Text, 0);
							if(nNextIndex != -1)
							{
								// Math.Max keeps a one-character candidate even when the delimiter
								// is at position 0.
								nSubLen = Math.Max(1, nNextIndex);
								if(pattern_elem.Multiple == false)
								{
									sub = strName.Substring(0, nSubLen);
									// Records the optional flag reported by GetNextRealElement,
									// which allows one retry with a different length later.
									bNextIsText = bOptional;
								}
							}
							else if (pattern_elem.Multiple == false)
							{
								sub = strName;
							}
						}
					}
					else if (i+1 == pattern.Count && i > 0 && pattern[i-1].Text != null)
					{
						int nLastIndex = strName.IndexOf(pattern[i-1].Text, 0);
						if (nLastIndex != -1)
						{
							nSubLen = Math.Max(1, nLastIndex);
							if(pattern_elem.Multiple == false)
							{
								sub = strName.Substring(0, nSubLen);
							}
							CALVARACatalogElementCollection colCatalog = null;
							if(CALVARANamePattern.SomeFurtherCatalogMatching(sub, m_NamePattern.Pattern, pattern_elem, ref colCatalog) == false)
							{
								// When no further catalog matches the candidate, the length comes
								// from SomeFurtherCatalogMatchingBetter if it reports more than 1.
								// Otherwise the scan restarts from one character up to the full
								// remaining length.
								if (!bParentOptional || colCatalog == null || colCatalog[sub] == null)
								{
									int nBetterChance = 0;
									CALVARANamePattern.SomeFurtherCatalogMatchingBetter(sub, m_NamePattern.Pattern, pattern_elem, ref colCatalog, ref nBetterChance);
									if (nBetterChance > 1)
									{
										sub = strName.Substring(0, nBetterChance);
										nSubLen = nBetterChance;
									}
									else
									{
										sub = strName.Substring(0, 1);
										nSubLen = strName.Length;
									}
								}
							}
						}
						else if (pattern_elem.Multiple == false)
						{
							sub = strName;
						}
					}
				}
				bAddElement = false;
				string strFound = null;
				// Index of the next character to append to sub; matches sub.Length because sub is
				// always a prefix of strName here.
				int nStringIndex = sub.Length;
				// Each pass tests sub and then grows it by one character, so strFound ends as the
				// longest matching prefix. For example, with catalog entries "AB" and "ABC" and
				// input "ABCD" (nSubLen 4), strFound ends as "ABC".
				while(sub.Length <= nSubLen)
				{
					if(pattern_elem.Catalog != null) 
					{
						CALVARACatalogElementCollection colCatalog = null;
						if (pattern_elem.Catalog[sub] != null)
						{
							bAddElement = true;
							strFound = sub;
						}
						if (sub.Length < nSubLen)
						{
							sub +=  strName[nStringIndex];
							nStringIndex++;
						}
						else
						{
							if (strFound != null)
							{	// search the longest catalog name entry
								// so that not "ABCD" is found instead of "ABCDE"
								if (i+1 < pattern.Count && pattern[i+1].Catalog != null && strFound.Length < nSubLen)
								{
									int nBetterChance = 0;
									colCatalog = null;
									CALVARANamePattern.SomeFurtherCatalogMatchingBetter(sub, m_NamePattern.Pattern, pattern_elem, ref colCatalog, ref nBetterChance);
									if(nBetterChance > strFound.Length)
									{
										sub = "";
										if (pattern_elem.Optional)
										{	// add an empty ComboBox for the input correction
											ComboBox cb3 = pattern_elem.ControlCollection[pattern_elem.ControlCollection.Count-1] as ComboBox;
											Point    pt3 = cb3.Location;
											// An optional element still gets an empty combo on
											// this row when the row is more than one row plus 5
											// pixels below its last combo, so it can be filled in
											// by hand.
											if(nYPos >= pt3.Y+(CONTROL_OFFSET+5))
											{
												pt3.Y = nYPos;
												cb3   = CreateComboBox(pt3, pattern_elem);
											}
										}
										break;
									}
								}
								// Match accepted: a found status is added, the position advances
								// by the match length, and the last combo is reused on the same
								// row or a new one is made on a lower row.
								statusElement = new CALVARANamePattern.StatusElement
									(
									true,
									strFound,
									pattern_elem.Catalog[strFound].Description,
									pattern_elem.CatalogName, 
									"Catalog entry found",
									"Catalog entry '" + strFound + "' found in catalog '" + pattern_elem.CatalogName + "'!",
									nStringPosition,
									false
									);
								m_StatusCollection.Add(statusElement);
								nStringPosition = nStringPosition + strFound.Length;
								ComboBox cb2 = pattern_elem.ControlCollection[pattern_elem.ControlCollection.Count-1] as ComboBox;
								Point    pt2 = cb2.Location;
								if(nYPos > pt2.Y)
								{
									pt2.Y = nYPos;
									cb2   = CreateComboBox(pt2, pattern_elem);
								}
								nYPos += CONTROL_OFFSET;
								// The item index lines up with the catalog because CreateComboBox
								// adds one item per catalog element in catalog order.
								int nIndex = FindStringInCatalog(pattern_elem.Catalog, strFound);
								if(nIndex != -1)
								{
									cb2.SelectedIndex = nIndex;
								}
								// For a repeated catalog the match is cut from the input and
								// matching restarts for the next repetition. For example, input
								// "ABCD" with match "AB" leaves "CD", nSubLen 2 and sub "C".
								if(pattern_elem.Multiple && strName.Length > strFound.Length)
								{
									sub = strName.Substring(strFound.Length, 1);
									strName = strName.Substring(strFound.Length);
									nSubLen = Math.Max(1, Math.Min(nSubLen - strFound.Length, strName.Length));
									nStringIndex = 1;
									strFound = null;
									continue;
								}
								// Setting sub to the match makes the Substring at the end of the
								// element remove exactly the matched text.
								sub = strFound;
								break;
							}
							else if (bAddElement || pattern_elem.Optional)
							{
								sub = "";
								if (bAddElement)
								{
									break;
								}
								// Optional - No control
								ComboBox cb3 = pattern_elem.ControlCollection[pattern_elem.ControlCollection.Count-1] as ComboBox;
								Point    pt3 = cb3.Location;
								// An empty combo for the skipped optional element is only added
								// when nYPos lies more than 5 pixels below its last combo.
								if(nYPos <= pt3.Y+5)
								{
									break;
								}
								pt3.Y = nYPos;
								cb3   = CreateComboBox(pt3, pattern_elem);
								break;
							}
							else if (bNextIsText && CALVARANamePattern.SomeFurtherCatalogMatching(sub, m_NamePattern.Pattern, pattern_elem, ref colCatalog) == false)
							{
								bNextIsText = false;
								int nChance = 0;
								CALVARANamePattern.SomeFurtherCatalogMatchingBetter(sub, m_NamePattern.Pattern, pattern_elem, ref colCatalog, ref nChance);
								if (nChance > 1)
								{
									sub = strName.Substring(0, nChance);
									nSubLen = nChance;
									nStringIndex = nChance;
								}
								else
								{
									sub = strName.Substring(0, 1);
									nSubLen = strName.Length;
									nStringIndex = 1;
								}
							}
							else
							{
								// Inside an optional group a failed catalog undoes the group.
								// Earlier siblings lose their last control when it is on this row
								// or lower, the input is restored, and the last i status entries
								// are removed. The false result then lets the parent continue as
								// if the group were absent.
								if (bParentOptional)
								{	// The current elements are not correct
									// Search..
									for(int d=0; d<i; d++)
									{
										CALVARANamePattern.CALVARAPatternElement preElem_elem = pattern[d];
										if (preElem_elem.ControlCollection.Count-1 > 0)
										{
											Control c1 = preElem_elem.ControlCollection[preElem_elem.ControlCollection.Count-1] as Control;
											if (c1.Top >= nYPos)
											{
												this.Controls.Remove(c1);
												c1.Dispose();
												preElem_elem.ControlCollection.Remove(c1);
											}
										}
									}
									sub = "";
									strName = strCopy;
									// Remove the StatusElement
									for (int s=0; s<i; s++)
									{
										if(m_StatusCollection.Count > 0)
										{
											m_StatusCollection.RemoveAt(m_StatusCollection.Count-1);
										}
									}
									return false;
								}
								// Optional - No control!
								statusElement = new CALVARANamePattern.StatusElement
									(
									true, 
									sub,
									"", 
									pattern_elem.CatalogName, 
									"Catalog entry NOT found",
									"Catalog entry '" + sub + "' NOT found in catalog '" + pattern_elem.CatalogName + "'!", 
									nStringPosition,
									true
									);
								// Outside an optional group a catalog miss is reported with its
								// position and ends the parse.
								m_StatusCollection.Add(statusElement);
								return false;
							}
						}
					}
					else if (pattern_elem.Text != null)
					{
						// A delimiter is compared only once the candidate has its exact length; a
						// shorter candidate is widened to that length at the last else below.
						if (sub.Length == pattern_elem.Text.Length)
						{
							if (sub == pattern_elem.Text)
							{
								bAddElement = true;
								statusElement = new CALVARANamePattern.StatusElement
									(
									false,
									sub, 
									"", 
									pattern_elem.Text, 
									"Delimiter found",
									"Delimiter '" + pattern_elem.Text + "' found!", 
									nStringPosition,
									false
									);
								m_StatusCollection.Add(statusElement);
								nStringPosition = nStringPosition + sub.Length;
								Control c1   = pattern_elem.ControlCollection[pattern_elem.ControlCollection.Count-1] as Control;
								Point   pt2  = c1.Location;
								pt2.Y -= LABEL_OFFSET;
								if (nYPos > pt2.Y)
								{
									pt2.Y = nYPos + LABEL_OFFSET;
									Label lb = CreateLabel(pt2, pattern_elem.Text);
									pattern_elem.ControlCollection.Add(lb);
								}
								nYPos += CONTROL_OFFSET;
								// For a repeated delimiter the matched text is removed from the
								// input and matching repeats on the rest.
								if (pattern_elem.Multiple && strName.Length > pattern_elem.Text.Length)
								{
									sub = strName.Substring(pattern_elem.Text.Length, 1);
									strName = strName.Substring(pattern_elem.Text.Length);
									nSubLen = Math.Min(nSubLen, strName.Length);
									continue;
								}
								break;
							}
							else if (pattern_elem.Optional)
							{
								// A mismatched optional delimiter consumes nothing, but its label
								// is still placed on the current row.
								sub = "";	// switch to next optional element
								Control c2   = pattern_elem.ControlCollection[pattern_elem.ControlCollection.Count-1] as Control;
								Point   pt2 = c2.Location;
								pt2.Y -= LABEL_OFFSET;
								if (nYPos > pt2.Y)
								{
									pt2.Y = nYPos + LABEL_OFFSET;
									Label lb = CreateLabel(pt2, pattern_elem.Text);
									pattern_elem.ControlCollection.Add(lb);
								}
								break;
							}
							else
							{
								// A mismatch on the first element of an optional group fails
								// quietly with no status, so the parent treats the group as
								// absent.
								if (bParentOptional && i == 0)
								{
									return false;
								}
								statusElement = new CALVARANamePattern.StatusElement
									(
									false,
									sub,
									"", 
									pattern_elem.Text, 
									"Delimiter NOT found",
									"Delimiter '" + pattern_elem.Text + "' NOT found!", 
									nStringPosition,
									true
									);
								m_StatusCollection.Add(statusElement);
								return false;
							}
						}
						else if (nSubLen < pattern_elem.Text.Length)
						{
							// The remaining bound is shorter than the delimiter, so it cannot be
							// present.
							if (pattern_elem.Optional)
							{
								sub = "";
								break;
							}
							if (bParentOptional && i == 0)
							{
								return false;
							}
							statusElement = new CALVARANamePattern.StatusElement
								(
								false,
								sub,
								"",
								pattern_elem.Text, 
								"Delimiter NOT found",
								"Delimiter '" + pattern_elem.Text + "' NOT found!", 
								nStringPosition,
								true
								);
							m_StatusCollection.Add(statusElement);
							return false;
						}
						else
						{
							// Widens the candidate to the delimiter's length and tests again; for
							// example, with delimiter "__" and sub "_", sub becomes the first two
							// characters.
							sub = strName.Substring(0, pattern_elem.Text.Length);
							continue;
						}
					}
					else if (pattern_elem.EditMode != CALVARANamePattern.CALVARAPatternElement.E_EDIT.No) 
					{
						// Free text takes everything up to the next delimiter, or the rest of the
						// input when there is no delimiter or it is absent, and always counts as a
						// match.
						if (i+1 < pattern.Count)
						{
							bool bOptional = false;
							CALVARANamePattern.CALVARAPatternElement nextAvailElem = CALVARANamePattern.GetNextRealElement(pattern, i+1, ref bOptional);
							if (nextAvailElem != null && nextAvailElem.Text != null)
							{
								int nNextIndex = strName.IndexOf(nextAvailElem.Text, 0);
								if(nNextIndex != -1)
								{
									nSubLen = Math.Max(1, nNextIndex);
									if(pattern_elem.Multiple == false)
									{
										sub = strName.Substring(0, nSubLen);
										bNextIsText = bOptional;
									}
								}
								else
								{
									sub = strName;
								}
							}
							else
							{
								sub = strName;
							}
						}
						else
						{
							sub = strName;
						}
						bAddElement = true;
						statusElement = new CALVARANamePattern.StatusElement
							(
							sub,
							"User defined text",
							"User defined text",
							nStringPosition,
							false
							);
						m_StatusCollection.Add(statusElement);
						nStringPosition = nStringPosition + sub.Length;
						TextBox   tb2  = pattern_elem.ControlCollection[pattern_elem.ControlCollection.Count-1] as TextBox;
						Point     pt2 = tb2.Location;
						// A new text box is added for a lower row; on the current row the existing
						// one is reused.
						if(nYPos > pt2.Y)
						{
							pt2.Y = nYPos;
							tb2   = CreateTextBox(pt2);
							pattern_elem.ControlCollection.Add(tb2);
						}
						nYPos += CONTROL_OFFSET;
						tb2.Text = sub;
						// For repeated free text the taken text is removed and the loop continues
						// on the rest.
						if(pattern_elem.Multiple && strName.Length > sub.Length)
						{
							int nLen = sub.Length;
							sub = strName.Substring(nLen, 1);
							strName = strName.Substring(nLen);
							nSubLen = Math.Min(nSubLen, strName.Length);
							continue;
						}
						break;
					}
					else if (pattern_elem.SubElements != null)
					{
						// For optional or repeated groups, the skip info entry at m_nStackIndex is
						// used when it names this collection and index with Skip set; then the
						// group is passed over without consuming input. Entries are matched by the
						// order in which groups are visited.
						if(m_arrayListSkipInfo != null)
						{
							if(pattern_elem.Optional || pattern_elem.Multiple)
							{
								CALVARANamePattern.StackElement stackElement = null;
								if(m_arrayListSkipInfo.Count > m_nStackIndex)
								{
									stackElement = m_arrayListSkipInfo[m_nStackIndex] as CALVARANamePattern.StackElement;
								}
								if(stackElement != null && 
									stackElement.Pattern == pattern && 
									stackElement.PatternElemIndex == i && 
									stackElement.Skip)
								{
									m_nStackIndex++;
									sub = "";
									break;
								}
								m_nStackIndex++;
							}
						}
						// The recursive call consumes from strName directly, so sub is cleared and
						// nothing more is cut at the end of this element.
						bool bSuccess = GenerateNameControls(ref strName, pattern_elem.SubElements, ref nYPos, pattern_elem.Optional, pattern_elem.Multiple, ref nStringPosition);
						sub = "";
						if (bSuccess)
						{
							bAddElement = true;
							if(pattern_elem.Multiple)
							{
								// A repeated group leaves an extra 5-pixel gap before its next
								// repetition row, and the loop runs again to parse another
								// repetition.
								nYPos += CONTROL_OFFSET + 5;
							}
						}
						else
						{
							// A failed group inside a non-repeated parent just moves on to the
							// next element.
							if (!bParentMultiple)
							{
								break;
							}
							// Inside a repeated parent the call ends here. It reports success only
							// when input was consumed and then moves nLastYPos down by at least
							// one row.
							bAddElement = strCopy.Length > strName.Length;
							if (bAddElement)
							{
								if(nYPos > nLastYPos + CONTROL_OFFSET)
								{
									nLastYPos = nYPos;
								}
								else
								{
									nLastYPos = nLastYPos + CONTROL_OFFSET;
								}
							}
							return bAddElement;
						}
					}
					// An element that is neither a catalog nor repeated gets one pass only.
					if (pattern_elem.Catalog == null && !pattern_elem.Multiple)
					{
						break;
					}
				}
				// Removes the accepted text before the next element; an empty sub leaves the input
				// unchanged.
				strName = strName.Substring(sub.Length);
			}
			// nLastYPos only moves when something matched, so a failed parse leaves the caller's
			// row alone.
			if (bAddElement)
			{
				nLastYPos = nYPos;
			}
			return bAddElement;
		}

		public string BuiltName
		{
			// Returns the initial name until GenerateName runs for an edit or OK;
			// cbPattern_SelectedIndexChanged restores it after its preview.
			get { return m_strName; }
		}
		public E_TYPE TypeID
		{
			get { return m_eType;}
		}

		private void cbNameBuilder_SelectedIndexChanged(object sender, EventArgs e)
		{
			string strItem = cbNameBuilder.Text;

			if (m_NameCheckerManager != null)
			{
				// The checker is looked up by the item text "<name> <version>"; a failed lookup
				// leaves m_NameChecker null and the method returns.
				m_NameChecker = (CALVARANameChecker)m_NameCheckerManager.NameCheckers[strItem];
			}
			if (m_NameChecker == null)
			{
				return;
			}
			if (m_NameCheckerManager != null)
			{
				// Remembers the selection as the default for the next time the dialog opens.
				m_NameCheckerManager.DefaultNameChecker = strItem;
			}
			CALVARANamePattern namePattern = null;
			if (m_strName != null && m_strName.Length > 0)
			{
				// With an initial name, the pattern that matches it is preferred for the
				// preselection.
				namePattern = m_NameChecker.FindMatchingPattern(m_strName, m_eType);
			}
			cbPattern.Items.Clear();
			int nIndex = -1;
			int j      = 0;
			// Preference order: the matching pattern, then the last pattern of the requested type,
			// then the first pattern.
			foreach (CALVARANamePattern pattern in m_NameChecker.NamePattern)
			{
				j = cbPattern.Items.Add(pattern.ID);
				if (namePattern == pattern)
				{
					nIndex = j;
				}
				else if (namePattern == null && m_eType != E_TYPE.DO_TYPE_NO && pattern.Type == m_eType)
				{
					nIndex = j;
				}
			}
			if (nIndex != -1)
			{
				cbPattern.SelectedIndex = nIndex;
			}
			else if (m_eType == E_TYPE.DO_TYPE_NO)
			{
				cbPattern.SelectedIndex = 0;
			}
			else
			{
				CALVARANamePattern local_namePattern;
				for (j=0; j<cbPattern.Items.Count; j++)
				{
					// Indexing NamePattern by the combo index works because cbPattern is unsorted
					// and filled in the same order.
					local_namePattern = m_NameChecker.NamePattern[j];
					if(local_namePattern.Type == E_TYPE.DO_TYPE_NO)
					{
						cbPattern.SelectedIndex = j;
						break;
					}
				}
				if (j == cbPattern.Items.Count)
				{
					cbPattern.SelectedIndex = 0;
				}
			}
		}

		private void cbPattern_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Old controls must go before m_NamePattern changes, since removal walks the old
			// pattern's elements.
			RemoveNameBuilderControls();
			m_NamePattern				= m_NameChecker.NamePattern[cbPattern.SelectedIndex];
			Point ptPos					= lbYPosDummy.Location;
			m_nTabIndex  				= lbYPosDummy.TabIndex + 1;
			GenerateBaseControls(m_NamePattern.Pattern, ref ptPos);
			// The form is widened to the right edge of the last column plus the border and a
			// 16-pixel margin.
			this.Width					= ptPos.X + SystemInformation.Border3DSize.Width + 16;
			if (m_strName != null && m_strName.Length > 0)
			{
				m_StatusCollection.Clear();
				// The first parse row is one row below the caption row, the row of the base
				// controls, so the first matches reuse those controls.
				int nYPos 					= ptPos.Y + CONTROL_OFFSET;
				string strName				= m_strName;
				int    nStringPosition		= 1;
				E_TYPE eType				= E_TYPE.DO_TYPE_NO;
				string strErrorMsg;
				m_arrayListSkipInfo			= null;
				m_nStackIndex				= 0;
				// CheckName runs here only to obtain SkipInfo; the skip data is used only when the
				// name was valid or tolerated.
				E_RESULT result				= m_NamePattern.CheckName(strName, eType, out strErrorMsg);
				if(result == E_RESULT.VALID ||
					result == E_RESULT.TOLERATED)
				{
					m_arrayListSkipInfo = m_NamePattern.SkipInfo;
				}
				GenerateNameControls(ref strName, m_NamePattern.Pattern, ref nYPos, false, false, ref nStringPosition);
				AdjustDialogHeight();
				// GenerateName rebuilds m_strName from the controls; the saved name is put back so
				// BuiltName still returns the caller's name while lblName shows the rebuilt one.
				string strBuiltName = m_strName;
				GenerateName();
				if(strBuiltName != m_strName)
				{
					m_strName = strBuiltName;
				}
			}
			else
			{
				foreach(CALVARANamePattern.CALVARAPatternElement pattern_elem in m_NamePattern.Pattern)
				{
					// Without an initial name, semantic catalogs are preset from the requested
					// type and the "CC" catalog from its last used entry.
					if(pattern_elem.SemanticCatalog && m_eType != E_TYPE.DO_TYPE_NO)
					{
						ComboBox cb = pattern_elem.ControlCollection[0] as ComboBox;
						cb.Text     = CALVARANameCheckerHelper.Type2String(pattern_elem.CatalogName, m_eType);
					}
					else if(pattern_elem.CatalogName == "CC" && pattern_elem.LastUsedCCCatalogEntry != null)
					{
						ComboBox cb = pattern_elem.ControlCollection[0] as ComboBox;
						cb.Text     = pattern_elem.LastUsedCCCatalogEntry;
					}
				}
				GenerateName();
			}
		}

		private void ComboBox_SelectionChangeCommitted(object sender, EventArgs e)
		{
			ValreRex.NameChecker.Controls.ADDComboCatalog  cb = sender as ValreRex.NameChecker.Controls.ADDComboCatalog ;
			string strItem;
			strItem = cb.Text.Trim();
			int nStart = strItem.IndexOf('(');
			// An entry whose description part contains "Level" reopens its drop-down after commit,
			// so picking it leaves the list open.
			if(nStart > 0 && strItem.IndexOf("Level",nStart) != -1)
			{
				PostMessage(cb.Handle, CB_SHOWDROPDOWN, 1, IntPtr.Zero);
			}
		}
		private void ComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			ValreRex.NameChecker.Controls.ADDComboCatalog  cb = sender as ValreRex.NameChecker.Controls.ADDComboCatalog ;
			string strItem;
			strItem = cb.Text.Trim();
			int nStart = strItem.IndexOf('(');
			// Items read "Value (Description)". For example, "AB (Alpha beta)" has nStart 3, so
			// the tooltip gets "Alpha beta" and the overlay label gets "AB", with the space before
			// "(" dropped.
			if(nStart > 0)
			{
				if(strItem.IndexOf("Level",nStart) != -1)
				{
					// "Level" entries change neither the overlay label nor the name.
					return;
				}
				string strDesc = strItem.Substring(nStart+1, strItem.Length-nStart-2);
				strItem = strItem.Substring(0, nStart-1);
				toolTip.SetToolTip(cb, strDesc);
				toolTip.SetToolTip(cb.Controls[0], strDesc);
			}
			else
			{
				toolTip.SetToolTip(cb, "");
				toolTip.SetToolTip(cb.Controls[0], "");
			}
			// The overlay label holds only the value, and GenerateName reads the name from it, so
			// descriptions never enter the name.
			cb.Controls[0].Text = strItem;
			GenerateName();
		}
		private void btAdd_Click(object sender, EventArgs e)
		{
			Button bt = sender as Button;
			CALVARANamePattern.CALVARAPatternElement patternElement = GetPatternElement(m_NamePattern.Pattern, bt, true);

			if (patternElement != null)
			{
				// A repeated catalog gets a new combo one row below its last control; a label's
				// top is first moved back by LABEL_OFFSET.
				if (patternElement.ControlCollection.Count > 0)
				{
					Control c1 = patternElement.ControlCollection[patternElement.ControlCollection.Count-1] as Control;
					Point   pt = c1.Location;
					if(c1 is Label)
					{
						pt.Y -= LABEL_OFFSET;
					}
					if (patternElement.Catalog != null)
					{
						Point pt2 = new Point(pt.X, pt.Y + CONTROL_OFFSET);
						CreateComboBox(pt2, patternElement);
					}
				}
				else if (patternElement.SubElements != null)
				{
					// A repeated group gets a new row of catalogs and delimiters just below the
					// group's lowest row.
					int nYPos = GetGreatestYPos(patternElement.SubElements) + 5;
					GenerateSubControls(patternElement.SubElements, ref nYPos);
				}
			}
			AdjustDialogHeight();
		}
		private void btRemove_Click(object sender, EventArgs e)
		{
			Button bt = sender as Button;
			CALVARANamePattern.CALVARAPatternElement patternElement = GetPatternElement(m_NamePattern.Pattern, bt, false);

			if (patternElement != null)
			{
				// The first control of an element is never removed; only the last repetition is.
				if (patternElement.ControlCollection.Count > 1)
				{
					Control c1 = patternElement.ControlCollection[patternElement.ControlCollection.Count-1] as Control;
					this.Controls.Remove(c1);
					c1.Dispose();
					patternElement.ControlCollection.Remove(c1);
					GenerateName();
				}
				else if (patternElement.SubElements != null)
				{
					// For a repeated group, the lowest row is removed, and controls of the earlier
					// siblings in the parent group that lie below that row move up one row.
					int nYPos = GetGreatestYPos(patternElement.SubElements);
					RemoveSubControls(patternElement.SubElements, nYPos);
					CALVARANamePattern.CALVARAPatternElement patternParent = GetPatternParentBefore(m_NamePattern.Pattern, patternElement, null);
					if (patternParent != null)
					{
						foreach (CALVARANamePattern.CALVARAPatternElement pattern_elem in patternParent.SubElements)
						{
							if (pattern_elem == patternElement)
							{
								break;
							}
							Control co1 = null;
							foreach (Control co in pattern_elem.ControlCollection)
							{
								int nTopReal = co.Top;
								if(co is Label)
								{
									nTopReal -= LABEL_OFFSET;
								}
								// A control exactly one row below the previous control of the same
								// element is not shifted.
								if(co1 != null && nTopReal - CONTROL_OFFSET == co1.Top)
								{
									co1 = co;
									continue;
								}
								if (nTopReal > nYPos)
								{
									co.Top = co.Top - CONTROL_OFFSET;
								}
								co1 = co;

							}
						}
					}
					GenerateName();
				}
			}
			AdjustDialogHeight();
		}
		private void btOK_Click(object sender, EventArgs e)
		{
			m_eType = E_TYPE.DO_TYPE_NO;

			// Update type and catalog entries
			foreach(CALVARANamePattern.CALVARAPatternElement pattern_elem in m_NamePattern.Pattern)
			{
				// The type comes from the value shown in a semantic catalog; with several such
				// catalogs the last one wins.
				if(pattern_elem.SemanticCatalog)
				{
					ComboBox cb1 = pattern_elem.ControlCollection[0] as ComboBox;
					m_eType      = CALVARANameCheckerHelper.String2Type(pattern_elem.CatalogName, cb1.Controls[0].Text);
				}
				else if(pattern_elem.CatalogName == "CC")
				{	// Catalog name: CC -> Last used entry
					ComboBox cb1 = pattern_elem.ControlCollection[0] as ComboBox;
					pattern_elem.LastUsedCCCatalogEntry	= cb1.Text;
				}
			}
			if (m_eType == E_TYPE.DO_TYPE_NO)
			{
				// Without a semantic catalog, the pattern's own type is used.
				m_eType = m_NamePattern.Type;
			}
			GenerateName();
			// Over-long names are rejected before validation; the dialog stays open.
			if(BuiltName.Length > m_NamePattern.MaxNameLength)
			{
				MessageBox.Show(this, 
					"The name is too long (" + BuiltName.Length + " characters), max. name length: " + m_NamePattern.MaxNameLength.ToString() + " characters!", 
					this.Text, 
					MessageBoxButtons.OK, 
					MessageBoxIcon.Warning);
				return;
			}
			string strErrorMsg;
			E_RESULT result = m_NamePattern.CheckName(m_strName, m_eType, out strErrorMsg);

			switch(result)
			{
				case E_RESULT.VALID:
				case E_RESULT.TOLERATED:
				{
					break;
				}
				default:
				{
					// Invalid names are only accepted when the checker allows them and the user
					// confirms.
					if (m_NameChecker.AllowInvalidNames)
					{
						if (MessageBox.Show(this, 
							"The name is NOT valid. Not all mandatory parts are set.\n\nProceed nevertheless?", 
							this.Text, 
							MessageBoxButtons.YesNo, 
							MessageBoxIcon.Warning) == DialogResult.No)
						{
							return;
						}
					}
					else
					{
						MessageBox.Show(this, 
							"The name is NOT valid. Please check if all mandatory parts are set.", 
							this.Text, 
							MessageBoxButtons.OK, 
							MessageBoxIcon.Warning);
						return;
					}
					break;
				}
			}
			// Setting DialogResult closes the modal dialog with OK.
			DialogResult = DialogResult.OK;
		}

		private void btStartCheck_Click(object sender, EventArgs e)
		{
			GenerateName();
			string strErrorMsg;
			// CheckName fills the pattern's Status list, which the check dialog displays.
			m_NamePattern.CheckName(m_strName, m_eType, out strErrorMsg);
			m_StatusCollection = m_NamePattern.Status;
			frmNameChecker frm = new frmNameChecker(m_NameCheckerManager, m_NameChecker, m_NamePattern, m_StatusCollection);
			frm.Type		   = m_eType;
			frm.CheckedName    = m_strName;
			frm.ShowDialog();
			frm.Dispose();
		}
		
		private void btHelp_Click(object sender, EventArgs e)
		{
			// The help file is expected in the same folder as the running assembly.
			string strAssemblyLocation = Assembly.GetExecutingAssembly().Location;
			strAssemblyLocation        = System.IO.Path.GetDirectoryName(strAssemblyLocation);
			strAssemblyLocation       += "\\CALVARANameChecker.chm";
			Help.ShowHelp(this, strAssemblyLocation, @"CALVARANameChecker\CALVARA_Name_Builder.htm");
		}

		private void RemoveNameBuilderControls()
		{
			if (m_NamePattern != null)
			{
				foreach(Control c1 in m_BaseControlCol)
				{
					this.Controls.Remove(c1);
					c1.Dispose();
				}
				m_BaseControlCol.Clear();
				// Element-owned controls, including repetitions made later, are removed as well.
				RemoveControls(m_NamePattern.Pattern);
			}
		}
		private void RemoveControls(CALVARAPatternElementCollection pattern)
		{
			foreach(CALVARANamePattern.CALVARAPatternElement pattern_elem in pattern)
			{
				foreach(Control c1 in pattern_elem.ControlCollection)
				{
					this.Controls.Remove(c1);
					c1.Dispose();
				}
				pattern_elem.ControlCollection.Clear();
				if (pattern_elem.SubElements != null)
				{
					RemoveControls(pattern_elem.SubElements);
				}
			}
		}
		/// <summary>
		/// Removes each element's last control when it lies on or below nYPos, keeping the first
		/// control. For nested groups it recurses and then moves the earlier siblings' controls
		/// below nYPos up 30 pixels.
		/// </summary>
		private void RemoveSubControls(CALVARAPatternElementCollection pattern, int nYPos)
		{
			foreach (CALVARANamePattern.CALVARAPatternElement pattern_elem in pattern)
			{
				if (pattern_elem.ControlCollection.Count > 1)
				{
					Control c1 = pattern_elem.ControlCollection[pattern_elem.ControlCollection.Count-1] as Control;
					if(c1.Top >= nYPos) 
					{
						this.Controls.Remove(c1);
						c1.Dispose();
						pattern_elem.ControlCollection.Remove(c1);
					}
				}
				else if (pattern_elem.SubElements != null)
				{
					RemoveSubControls(pattern_elem.SubElements, nYPos);
					foreach (CALVARANamePattern.CALVARAPatternElement pattern_elem2 in pattern)
					{
						if (pattern_elem2 == pattern_elem)
						{
							break;
						}
						foreach (Control co in pattern_elem2.ControlCollection)
						{
							int nTopReal = co.Top;
							if(co is Label)
							{
								nTopReal -= LABEL_OFFSET;
							}
							if (nTopReal > nYPos)
							{
								co.Top = co.Top - 30;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Depth-first search for the element whose add or remove button is bt; null when none
		/// matches.
		/// </summary>
		private CALVARANamePattern.CALVARAPatternElement GetPatternElement(CALVARAPatternElementCollection pattern, Button bt, bool bAdd)
		{
			foreach (CALVARANamePattern.CALVARAPatternElement pattern_elem in pattern)
			{
				if(bAdd)
				{
					if(pattern_elem.AddButton == bt)
					{
						return pattern_elem;
					}
				}
				else
				{
					if(pattern_elem.RemoveButton == bt)
					{
						return pattern_elem;
					}
				}
				if (pattern_elem.SubElements != null)
				{
					CALVARANamePattern.CALVARAPatternElement r1 = GetPatternElement(pattern_elem.SubElements, bt, bAdd);
					if (r1 != null)
					{
						return r1;
					}
				}
			}
			return null;
		}
		/// <summary>
		/// Depth-first search for the element whose ControlCollection contains control.
		/// </summary>
		private CALVARANamePattern.CALVARAPatternElement GetPatternElement(CALVARAPatternElementCollection pattern, Control control)
		{
			foreach (CALVARANamePattern.CALVARAPatternElement pattern_elem in pattern)
			{
				if(pattern_elem.ControlCollection.IndexOf(control) != -1)
				{
					return pattern_elem;
				}
				if (pattern_elem.SubElements != null)
				{
					CALVARANamePattern.CALVARAPatternElement r1 = GetPatternElement(pattern_elem.SubElements, control);
					if (r1 != null)
					{
						return r1;
					}
				}
			}
			return null;
		}
		/// <summary>
		/// Returns the group element that directly contains patternElemSearch; it is null for a
		/// top-level element or when nothing matches.
		/// </summary>
		private CALVARANamePattern.CALVARAPatternElement GetPatternParentBefore(CALVARAPatternElementCollection pattern, CALVARANamePattern.CALVARAPatternElement patternElemSearch, CALVARANamePattern.CALVARAPatternElement patternElemParent)
		{
			foreach (CALVARANamePattern.CALVARAPatternElement pattern_elem in pattern)
			{
				if(pattern_elem == patternElemSearch)
				{
					return patternElemParent;
				}
				if (pattern_elem.SubElements != null)
				{
					CALVARANamePattern.CALVARAPatternElement r1 = GetPatternParentBefore(pattern_elem.SubElements, patternElemSearch, pattern_elem);
					if (r1 != null)
					{
						return r1;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Row Y of the lowest control in the tree, with labels moved back by LABEL_OFFSET; 0 when
		/// there are no controls.
		/// </summary>
		private int GetGreatestYPos(CALVARAPatternElementCollection pattern)
		{
			int nRet = 0;
			foreach (CALVARANamePattern.CALVARAPatternElement pattern_elem in pattern)
			{
				foreach (Control c1 in pattern_elem.ControlCollection)
				{
					int nTopReal = c1.Top;
					if(c1 is Label)
					{
						nTopReal -= LABEL_OFFSET;
					}
					nRet = Math.Max(nRet, nTopReal);
				}
				if (pattern_elem.SubElements != null)
				{
					nRet = Math.Max(nRet, GetGreatestYPos(pattern_elem.SubElements));
				}
			}
			return nRet;
		}
		private void AdjustDialogHeight()
		{
			if (m_NamePattern == null)
			{
				return;
			}
			int nHeight = GetGreatestYPos(m_NamePattern.Pattern);
			// Height is the caption and border, plus the lowest row, plus room for two button
			// heights and one more row; for example, a lowest row of 96 and a button height of 23
			// add 166 pixels.
			int nNewHeight = SystemInformation.CaptionHeight + SystemInformation.Border3DSize.Height +
					nHeight + 2*btOK.Height + CONTROL_OFFSET;
			if (nNewHeight != Height)
			{
				// The height never drops below MinimumSize; Height is only assigned when it
				// actually changes.
				if (nNewHeight >= MinimumSize.Height)
				{
					Height = nNewHeight;
				}
				else if (Height != MinimumSize.Height)
				{
					Height = MinimumSize.Height;
				}
			}
		}
		/// <summary>
		/// Largest control count among the elements of one level; nested groups are not counted.
		/// </summary>
		private int GetMaxCountInElementGroup(CALVARAPatternElementCollection pattern)
		{
			int nCount = 0;
			foreach (CALVARANamePattern.CALVARAPatternElement pattern_elem in pattern)
			{
				nCount = Math.Max(nCount, pattern_elem.ControlCollection.Count);
			}
			return nCount;
		}
		private int FindStringInCatalog(CALVARACatalogElementCollection catalog, string strSearch)
		{
			for (int i=0; i<catalog.Count; i++)
			{
				// Exact match after trimming leading spaces from the catalog value.
				if(catalog[i].Value.TrimStart(new char[] {' '}) == strSearch)
				{
					return i;
				}
			}
			return -1;
		}
		private int FindStringPartInCatalog(CALVARACatalogElementCollection catalog, string strSearch)
		{
			for (int i=0; i<catalog.Count; i++)
			{
				string strValue = catalog[i].Value;
				string strCompare;
				strCompare = strValue.TrimStart(new char[] {' '});
				// Case-insensitive prefix match that skips entries whose description is exactly
				// "Level", so type-ahead never lands on them.
				if(catalog[i].Description != "Level" && strCompare.StartsWith(strSearch, System.StringComparison.OrdinalIgnoreCase))
				{
					return i;
				}
			}
			return -1;
		}
		/// <summary>
		/// Adds one new row below nYPos, aligned with each element's first control; only catalogs
		/// and delimiters get controls, so each such element needs a first control already.
		/// </summary>
		private void GenerateSubControls(CALVARAPatternElementCollection pattern, ref int nYPos)
		{
			foreach(CALVARANamePattern.CALVARAPatternElement pattern_elem in pattern)
			{
				if (pattern_elem.Catalog != null)
				{
					Point ptCbPos = new Point(((Control)pattern_elem.ControlCollection[0]).Left, nYPos + CONTROL_OFFSET);
					CreateComboBox(ptCbPos, pattern_elem);
				}
				else if (pattern_elem.Text != null && pattern_elem.Text.Length > 0)
				{
					Point ptTextPos = new Point(((Control)pattern_elem.ControlCollection[0]).Left, nYPos + CONTROL_OFFSET + LABEL_OFFSET );
					Label lb = CreateLabel(ptTextPos, pattern_elem.Text);
					pattern_elem.ControlCollection.Add(lb);
				}
			}
		}
		private Label CreateLabel(Point ptPosition, string strText)
		{
			Label lb1      = new Label();
			lb1.Location   = ptPosition;
			// The label is added to the form only; callers add it to an element's collection when
			// needed.
			lb1.Name       = "lbl" + strText + m_nTabIndex;
			lb1.AutoSize   = true;
			lb1.TabIndex   = m_nTabIndex++;
			lb1.Text       = strText;
			this.Controls.Add(lb1);
			return lb1;
		}
		private ComboBox CreateComboBox(Point ptPosition, CALVARANamePattern.CALVARAPatternElement patternElem)
		{
			Control cb = null;
			Control lb = null;
			if (patternElem.ControlCollection.Count > 0)
			{
				cb = patternElem.ControlCollection[patternElem.ControlCollection.Count-1] as Control;
				// The control after the element's previous combo in tab order, where the tab index
				// renumbering below begins.
				lb = GetNextControl(cb, true);
			}
			ValreRex.NameChecker.Controls.ADDComboCatalog newCb = 
				new ValreRex.NameChecker.Controls.ADDComboCatalog();
			newCb.DropDownStyle = ComboBoxStyle.DropDownList;
			newCb.Font          = new Font("Tahoma", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
			newCb.Location      = ptPosition;
			newCb.Name          = "cb" + m_nTabIndex;
			Graphics g           = newCb.CreateGraphics();
			int nWidthBorder     = SystemInformation.BorderSize.Width * 2 +
						           SystemInformation.HorizontalScrollBarArrowWidth + 4;
			// Width fits the catalog's longest name plus borders and the drop-down arrow.
			int nCbWidth		 = (int)(g.MeasureString(patternElem.Catalog.MaxName, newCb.Font).Width) + 4;
			newCb.Size           = new Size(nCbWidth + nWidthBorder, 21);
			newCb.MaxDropDownItems = 16;
			int nTabIndex = m_nTabIndex++;
			// A repetition takes the tab index right after its element's previous combo, so
			// tabbing moves down the column; m_nTabIndex still advances either way.
			if (cb != null)
			{
				nTabIndex = cb.TabIndex+1;
			}
			newCb.TabIndex      = nTabIndex;
			newCb.SelectionChangeCommitted += new EventHandler(ComboBox_SelectionChangeCommitted);
			newCb.SelectedIndexChanged += new EventHandler(ComboBox_SelectedIndexChanged);
			newCb.Enter         += new EventHandler(comboBox_Enter);
			newCb.Leave         += new EventHandler(comboBox_Leave);
			newCb.KeyPress      += new KeyPressEventHandler(comboBox_KeyPress);
			this.Controls.Add(newCb);
			patternElem.ControlCollection.Add(newCb);

			int nValueWidth = 0;
			int nDescWidth = 0;
			// The widest value and description are measured so the combo can size its drop-down
			// list.
			foreach (CALVARANameCheckerCatalog.CatalogElement element in patternElem.Catalog)
			{
				nValueWidth = Math.Max(nValueWidth, (int)(g.MeasureString(element.Value, newCb.Font).Width));

				string strItem;
				if (element.Description.Length > 0)
				{
					string strDesc;
					if(element.Status == E_STATUS.OBSOLETE)
					{
						strDesc = string.Format("{0} - obsolete", element.Description);
						strItem = string.Format("{0} ({1} - obsolete)", element.Value, element.Description);
					}
					else
					{
						strDesc = element.Description;
						strItem = string.Format("{0} ({1})", element.Value, element.Description);
					}
					nDescWidth = Math.Max(nDescWidth, (int)(g.MeasureString(strDesc, newCb.Font).Width));
				}
				else
				{
					strItem = element.Value;
				}
				newCb.Items.Add(strItem);
			}
			newCb.ValueWidth    = nValueWidth;
			newCb.DescWidth     = nDescWidth;
			newCb.UpdateDropDownWidth();
			g.Dispose();
			//
			// Create label at ComboBox
			//
			Label lb1		   = new Label();
			ptPosition.X       = LABEL_OFFSET/2;
			ptPosition.Y       = LABEL_OFFSET/2;
			lb1.Location       = ptPosition;
			lb1.Name           = "lbl" + m_nTabIndex;
			lb1.Size 		  = new Size(nCbWidth, 15);
			lb1.TabIndex      = m_nTabIndex++;
			lb1.Font          = newCb.Font;
			lb1.BackColor     = newCb.BackColor;
			lb1.Click		  += new EventHandler(label_Click);
			newCb.Controls.Add(lb1);
			// Walks forward in tab order and bumps any control holding the current index, chaining
			// onward. For example, with the new combo at 11, a control at 11 moves to 12 and then
			// one at 12 moves to 13.
			while(lb != null)
			{
				if (lb == newCb)
				{
					lb = GetNextControl(lb, true);
					continue;
				}
				if(lb.TabIndex == nTabIndex)
				{
					nTabIndex++;
					lb.TabIndex = nTabIndex;
				}
				lb = GetNextControl(lb, true);
			}

			return newCb;
		}
		private void comboBox_KeyPress(object sender, KeyPressEventArgs e)
		{
			ComboBox cb = sender as ComboBox;
			DateTime dtNow = DateTime.Now;
			// Default keyboard selection is suppressed; selection is driven only by the
			// accumulated prefix.
			e.Handled=true;
			// 7,500,000 ticks of 100 ns is 0.75 s; a longer pause starts a new search.
			if (dtNow.Ticks - m_dtStart.Ticks > 7500000)
			{
				m_dtStart = dtNow;
				m_strSearch = e.KeyChar.ToString();
			}
			else
			{
				m_strSearch = m_strSearch + e.KeyChar;
			}
			CALVARANamePattern.CALVARAPatternElement patternElem = GetPatternElement(m_NamePattern.Pattern, cb);
			int nIndex = FindStringPartInCatalog(patternElem.Catalog, m_strSearch);
			if(nIndex != -1)
			{
				cb.SelectedIndex = nIndex;
			}
		}
		private void comboBox_Enter(object sender, EventArgs e)
		{
			ComboBox cb = sender as ComboBox;
			// The overlay label covers the combo's text, so it shows the focus highlight itself.
			cb.Controls[0].ForeColor = SystemColors.HighlightText;
			cb.Controls[0].BackColor = SystemColors.Highlight;
		}
		private void comboBox_Leave(object sender, EventArgs e)
		{
			ComboBox cb = sender as ComboBox;
			cb.Controls[0].ForeColor = cb.ForeColor;
			cb.Controls[0].BackColor = cb.BackColor;
		}
		private void label_Click(object sender, EventArgs e)
		{
			Label lb = sender as Label;
			((ComboBox)lb.Parent).DroppedDown = true;
			((ComboBox)lb.Parent).Focus();
		}
		
		private TextBox CreateTextBox(Point ptPosition)
		{
			TextBox newTb        = new TextBox();
			newTb.Font			 = new Font("Tahoma", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
			newTb.Location		 = ptPosition;
			// Callers add the text box to an element's ControlCollection; it is not added here.
			newTb.Size			 = new Size(m_nTextBoxWidth, 21);
			newTb.Name 		     = "tb" + m_nTabIndex;
			newTb.TextChanged    += new EventHandler(textBox_TextChanged);
			newTb.KeyDown        += new KeyEventHandler(textBox_KeyDown);
			newTb.Validating     += new CancelEventHandler(textBox_Validating);
			newTb.TabIndex        = m_nTabIndex++;
			this.Controls.Add(newTb);
			return newTb;
		}
		private void textBox_Validating(object sender, CancelEventArgs e)
		{
			TextBox tb = sender as TextBox;
			CALVARANamePattern.CALVARAPatternElement patternElem = GetPatternElement(m_NamePattern.Pattern, tb);
			// Rejected text keeps focus in the box through e.Cancel; UpperCase mode is checked
			// with its own rules and message.
			if (patternElem != null && CALVARANamePattern.IsAlphaNumeric(tb.Text, patternElem.EditMode == CALVARANamePattern.CALVARAPatternElement.E_EDIT.UpperCase) == false)
			{
				if (patternElem.EditMode == CALVARANamePattern.CALVARAPatternElement.E_EDIT.UpperCase)
				{
					MessageBox.Show("The User Defined text contains illegal characters.\n\nOnly A-Z, 0-9 and '_' characters allowed.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
				else
				{
					MessageBox.Show("The User Defined text contains illegal characters.\n\nOnly A-Z, a-z and 0-9 characters allowed.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
				e.Cancel = true;
			}
			if (patternElem != null && patternElem.EditMode == CALVARANamePattern.CALVARAPatternElement.E_EDIT.UpperCase && tb.Text.Length > 0)
			{
				// In UpperCase mode the first character must be A-Z.
				if (tb.Text[0] < 'A' || tb.Text[0] > 'Z')
				{
					MessageBox.Show("User defined text: First character must be a letter.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					e.Cancel = true;
				}
			}
		}
		private void textBox_KeyDown(object sender, KeyEventArgs e)
		{
			TextBox tb = sender as TextBox;
			CALVARANamePattern.CALVARAPatternElement patternElem = GetPatternElement(m_NamePattern.Pattern, tb);
			if (patternElem != null && 
				(patternElem.EditMode == CALVARANamePattern.CALVARAPatternElement.E_EDIT.AlphaNumeric || 
				 patternElem.EditMode == CALVARANamePattern.CALVARAPatternElement.E_EDIT.UpperCase)
				)
			{
				// Blocks letters pressed with Alt or Ctrl and any other key except digits, keypad
				// digits, editing and arrow keys, and one extra Shift combination in UpperCase
				// mode. KeyData includes modifiers, so Shift with a digit is blocked.
				if (((e.KeyCode < Keys.A || e.KeyCode > Keys.Z) || e.Alt || e.Control) &&
					((e.KeyData < Keys.D0 || e.KeyData > Keys.D9)) &&
					((e.KeyData < Keys.NumPad0 || e.KeyData > Keys.NumPad9)) &&
					e.KeyData != Keys.Delete &&
					e.KeyData != Keys.Left &&
					e.KeyData != Keys.Right &&
					e.KeyData != Keys.Up &&
					e.KeyData != Keys.Down &&
					e.KeyData != Keys.Back &&
					e.KeyData != Keys.Home &&
					e.KeyData != Keys.End &&
					!
					(patternElem.EditMode == CALVARANamePattern.CALVARAPatternElement.E_EDIT.UpperCase && e.KeyValue == 0xBD && e.Shift == true)
					)
				{
					e.Handled        = true;
					e.SuppressKeyPress = true;
				}
			}
		}
		private void textBox_TextChanged(object sender, EventArgs e)
		{
			TextBox tb = sender as TextBox;
			CALVARANamePattern.CALVARAPatternElement patternElem = GetPatternElement(m_NamePattern.Pattern, tb);
			if (patternElem != null && patternElem.EditMode == CALVARANamePattern.CALVARAPatternElement.E_EDIT.UpperCase)
			{
				// Converts to uppercase while keeping the caret in place, because assigning Text
				// moves it.
				int nSelStart = tb.SelectionStart;
				tb.Text = tb.Text.ToUpper();
				tb.SelectionStart = nSelStart;
			}
			GenerateName();
		}
		
		private Button CreateButton(Point ptPosition, bool bAdd)
		{
			Button btAdd       = new Button();
			btAdd.Location     = ptPosition;
			btAdd.Name         = bAdd ? ("btAdd" + m_nTabIndex) : ("btRemove" + m_nTabIndex);
			btAdd.TabIndex     = m_nTabIndex++;
			btAdd.Text         = bAdd ? "+" : "-";
			// 16x16 buttons so + and - fit on the caption row.
			btAdd.Size 		   = new Size(16, 16);
			if(bAdd)
			{
				btAdd.Click += new EventHandler(btAdd_Click);
			}
			else
			{
				btAdd.Click += new EventHandler(btRemove_Click);
			}
			this.Controls.Add(btAdd);
			return btAdd;
		}
		private void GenerateName()
		{
			// Finds the row window of the first top-level element with controls. The minimum is
			// its first control's row; the maximum is the last control of its first block, or
			// unbounded when it has one control.
			string strName 			 = "";
			int    nYMinPos          = 0;
			int    nYMaxPos          = Int32.MaxValue;
			foreach (CALVARANamePattern.CALVARAPatternElement pattern_elem in m_NamePattern.Pattern)
			{
				if (pattern_elem.ControlCollection.Count > 0)
				{
					Control c1 = pattern_elem.ControlCollection[0] as Control;
					nYMinPos   = c1.Top;
					if(c1 is Label)
					{
						nYMinPos -= LABEL_OFFSET;
					}
					if (pattern_elem.ControlCollection.Count > 1)
					{
						Control c2 = c1;
						for (int i=1; i<pattern_elem.ControlCollection.Count; i++)
						{
							c1 = pattern_elem.ControlCollection[i] as Control;
							if (c1.Top - c2.Top > CONTROL_OFFSET)
							{
								break;
							}
							c2 = c1;
						}
						nYMaxPos = c2.Top;
					}
					break;
				}
			}
			GenerateName(m_NamePattern.Pattern, ref strName, false, ref nYMinPos, nYMaxPos);
			if (strName.Length > 0)
			{
				// The label shows the name and its length, for example "AB_12 (5)".
				lblName.Text = strName + " (" + strName.Length.ToString() + ")";
			}
			else
			{
				lblName.Text = strName;
			}
			m_strName = strName;
		}
		/// <summary>
		/// Concatenates control texts row by row. nCount is the number of repetition rows, taken
		/// from non-delimiter elements and set to at least 1 for a group that starts with a nested
		/// group.
		/// </summary>
		private void GenerateName(CALVARAPatternElementCollection pattern, ref string strName, bool bParentOptional, ref int nYMinPos, int nYMaxPos)
		{
			if (pattern.Count > 0)
			{
				int nCount = pattern[0].ControlCollection.Count;
				foreach(CALVARANamePattern.CALVARAPatternElement pattern_elem in pattern)
				{
					if(pattern_elem.Text == null)
					{
						nCount = Math.Max(nCount, pattern_elem.ControlCollection.Count);
					}
				}
				if (nCount == 0 && pattern[0].SubElements != null)
				{
					nCount = 1;
				}
				int nYPos = nYMinPos;
				int nTopVal = nYMinPos;
				for(int i=0; i<nCount; i++)
				{
					bool bFound = false;
					// In an optional group, delimiters on row i are only included when some
					// non-delimiter control on that row has text, so an empty optional repetition
					// adds nothing.
					if(bParentOptional)
					{
						foreach(CALVARANamePattern.CALVARAPatternElement pattern_elem in pattern)
						{
							if(pattern_elem.Text == null && pattern_elem.ControlCollection.Count > i)
							{
								Control co = pattern_elem.ControlCollection[i] as Control;
								if(co.Text.Length > 0)
								{
									bFound = true;
									break;
								}
							}
						}
					}
					foreach(CALVARANamePattern.CALVARAPatternElement pattern_elem in pattern)
					{
						if(pattern_elem.Text == null || bParentOptional == false || bFound == true)
						{
							if(pattern_elem.ControlCollection.Count > 0)
							{
								int nLen = pattern_elem.ControlCollection.Count;
								Control lastCo = null;
								for(int c=0; c<nLen; c++)
								{
									Control co = pattern_elem.ControlCollection[c] as Control;
									if (co.Top >= nYMinPos)
									{
										// When there is no upper bound, reading an element stops
										// at its first gap larger than one row.
										if (nYMaxPos == Int32.MaxValue && lastCo != co)
										{
											if (lastCo != null && co.Top - lastCo.Top > CONTROL_OFFSET)
											{
												break;
											}
											lastCo = co;
										}
										if (co.Top >= nYMinPos && co.Top <= nYMaxPos)
										{
											if (co.Top > nYPos)
											{
												// nYPos tracks one past the lowest row used, so the
												// next iteration starts below it.
												nYPos = co.Top + 1;
											}
											string strControlText = "";
											if(co is System.Windows.Forms.ComboBox)
											{
												// Combo text is read from the overlay label, so only
												// the value is added.
												strControlText = co.Controls[0].Text;
											}
											else
											{
												strControlText = co.Text;
											}
											if(strControlText.Length > 0)
											{
												strName = strName + strControlText;
											}
										}
									}
								}
							}
						}
						if (pattern_elem.SubElements != null)
						{
							int nYMinPosLocal = nYMinPos;
							int nYMaxPosLocal = nYMaxPos;
							// Inside an optional parent, a nested group is read with no upper
							// bound.
							if (bParentOptional)
							{
								nYMaxPosLocal = Int32.MaxValue;
							}
							GenerateName(pattern_elem.SubElements, ref strName, pattern_elem.Optional, ref nYMinPosLocal, nYMaxPosLocal);
							nTopVal = nYMinPosLocal;
						}
					}
					// The next repetition starts below both this row and whatever nested groups
					// used.
					nYMinPos = Math.Max(nYPos, nTopVal);
				}
			}
		}
	}
}
