/*
 * Loads a name-checker XML file through VITXML and builds a CALVARANameChecker from a checker
 * element, which reads its identity, its exception-list name and its name patterns, and keeps the
 * patterns sorted by ID. CheckName and FindMatchingPattern walk that sorted collection in passes:
 * first for a pattern that matches the name and checks as VALID or TOLERATED, then, when a type is
 * given, patterns of that type, then any matching pattern. GetNameParts uses only the first pass.
 * CheckName shows modal dialogs unless its silent flags suppress them, and BuildName always shows
 * one.
 */
using System;
using System.IO;
using System.Xml;
using System.Windows.Forms;
using System.Text;
using System.Collections;

namespace ValreRex.NameChecker
{
	/// <summary>
	/// Summary description for VITXML: Handles the access to the CALVARA NameChecker(s) XML file(s).
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public class VITXML
	{
		/// <summary>
		/// Set by OpenXMLFile or the constructor and cleared by CloseXMLFile; it is the search root
		/// for every lookup made without a parent node.
		/// </summary>
		XmlDocument		m_XMLDoc;
		string			m_strXMLFilePath;
		XmlNode			m_xmlNameCheckers;

		public VITXML()
		{
			m_XMLDoc = null;
			m_xmlNameCheckers = null;
		}

		public VITXML(XmlDocument xDoc)
		{
			m_XMLDoc = xDoc;
			m_xmlNameCheckers = null;
		}

		~VITXML()
		{
			m_XMLDoc = null;
		}

		internal XmlNode NameCheckersNode
		{
			get {return m_xmlNameCheckers;}
		}

		/// <summary>
		/// Returns the loaded document, or null after a message box. A missing file clears the
		/// stored path but keeps any earlier document. If Load throws, m_XMLDoc already refers to
		/// the new, not fully loaded document.
		/// </summary>
		public XmlDocument OpenXMLFile(string strXMLFilePath)
		{
			try
			{
				if (File.Exists(strXMLFilePath))
				{
					// reset last XML file
					m_XMLDoc = null;

					// new XML file
					m_strXMLFilePath = strXMLFilePath;

					// open new one
					m_XMLDoc = new XmlDocument();
					// With no resolver, Load does not fetch external resources the file refers to,
					// such as a DTD.
					m_XMLDoc.XmlResolver = null;
					m_XMLDoc.Load(strXMLFilePath);

					return m_XMLDoc;
				}
				else
				{
					MessageBox.Show("It's not possible to open the XML file!\nReason: The file doesn't exist or the file path is wrong.");
					m_strXMLFilePath = "";
					return null;
				}
			}
			catch (Exception e)
			{
				MessageBox.Show("Loading XML file failed!\nReason: " + e.Message);
				return null;
			}
		}

		/// <summary>
		/// Drops both references so that later lookups without a parent node find no document, then
		/// forces a garbage collection.
		/// </summary>
		public void CloseXMLFile()
		{
			// release used objects
			m_xmlNameCheckers = null;
			m_XMLDoc = null;

			// run garbage collector
			System.GC.Collect();
		}

		/// <summary>
		/// Returns the text of attribute strAttr on the first element named strNodeName below
		/// xmlNodeParent, or anywhere in the document when the parent is null. A missing document,
		/// node or attribute each shows a message box and yields an empty string, so callers can't
		/// tell an absent attribute from an empty one.
		/// </summary>
		public string GetAttribute(XmlNode xmlNodeParent, string strNodeName, string strAttr)
		{
			string strRet;

			try
			{
				strRet = "";
				if (m_XMLDoc != null)
				{
					// find node
					XmlNode xmlNode;
					// The './/' prefix searches descendants only, so the parent itself never
					// matches; '//' searches the whole document.
					if (xmlNodeParent != null)
						xmlNode = xmlNodeParent.SelectSingleNode(".//" + strNodeName);
					else
						xmlNode = m_XMLDoc.SelectSingleNode("//" + strNodeName);
					if (xmlNode != null)
					{		
						// get attribute
						XmlNode xmlSource = xmlNode.Attributes.GetNamedItem(strAttr);
						if (xmlSource != null)
						{
							strRet = xmlSource.InnerText;
						}
						else
							MessageBox.Show("Can't get the node '" + strAttr + "'!");
					}
					else
						MessageBox.Show("Can't select the node '" + strNodeName + "'!");
				}
				else
					MessageBox.Show("Can't get the attribute '" + strAttr + "' of node '" + strNodeName + "'!\nReason: Invalid XML document.");
			}
			catch (XmlException e)
			{
				MessageBox.Show("Can't get the attribute '" + strAttr + "' of node '" + strNodeName + "'!\nReason: " + e.Message);
				strRet = "";
			}
			return strRet;
		}
		/// <summary>
		/// Quiet overload that reads the attribute straight off the given node. It returns an empty
		/// string without any message when the node is missing, when it has no attribute collection
		/// (as with non-element nodes) or when the attribute is missing.
		/// </summary>
		internal string GetAttribute(XmlNode xmlNode, string strAttr)
		{
			string strRet = "";

			try
			{
				if ((xmlNode != null) && (xmlNode.Attributes != null))
				{
					// get attribute
					XmlNode xmlSource = xmlNode.Attributes.GetNamedItem(strAttr);
					if (xmlSource != null)
					{
						strRet = xmlSource.InnerText;
					}
				}
			}
			catch (XmlException e)
			{
				MessageBox.Show("Can't get the attribute '" + strAttr + "' of node '" + xmlNode.Name + "'!\nReason: " + e.Message);
			}
			return strRet;
		}

		/// <summary>
		/// Uses the same search rules as GetAttribute and returns null when nothing matches.
		/// strNode is pasted in as an XPath step, so it may carry predicates.
		/// </summary>
		public XmlNode GetNode(XmlNode xmlNodeParent, string strNode)
		{
			try
			{
				XmlNode nodeCur = null;
				if (xmlNodeParent != null)
					nodeCur = xmlNodeParent.SelectSingleNode(".//" + strNode);
				else
					nodeCur = m_XMLDoc.SelectSingleNode("//" + strNode);
				return (nodeCur);
			}
			catch (XmlException exp)
			{
				MessageBox.Show("The XML function SelectSingleNode() failed!\nReason: " + exp.Message);
				return null;
			}
		}
		internal XmlNode GetNodeByAttr(XmlNode xmlNodeParent, string strNode, string strAttr, string strAttrValue)
		{
			try
			{
				XmlNode nodeCur = null;
				// Example: for strNode pattern, strAttr ID and value abc, the query is
				// .//pattern[@ID = 'abc']. Without a parent it runs from the document node, which
				// covers the whole tree.
				string strXQuery = string.Format(".//{0}[@{1} = {2}]", strNode, strAttr, XPathLiteral(strAttrValue));
				if (xmlNodeParent != null)
					nodeCur = xmlNodeParent.SelectSingleNode(strXQuery);
				else
					nodeCur = m_XMLDoc.SelectSingleNode(strXQuery);
				return (nodeCur);
			}
			catch (XmlException exp)
			{
				MessageBox.Show("The XML function SelectSingleNode() failed!\nReason: " + exp.Message);
				return null;
			}
		}
		/// <summary>
		/// Builds an XPath 1.0 literal, which has no escape character. A value without an
		/// apostrophe gets single quotes, and a null value gives ''. A value with an apostrophe but
		/// no double quote gets double quotes. A value with both is split at each apostrophe and
		/// joined with concat: a'b"c becomes concat('a', "'", 'b"c').
		/// </summary>
		private static string XPathLiteral(string strValue)
		{
			if ((strValue == null) || (strValue.IndexOf('\'') < 0))
				return "'" + strValue + "'";
			if (strValue.IndexOf('"') < 0)
				return "\"" + strValue + "\"";
			return "concat('" + strValue.Replace("'", "', \"'\", '") + "')";
		}
		/// <summary>
		/// Returns an empty list when nothing matches, and null only after a reported XmlException.
		/// </summary>
		internal XmlNodeList GetNodeList(XmlNode xmlNodeParent, string strNode)
		{
			try
			{
				XmlNodeList nodeCur = null;
				if (xmlNodeParent != null)
					nodeCur = xmlNodeParent.SelectNodes(".//" + strNode);
				else
					nodeCur = m_XMLDoc.SelectNodes("//" + strNode);
				return (nodeCur);
			}
			catch (XmlException exp)
			{
				MessageBox.Show("The XML function SelectNodes() failed!\nReason: " + exp.Message);
				return null;
			}
		}
	}

	/// <summary>
	/// Summary description for CALVARANameChecker.
	/// </summary>
	[System.Runtime.InteropServices.Guid("8103ddbd-2f97-4dba-acc1-0f823118c567"), System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
	public class CALVARANameChecker : IVITNameChecker
	{
		CALVARANameCheckerManager				m_Manager;
		VITXML								m_xml;
		/// <summary>
		/// The checker's own element; identity attributes are read from it and the Patterns element
		/// is searched below it.
		/// </summary>
		XmlNode								m_xmlNodeChecker;
		string								m_strNameOfNameChecker;
		string								m_strVersion;
		bool								m_bAllowInvalidNames;
		/// <summary>
		/// Exception-list name read from the Patterns element, used for catalog exception lookups
		/// and copied onto each pattern. It stays null if no Patterns element was read.
		/// </summary>
		string								m_strExceptions;
		CALVARANamePatternCollection			m_NamePatternCollection;
		IVITPatternAccess					m_accessPattern;
		IVITCatalogAccess					m_accessCatalog;

		/// <summary>
		/// All configuration is read during construction. The catalog access is handed to every
		/// pattern and used for the exception checks.
		/// </summary>
		public CALVARANameChecker(CALVARANameCheckerManager manager, VITXML xml, XmlNode xmlNodeChecker, IVITPatternAccess accessPattern, IVITCatalogAccess accessCatalog)
		{
			m_Manager = manager;
			m_xml = xml;
			m_xmlNodeChecker = xmlNodeChecker;
			m_accessPattern = accessPattern;
			m_accessCatalog = accessCatalog;
			m_NamePatternCollection = new CALVARANamePatternCollection();
			ReadXMLData();
		}

		public string NameOfNameChecker
		{
			get {return m_strNameOfNameChecker.Trim();}
		}

		public string Version
		{
			get {return m_strVersion;}
		}

		public bool AllowInvalidNames
		{
			get {return m_bAllowInvalidNames;}
		}

		public CALVARANamePatternCollection NamePattern
		{
			get {return m_NamePatternCollection;}
		}

		#region Access XML file(s)

		/// <summary>
		/// Reads in a fixed order: the global flag, the identity, then the Patterns element with
		/// its exception-list name and one pattern per child, sorted by ID at the end. When m_xml
		/// is null nothing is read and the collection stays empty.
		/// </summary>
		private void ReadXMLData()
		{
			XmlNode					xmlNodeParent;
			CALVARANamePattern			namePattern;

			if (m_xml != null)
			{
				// Takes the first NameCheckers element in the whole document, so every checker in
				// the file shares this flag. Only the exact value yes gives true; a missing node
				// or attribute gives false after a message box.
				m_bAllowInvalidNames = m_xml.GetAttribute(null, "NameCheckers", "AllowInvalidNames") == "yes";
				// Identification
				m_strNameOfNameChecker = m_xml.GetAttribute(m_xmlNodeChecker, "ID");
				m_strVersion = m_xml.GetAttribute(m_xmlNodeChecker, "version");

				//
				// Name Patterns: We could have simple named elements or named elements combined with spaces.
				//
				//	<action_hyb_01>Mode_Op_%</action_hyb_01>
				//	<axis_hyb_01>(XAxis|YAxis|ZAxis)</axis_hyb_01>
				//	<define_hyb_01>CpStepSize#Cp#Step_Size_</define_hyb_01>
				//
				xmlNodeParent = m_xml.GetNode(m_xmlNodeChecker, "Patterns");
				// A missing or childless Patterns element ends reading with a warning, leaving no
				// patterns and no exception-list name.
				if ((xmlNodeParent == null) || (xmlNodeParent.HasChildNodes == false))
				{
					MessageBox.Show(null, "Error reading XML file: 'Patterns' tag doesn't exist!", "CALVARANameChecker", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					return;
				}

				// get exceptions
				m_strExceptions = m_xml.GetAttribute(xmlNodeParent, "exceptions");

				XmlNodeList xmlNodeList = xmlNodeParent.ChildNodes;
				foreach (XmlNode xmlNode in xmlNodeList)
				{
					// Comment nodes are skipped, and every other child becomes a pattern whatever
					// its element name. Add rejects a pattern whose ID repeats an earlier one.
					if (xmlNode.NodeType != System.Xml.XmlNodeType.Comment)
					{
						namePattern = new CALVARANamePattern(m_xml, xmlNode, m_accessCatalog);
						namePattern.ExceptionsName = m_strExceptions;
						m_NamePatternCollection.Add(namePattern);
					}
				}

				// sort collection
				m_NamePatternCollection.SortByName();
			}
		}

		#endregion

		#region Name Checker main functions

		/// <summary>
		/// Picks the first matching pattern that checks as VALID or TOLERATED. Failing that, and
		/// when a type is given, it picks the first matching pattern of exactly that type, whatever
		/// its result. Failing that, it picks the first matching pattern at all. Order is by ID,
		/// and null means no pattern matches.
		/// </summary>
		internal CALVARANamePattern FindMatchingPattern(string strName, E_TYPE eType)
		{
			string			strCheckResult;
			E_RESULT		eRetVal;

			// find a matching pattern of the type
			foreach (CALVARANamePattern nameElem in m_NamePatternCollection)
			{
				if (nameElem.IsNamePatternMatching(strName, eType) == true)
				{
					eRetVal = nameElem.CheckName(strName, eType, out strCheckResult);
					if ((eRetVal == E_RESULT.VALID) || (eRetVal == E_RESULT.TOLERATED))
					{
						return nameElem;
					}
				}
			}

			// find matching pattern
			if (eType != E_TYPE.DO_TYPE_NO)
			{
				foreach (CALVARANamePattern nameElem in m_NamePatternCollection)
				{
					if ((nameElem.Type == eType) && (nameElem.IsNamePatternMatching(strName, eType) == true))
						return nameElem;
				}
			}

			//  find any matching pattern
			foreach (CALVARANamePattern nameElem in m_NamePatternCollection)
			{
				if (nameElem.IsNamePatternMatching(strName, eType) == true)
					return nameElem;
			}
			return null;
		}

		/// <summary>
		/// Joins the descriptions of status elements that have a keyword and a non-empty
		/// description, one space apart. Example: descriptions Mode, empty and Step give "Mode
		/// Step". A null or empty collection gives an empty string.
		/// </summary>
		internal string GetLongNameFromDesc(CALVARAStatusElementCollection statusCollection)
		{
			if ((statusCollection == null) || (statusCollection.Count == 0))
				return "";

			StringBuilder strLongName = new StringBuilder();
			foreach (CALVARANamePattern.StatusElement sElem in statusCollection)
			{
				if ((sElem.KeyWord != null) && (sElem.KeyWordDescription != null) && (sElem.KeyWordDescription.Length > 0))
				{
					strLongName.Append(sElem.KeyWordDescription);
					strLongName.Append(" ");
				}
			}
			// Drops the trailing space left by the loop.
			if (strLongName.Length > 0)
				strLongName.Length -= 1;
			return strLongName.ToString();
		}

		/// <summary>
		/// Performs the exception check alone and never shows a dialog. It returns NOT_VALID when
		/// there is no catalog access.
		/// </summary>
		public E_RESULT ValidByException(string strName, out string strCheckResult)
		{
			strCheckResult = "";
			if (m_accessCatalog != null)
			{
				if (m_accessCatalog.IsException(m_strExceptions, strName) == true)
				{
					strCheckResult = string.Format("The Name '{0}' is valid by the exception list '{1}'.", strName, m_strExceptions);
					return E_RESULT.VALID_BY_EXCEPTION;
				}
			}
			return E_RESULT.NOT_VALID;
		}

		/// <summary>
		/// Checks the exception list first, then runs the pattern passes, then decides on a dialog
		/// from the silent flags. strValidName stays the raw name unless a dialog ends with OK.
		/// After any dialog, CancelAll and then IgnoreAll override the result.
		/// </summary>
		public E_RESULT CheckName(string strRawName, out string strValidName, out string strLongName, E_TYPE eType, out string strCheckResult, bool bSilentOnSuccess, bool bSilentOnError)
		{
			E_RESULT			eRetVal = E_RESULT.NOT_VALID;

			strValidName = strRawName;
			strLongName = "";
			strCheckResult = "";

			// Is the Name valid by exception?
			if ((m_accessCatalog != null) && (m_accessCatalog.IsException(m_strExceptions, strRawName) == true))
			{
				strCheckResult = string.Format("The Name '{0}' is valid by the exception list '{1}'.", strRawName, m_strExceptions);
				strValidName = strRawName;
				// The name is accepted here, yet only bSilentOnError suppresses the dialog. Unless
				// the dialog ends with OK, the result stays NOT_VALID.
				if (bSilentOnError == true)
					return E_RESULT.VALID_BY_EXCEPTION;
				CALVARAStatusElementCollection	statusCollection = new CALVARAStatusElementCollection();
				CALVARANamePattern.StatusElement	statusElem = new CALVARANamePattern.StatusElement("", "Name Checker", strCheckResult, -1, true);
				statusCollection.Add(statusElem);
				frmNameChecker frmNC = new frmNameChecker(m_Manager, this, null, statusCollection);
				frmNC.Type = eType;
				frmNC.CheckedName = strRawName;
				frmNC.CheckResult = E_RESULT.VALID_BY_EXCEPTION;
				if (frmNC.ShowDialog() == DialogResult.OK)
				{
					strValidName = frmNC.CheckedName;
					eRetVal = frmNC.CheckResult;
				}
				if (frmNC.CancelAll == true)
					eRetVal = E_RESULT.CANCEL_ALL;
				else if (frmNC.IgnoreAll == true)
					eRetVal = E_RESULT.IGNORE_ALL;
				frmNC.Dispose();
				return eRetVal;
			}

			// bStopChecking blocks the later passes. This pass sets it only on success, while the
			// type passes set it as soon as a pattern of the type is used.
			bool			bStopChecking = false;
			CALVARANamePattern	nameElem = null;
			foreach (CALVARANamePattern nameElemTmp in m_NamePatternCollection)
			{
				if (nameElemTmp.IsNamePatternMatching(strRawName, eType) == true)
				{
					nameElem = nameElemTmp;
					// nameElem keeps the last pattern checked, so after a failed pass the dialog
					// shows that pattern and its result.
					eRetVal = nameElem.CheckName(strRawName, eType, out strCheckResult);
					if ((eRetVal == E_RESULT.VALID) || (eRetVal == E_RESULT.TOLERATED))
					{
						bStopChecking = true;
						strValidName = strRawName;
						// When a success must be shown, the loop exits to the dialog below, and
						// the long name is filled only if that dialog ends with OK.
						if (bSilentOnSuccess == false) break;
						strLongName = GetLongNameFromDesc(nameElem.Status);
						return eRetVal;
					}
				}
			}

			// look for the type
			if ((bStopChecking == false) && (eType != E_TYPE.DO_TYPE_NO))
			{
				// Prefers patterns of the given type that also match the name; this runs only when
				// the first pass had no success.
				foreach (CALVARANamePattern nameElemTmp in m_NamePatternCollection)
				{
					if ((nameElemTmp.Type == eType) && (nameElemTmp.IsNamePatternMatching(strRawName, eType) == true))
					{
						bStopChecking = true;
						nameElem = nameElemTmp;
						eRetVal = nameElem.CheckName(strRawName, eType, out strCheckResult);
						if ((eRetVal == E_RESULT.VALID) || (eRetVal == E_RESULT.TOLERATED))
						{
							strValidName = strRawName;
							if (bSilentOnSuccess == false) break;
							strLongName = GetLongNameFromDesc(nameElem.Status);
							return eRetVal;
						}

					}
				}
				// No pattern of the type matched the name, so the name is checked against every
				// pattern of that type anyway. Unless one succeeds, this ends on the last such
				// pattern.
				if (bStopChecking == false)
				{
					foreach (CALVARANamePattern nameElemTmp in m_NamePatternCollection)
					{
						if (nameElemTmp.Type == eType)
						{
							bStopChecking = true;
							nameElem = nameElemTmp;
							eRetVal = nameElem.CheckName(strRawName, eType, out strCheckResult);
							if ((eRetVal == E_RESULT.VALID) || (eRetVal == E_RESULT.TOLERATED))
							{
								strValidName = strRawName;
								if (bSilentOnSuccess == false) break;
								strLongName = GetLongNameFromDesc(nameElem.Status);
								return eRetVal;
							}

						}
					}
				}
			}

			// Reached when no type was given or when no pattern has that type; scans the
			// name-matching patterns once more.
			if (bStopChecking == false)
			{
				foreach (CALVARANamePattern nameElemTmp in m_NamePatternCollection)
				{
					if (nameElemTmp.IsNamePatternMatching(strRawName, eType) == true)
					{
						nameElem = nameElemTmp;
						eRetVal = nameElem.CheckName(strRawName, eType, out strCheckResult);
						if ((eRetVal == E_RESULT.VALID) || (eRetVal == E_RESULT.TOLERATED))
						{
							strValidName = strRawName;
							if (bSilentOnSuccess == false) break;
							strLongName = GetLongNameFromDesc(nameElem.Status);
							return eRetVal;
						}
					}
				}
			}

			if (nameElem != null)
			{
				// && binds before ||: a success shows the dialog unless bSilentOnSuccess, and any
				// result other than VALID shows it unless bSilentOnError. Example: NOT_VALID with
				// bSilentOnError true returns NOT_VALID and the raw name without a dialog.
				if (((eRetVal == E_RESULT.VALID) || (eRetVal == E_RESULT.TOLERATED)) && (bSilentOnSuccess == false) ||
					((eRetVal != E_RESULT.VALID) && (bSilentOnError == false)))
				{
					frmNameChecker frmNC = new frmNameChecker(m_Manager, this, nameElem, nameElem.Status);
					frmNC.Type = eType;
					frmNC.CheckedName = strRawName;
					frmNC.CheckResult = eRetVal;
					DialogResult	dResult = frmNC.ShowDialog();
					// OK takes the edited name, the dialog's final result and a long name built
					// from the dialog's status collection.
					if (dResult == DialogResult.OK)
					{
						strValidName = frmNC.CheckedName;
						strLongName = GetLongNameFromDesc(frmNC.StatusCollection);
						eRetVal = frmNC.CheckResult;
					}
					if (frmNC.CancelAll == true)
						eRetVal = E_RESULT.CANCEL_ALL;
					else if (frmNC.IgnoreAll == true)
						eRetVal = E_RESULT.IGNORE_ALL;
					frmNC.Dispose();
				}
			}
			else
			{
				// No pattern was used in any pass, so the result stays NOT_VALID unless the dialog
				// changes it.
				strCheckResult = "No suitable Name Checker pattern found for the given name.";
				if (bSilentOnError == false)
				{
					CALVARAStatusElementCollection	statusCollection = new CALVARAStatusElementCollection();
					CALVARANamePattern.StatusElement	statusElem = new CALVARANamePattern.StatusElement("", "Name Checker", "No suitable Name Checker pattern found for the given name.", -1, true);
					statusCollection.Add(statusElem);
					frmNameChecker frmNC = new frmNameChecker(m_Manager, this, null, statusCollection);
					frmNC.Type = eType;
					frmNC.CheckedName = strRawName;
					frmNC.CheckResult = eRetVal;
					DialogResult	dResult = frmNC.ShowDialog();
					if (dResult == DialogResult.OK)
					{
						strValidName = frmNC.CheckedName;
						strLongName = GetLongNameFromDesc(frmNC.StatusCollection);
						eRetVal = frmNC.CheckResult;
					}
					if (frmNC.CancelAll == true)
						eRetVal = E_RESULT.CANCEL_ALL;
					else if (frmNC.IgnoreAll == true)
						eRetVal = E_RESULT.IGNORE_ALL;
					frmNC.Dispose();
				}
			}
			return eRetVal;
		}

		/// <summary>
		/// eType is both the type the builder starts with and the one it returns. On cancel the
		/// name is empty, the type is DO_TYPE_NO and the result is false.
		/// </summary>
		public bool BuildName(string strRawName, out string strValidName, ref E_TYPE eType)
		{
			frmNameBuilder frmNB = new frmNameBuilder(this, strRawName, eType);
			if (frmNB.ShowDialog() == DialogResult.OK)
			{
				strValidName = frmNB.BuiltName;
				eType = frmNB.TypeID;
				frmNB.Dispose();
				return true;
			}
			else
			{
				strValidName = "";
				eType = E_TYPE.DO_TYPE_NO;
				frmNB.Dispose();
				return false;
			}
		}

		/// <summary>
		/// Splits a name into catalog keywords using the first pattern that matches it and checks
		/// as VALID or TOLERATED. alParts gets one list per entry of alCatalogNames, at the same
		/// index. Returns true if any non-error status element names one of the catalogs.
		/// </summary>
		public bool GetNameParts(string strName, System.Collections.ArrayList alCatalogNames, ref System.Collections.ArrayList alParts)
		{
			// clear part list and create an entry for every catalog name
			alParts.Clear();
			int nCount = alCatalogNames.Count;
			for (int i = 0; i < nCount; i++)
				alParts.Add(new System.Collections.ArrayList());

			// Is the Name valid by exception?
			if ((m_accessCatalog != null) && (m_accessCatalog.IsException(m_strExceptions, strName) == true))
			{
				// An excepted name returns false but leaves the empty per-catalog lists in place.
				return false;
			}

			string			strCheckResult;
			foreach (CALVARANamePattern nameElem in m_NamePatternCollection)
			{
				if (nameElem.IsNamePatternMatching(strName, E_TYPE.DO_TYPE_NO) == true)
				{
					E_RESULT	eRetVal = nameElem.CheckName(strName, E_TYPE.DO_TYPE_NO, out strCheckResult);
					if ((eRetVal == E_RESULT.VALID) || (eRetVal == E_RESULT.TOLERATED))
					{
						bool	bCatalogNamesFound = false;
						// Example: catalogs [Axis, Mode] with elements Mode/Op, Axis/XAxis and
						// Mode/Op give [[XAxis], [Op]] and true. The repeated Op is skipped but
						// still counts as found.
						foreach (CALVARANamePattern.StatusElement sElem in nameElem.Status)
						{
							if ((sElem.Error == false) && (sElem.IsCatalog == true))
							{
								for (int i = 0; i < nCount; i++)
								{
									if ((string)alCatalogNames[i] == sElem.Catalog)
									{
										bool	bDuplicates = false;
										bCatalogNamesFound = true;
										ArrayList	alTmp = (ArrayList)alParts[i];
										foreach (string strTmp in alTmp)
										{
											if (strTmp == sElem.KeyWord)
											{
												bDuplicates = true;
												break;
											}
										}
										if (bDuplicates == true) break;
										alTmp.Add(sElem.KeyWord);
										break;
									}
								}
							}
						}
						return bCatalogNamesFound;
					}
				}
			}
			// No pattern accepted the name, so unlike the exception case alParts ends with no
			// lists at all.
			alParts.Clear();
			return false;
		}
		#endregion Name Checker main functions
	}
}
