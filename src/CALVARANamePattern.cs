/*
 * Checks a name against a pattern tree read from an XML pattern node and produces a verdict and a
 * report with one entry per segment. The constructor reads the node's ID, maxLength and DOType
 * attributes and builds nested CALVARAPatternElement collections, fetching catalogs through the
 * catalog access interface. Public CheckName first consults the exception list, then runs the
 * recursive private CheckName repeatedly. Each pass consumes the name from the front, appends
 * StatusElement entries, sets the shared error and tolerated flags, and records optional or
 * repeated groups as skip points so that later passes can skip them one at a time. The best failed
 * pass is then reported, followed by remainder, semantic type and length checks.
 */
using System;
using System.Xml;
using System.Collections;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ValreRex.NameChecker
{
	/// <summary>
	/// Holds one parsed pattern plus the state of the latest check; Status, SkipInfo and the flags
	/// are overwritten by every call to CheckName or IsNamePatternMatching, so results stay
	/// readable only until the next check starts.
	/// </summary>
	[ComVisible(false)]
	public class CALVARANamePattern
	{
		#region Private member variables
		/// <summary>
		/// Helper used to read attributes and to look up referenced Pattern nodes; when it is null
		/// the constructor reads nothing and every field keeps its default, so MaxNameLength is 0.
		/// </summary>
		private VITXML m_xml;
		private XmlNode m_xmlNodePattern;
		private string m_strID;
		private E_TYPE m_eType;
		private int m_nMaxNameLength;
		/// <summary>
		/// Top-level element list; nested groups hang below it as SubElements, and collection
		/// references are compared by identity in skip entries and catalog searches.
		/// </summary>
		private CALVARAPatternElementCollection m_Pattern = null;
		private string m_strExceptions;
		/// <summary>
		/// May be null: then no exception lookup happens and every catalog lookup in GetCatalog
		/// fails.
		/// </summary>
		private IVITCatalogAccess m_accessCatalog;
		/// <summary>
		/// Report of the current pass; public CheckName assigns a fresh collection before each
		/// retry, so collections saved from earlier passes are not appended to.
		/// </summary>
		private CALVARAStatusElementCollection m_StatusCollection;
		/// <summary>
		/// Skip points in the order groups were visited during a pass: one StackElement per visit
		/// of an optional or multiple group, including each repetition of a multiple group.
		/// </summary>
		private ArrayList m_arrayListSkipInfo;
		/// <summary>
		/// Cursor into m_arrayListSkipInfo for the running pass; reset to 0 before each pass and
		/// advanced at every optional or multiple group visit.
		/// </summary>
		private int m_nStackIndex;
		/// <summary>
		/// Set anywhere in the recursion when a mandatory part fails and never cleared inside it,
		/// so one failure marks the whole pass.
		/// </summary>
		private bool m_bError;
        private bool m_bTolerated; // Name accepted but with error proposal
		#endregion

		#region public CALVARANamePattern(VITXML xml, XmlNode xmlPattern, IVITCatalogAccess accessCatalog)
		/// <summary>
		/// Parsing happens here, so catalog lookups, and any message box shown by GetCatalog, occur
		/// during construction.
		/// </summary>
		public CALVARANamePattern(VITXML xml, XmlNode xmlPattern, IVITCatalogAccess accessCatalog)
		{
			m_xml = xml;
			m_xmlNodePattern = xmlPattern;
			m_accessCatalog = accessCatalog;
			m_Pattern = new CALVARAPatternElementCollection();
			m_StatusCollection = new CALVARAStatusElementCollection();
			m_arrayListSkipInfo = new ArrayList();
			ReadXMLData();
		}
		#endregion

		#region public string ExceptionsName {get set}
		public string ExceptionsName
		{
			set{m_strExceptions = value;}
			get{return m_strExceptions;}
		}
		#endregion

		#region public string ID {get}
		public string ID
		{
			get{return m_strID;}
		}
		#endregion

		#region public E_TYPE Type {get}
		public E_TYPE Type
		{
			get{return m_eType;}
		}
		#endregion

		#region public int MaxNameLength {get}
		public int MaxNameLength
		{
			get{return m_nMaxNameLength;}
		}
		#endregion

		#region public CALVARAPatternElementCollection Pattern {get}
		public CALVARAPatternElementCollection Pattern
		{
			get{return m_Pattern;}
		}
		#endregion

		#region public CALVARAStatusElementCollection Status {get}
		public CALVARAStatusElementCollection Status
		{
			get{return m_StatusCollection;}
		}
		#endregion

		#region public ArrayList SkipInfo {get}
		public ArrayList SkipInfo
		{
			get
			{
				return m_arrayListSkipInfo;
			}
		}
		#endregion

		#region public bool IsNamePatternMatching(string strName, E_TYPE eType)
		/// <summary>
		/// Runs one matching pass over only the first two top-level elements, with no exception
		/// list, skip retries, remainder, type or length checks; the result only tells whether that
		/// pass set the error flag.
		/// </summary>
		public bool IsNamePatternMatching(string strName, E_TYPE eType)
		{
			m_StatusCollection.Clear();
			m_arrayListSkipInfo.Clear();
			m_nStackIndex = 0;
			m_bError = false;
            m_bTolerated = false;

			E_TYPE eActualType = E_TYPE.DO_TYPE_NO;
			string strNameChecking = strName;
			string strDummy = "";
			int nStringPosition = 1; // VisualBasic strings start always with 1
			CheckName(ref strNameChecking, ref eActualType, m_Pattern, false, false, ref strDummy, 2, ref nStringPosition);
			return (!m_bError);
		}
		#endregion

		#region public E_RESULT CheckName(string strName, E_TYPE eType, out string strCheckResult)
		/// <summary>
		/// Returns VALID_BY_EXCEPTION, NOT_VALID, TOLERATED or VALID and fills strCheckResult with
		/// the accumulated messages; Status then holds the report of the chosen pass plus the
		/// closing checks.
		/// </summary>
		public E_RESULT CheckName(string strName, E_TYPE eType, out string strCheckResult)
		{
			strCheckResult = "";

			string strNameChecking = strName;
			m_StatusCollection.Clear();
			m_bError = false;
            m_bTolerated = false;

			// Without catalog access the exception list is not consulted.
			if (m_accessCatalog != null)
			{
				// Name found in exception list.
				if (m_accessCatalog.IsException(m_strExceptions, strNameChecking))
				{
					strCheckResult = string.Format("The Name '{0}' is valid by the exception list '{1}'.", strNameChecking, m_strExceptions);
					CALVARANamePattern.StatusElement elemExceptions = new CALVARANamePattern.StatusElement(strNameChecking, "Exceptions", strCheckResult, 0, false);
					m_StatusCollection.Add(elemExceptions);
					return E_RESULT.VALID_BY_EXCEPTION;
				}
			}

			E_TYPE eActualType = E_TYPE.DO_TYPE_NO;
			int nStringPosition = 1;
            // Mirrors m_bError after each pass and ends the loop once a pass succeeds.
            bool bNotValid = true;
			int nIndex = int.MaxValue; // try to find the longest matching pattern by skipping some optional or multipe elements.
            m_arrayListSkipInfo.Clear();
			// Failed passes are kept side by side: status collections and message strings share an
			// index, used later to pick one.
			ArrayList arrayStatusCol = new ArrayList();
			ArrayList arrayCheckResult = new ArrayList();
			// Pass 0 skips nothing; after it nIndex becomes the number of skip points recorded,
			// and each later pass flags the entry at one index, lowering the index by one per
			// pass. With three recorded groups, passes skip index 2, then 1, then 0, so at most
			// four passes run.
			while (bNotValid && nIndex >= 0)
			{ 
				// Try to find a match ...
				m_nStackIndex = 0;
				// All top-level elements are tried; strNameChecking comes back holding whatever
				// the pass left unconsumed.
				CheckName(ref strNameChecking, ref eActualType, m_Pattern, false, false, ref strCheckResult, m_Pattern.Count, ref nStringPosition);
				bNotValid = m_bError;
				if (m_bError)
				{
					// Save the worst match
					arrayStatusCol.Add(m_StatusCollection);
					// Only failing passes are stored; the collection reference is saved and a new
					// collection replaces it before the next pass.
					arrayCheckResult.Add(strCheckResult);
				}

				// Figure out what to skip and what not ...
				if (nIndex == int.MaxValue)
				{
					// Fixed once, after the first pass, from the skip points that pass recorded.
					nIndex = m_arrayListSkipInfo.Count;
				}

				// Break here or continue?
				if (!bNotValid || m_arrayListSkipInfo.Count <= 0 || nIndex < 0)
				{
					// breaking ...
					break;
				}

				// continueing ...
				nIndex--;
				if (nIndex < 0)
				{
                    // Finished: name not valid
                    break;
				}

				// Before we overwrite the whole array, clear its rest.
                if (m_arrayListSkipInfo.Count > nIndex + 1)
                {
                    // Entries beyond nIndex belong to the previous pass's path and are dropped;
                    // the entry at nIndex is then flagged and is honoured when the next pass
                    // reaches that stack index, while earlier entries are rewritten unflagged as
                    // that pass revisits them. With five entries and nIndex 2, entries 3 and 4 are
                    // removed and entry 2 is flagged.
                    m_arrayListSkipInfo.RemoveRange(nIndex + 1, m_arrayListSkipInfo.Count - nIndex - 1);
                }

				// Skip instance ...
				((StackElement) m_arrayListSkipInfo[nIndex]).Skip = true;
				// Now try to find a longer match ...
				m_bError = false;
				// Each retry starts from the full name at position 1 with an empty message and a
				// fresh report.
				strNameChecking = strName;
				nStringPosition = 1;
				strCheckResult = "";
				m_StatusCollection = new CALVARAStatusElementCollection();
			}

			if (m_bError)
			{
				// Output the worst match ...
				int nMaxGoodChar = 0;
				// Picks the failed pass whose report has the most entries before its first error
				// entry; ties keep the earlier pass, and a report with no error entry scores
				// nothing. Scores 2, 3 and 3 choose pass 1; if all score 0, pass 0 is used.
				int nBestChoice = 0;
				int nGoodChar = 0;
				for (int n = 0; n < arrayStatusCol.Count; n++)
				{
					CALVARAStatusElementCollection valuesCollection = arrayStatusCol[n] as CALVARAStatusElementCollection;
					foreach (CALVARANamePattern.StatusElement value in valuesCollection)
					{
						if (value.Error)
						{
							if (nGoodChar > nMaxGoodChar)
							{
								nMaxGoodChar = nGoodChar;
								nBestChoice = n;
							}
							break;
						}
						nGoodChar++;
					}
					nGoodChar = 0;
				}
				// The remainder check below uses strNameChecking as left by the final pass, not by
				// the chosen one.
				m_StatusCollection = arrayStatusCol[nBestChoice] as CALVARAStatusElementCollection;
				strCheckResult = arrayCheckResult[nBestChoice] as string;
			}

			// Is the rest of the name empty?
			if (strNameChecking.Length > 0)
			{
				// Unconsumed text is an error; its reported position is 1-based from LastIndexOf,
				// so name 'AB_CDx' with rest 'x' gives 6.
				strCheckResult += string.Format("Last character(s) '{0}' not found in catalog or no delimiter!", strNameChecking);
				CALVARANamePattern.StatusElement elemRest = new CALVARANamePattern.StatusElement(strNameChecking, "End of name", string.Format("Last character(s) '{0}' not found in catalog or no delimiter!", strNameChecking), strName.LastIndexOf(strNameChecking)+1, true);
				m_StatusCollection.Add(elemRest);
				m_bError = true;
			}
            else if (strName.Length == 0 && m_bError)
            {
                // An empty name that is not in the exception list always arrives here with the
                // error flag set, because the recursion flags an empty name at top level.
                strCheckResult = strCheckResult + "An empty name is not valid!";
                CALVARANamePattern.StatusElement elemEmptyName = new CALVARANamePattern.StatusElement(null, "Empty name", "An empty name is not valid!", 0, true);
                m_StatusCollection.Add(elemEmptyName);
            }

            // Is semantic checking possible and is the found semantic type the same like the expected one?
            if ((m_eType != E_TYPE.DO_TYPE_NO) || bIsAutoSAR_TT_CatalogAvailable())
            {
                // The type check runs only when the pattern declares a DOType or has a top-level
                // semantic 'TT' catalog. If no semantic entry set a type, the declared DOType is
                // assumed; failing that, a name without errors is given DO_TYPE_ID_PROC_VAR when a
                // 'TT' catalog is present.
                if (eActualType == E_TYPE.DO_TYPE_NO)
                {
                    if (m_eType != E_TYPE.DO_TYPE_NO)
                        eActualType = m_eType; // use the recommended type
                    else if (!m_bError && bIsAutoSAR_TT_CatalogAvailable())
                        eActualType = E_TYPE.DO_TYPE_ID_PROC_VAR; // use the recommended type
                }
                
                // A requested type of DO_TYPE_NO disables the comparison; when the name already
                // failed and no type was found, a mismatch adds no entry.
                if ((eType != E_TYPE.DO_TYPE_NO) && (eType != eActualType))
                {   
                    if (!m_bError || (eActualType != E_TYPE.DO_TYPE_NO))
                    {
                        string catName = bIsAutoSAR_TT_CatalogAvailable() ? "TT" : "";
                        strCheckResult += string.Format("Expected Type: '{0}' - Found Type '{1}'!", CALVARANameCheckerHelper.Type2DisplayString(catName, eType), CALVARANameCheckerHelper.Type2DisplayString(catName, eActualType));
                        CALVARANamePattern.StatusElement elemRest = new CALVARANamePattern.StatusElement("", "Type Check Error", string.Format("Expected Type: '{0}' - Found Type '{1}'!", CALVARANameCheckerHelper.Type2DisplayString(catName, eType), CALVARANameCheckerHelper.Type2DisplayString(catName, eActualType)), -1, true);
                        m_StatusCollection.Add(elemRest);
                        m_bError = true;
                    }
                }
            }

			// Max name length ok?
			if (strName.Length > m_nMaxNameLength)
			{
				// A length entry is always added; on overflow its position is the maximum length,
				// otherwise -1 marks it as having no place in the name.
				CALVARANamePattern.StatusElement elemMaxLength = new CALVARANamePattern.StatusElement(strName, "Name length", string.Format("The name is too long ({0} characters), max. name length: {1} characters!", strName.Length.ToString(), m_nMaxNameLength.ToString()), m_nMaxNameLength, true);
				m_StatusCollection.Add(elemMaxLength);
				m_bError = true;
			} else
			{
				CALVARANamePattern.StatusElement elemMaxLength = new CALVARANamePattern.StatusElement(strName, "Name length", string.Format("The name length is {0} characters, max. name length: {1} characters.", strName.Length.ToString(), m_nMaxNameLength.ToString()), -1, false);
				m_StatusCollection.Add(elemMaxLength);
			}
			
			// Errors outrank tolerated obsolete catalog entries.
			if (m_bError)
				return E_RESULT.NOT_VALID;
			else if (m_bTolerated)
				return E_RESULT.TOLERATED;

			return E_RESULT.VALID;
		}
		#endregion

        /// <summary>
        /// Looks only at top-level elements, not inside groups; true when one of them uses the
        /// semantic catalog named 'TT'.
        /// </summary>
        private bool bIsAutoSAR_TT_CatalogAvailable()
        {
            foreach (CALVARAPatternElement patternElem in m_Pattern)
            {
                if (patternElem.SemanticCatalog && patternElem.CatalogName == "TT")
                    return true;
            }
            return false;
        }

		#region private void ReadXMLData()
		/// <summary>
		/// Without the XML helper nothing is read; int.Parse throws when maxLength is not integer
		/// text, which aborts construction.
		/// </summary>
		private void ReadXMLData()
		{
			if (m_xml != null)
			{
				m_strID = m_xml.GetAttribute(m_xmlNodePattern, "ID");
				m_nMaxNameLength = int.Parse(m_xml.GetAttribute(m_xmlNodePattern, "maxLength"));

				// An empty DOType leaves m_eType at the enum default.
				string strType = m_xml.GetAttribute(m_xmlNodePattern, "DOType");
				if (strType.Length > 0)
					m_eType = CALVARANameCheckerHelper.String2Type("DOType", strType);

				if (m_xmlNodePattern.HasChildNodes)
				{
					XmlNodeList childNodeList = m_xmlNodePattern.ChildNodes;
					ReadPattern(childNodeList, m_Pattern);
				}
			}
		}
		#endregion

		#region private void ReadPattern(XmlNodeList xmlNodeList, CALVARAPatternElementCollection patternElementCol)
		/// <summary>
		/// Builds one element per non-comment child node and appends it to patternElementCol,
		/// recursing for nested groups and referenced patterns. A 'min' of '0' makes the element
		/// optional and a 'max' of '0' makes it multiple (repeatable); other values of these
		/// attributes are ignored.
		/// </summary>
		private void ReadPattern(XmlNodeList xmlNodeList, CALVARAPatternElementCollection patternElementCol)
		{
			foreach (XmlNode xmlPattern in xmlNodeList)
			{
				if (xmlPattern.NodeType != XmlNodeType.Comment)
				{
					bool bOptional = false;
					if (m_xml.GetAttribute(xmlPattern, "min") == "0")
						bOptional = true;

					bool bMultiple = false;
					if (m_xml.GetAttribute(xmlPattern, "max") == "0")
						bMultiple = true;
						
					bool bSemanticCatalog = false;
					CALVARACatalogElementCollection catCol = null;
					string strCatalogName = m_xml.GetAttribute(xmlPattern, "catalog");
					if (strCatalogName.Length != 0)
					{
						// Catalog name 'pd' is looked up as 'pp', while the element keeps 'pd' as
						// its CatalogName for messages and status entries.
						if (strCatalogName == "pd")
							catCol = GetCatalog("pp");
						else
							catCol = GetCatalog(strCatalogName);
					} else
					{
						// A semantic catalog is read only when no plain catalog attribute is
						// present; its matched entries later set the name's semantic type.
						strCatalogName = m_xml.GetAttribute(xmlPattern, "semCatalog");
						if (strCatalogName.Length != 0)
						{
							bSemanticCatalog = true;
							catCol = GetCatalog(strCatalogName);
						}
					}

					CALVARAPatternElementCollection subEle = null;
					string strPatternRef = m_xml.GetAttribute(xmlPattern, "pattern");
					if (strPatternRef.Length > 0)
					{
						// Pulls in the children of the Pattern node whose ID matches. A mandatory
						// reference is flattened into the current list and this node creates no
						// element of its own, so its other attributes go unused; an optional one
						// becomes a nested group that can be skipped as a whole. A missing or
						// empty target yields an element without sub elements.
						XmlNode xmlPatternRef = m_xml.GetNodeByAttr(null, "Pattern", "ID", strPatternRef);
                        if (xmlPatternRef != null && xmlPatternRef.HasChildNodes)
						{
							if (bOptional)
							{
								subEle = new CALVARAPatternElementCollection();
								ReadPattern(xmlPatternRef.ChildNodes, subEle);
							} else
							{
								ReadPattern(xmlPatternRef.ChildNodes, patternElementCol);
								continue;
							}
						}
					} else if (xmlPattern.HasChildNodes && xmlPattern.FirstChild.Attributes != null)
					{
						// A first child with attributes is an element node, so the children form a
						// nested group; text and comment nodes have null Attributes.
						subEle = new CALVARAPatternElementCollection();
						ReadPattern(xmlPattern.ChildNodes, subEle);
					}

					string strText = null;
					// A single non-element child is delimiter text, for example a pattern node
					// containing only '_' gives Text '_'.
					if (xmlPattern.HasChildNodes && xmlPattern.FirstChild.Attributes == null && xmlPattern.ChildNodes.Count == 1)
						strText = xmlPattern.InnerText;

					CALVARAPatternElement.E_EDIT editMode = CALVARAPatternElement.E_EDIT.No;
					string strEditMode = m_xml.GetAttribute(xmlPattern, "type");
					if (strEditMode.Length > 0)
					{
						if (strEditMode == "alphanumeric")
							editMode = CALVARAPatternElement.E_EDIT.AlphaNumeric;
						else if (strEditMode == "uppercase")
							editMode = CALVARAPatternElement.E_EDIT.UpperCase;
					}

					// The kinds are not exclusive here; CheckName picks the kind in the order
					// catalog, text, edit mode, sub elements.
					CALVARAPatternElement patterElem = new CALVARAPatternElement(bOptional, bMultiple, strText, editMode, strCatalogName, bSemanticCatalog, catCol, subEle);
					patternElementCol.Add(patterElem);
				}
			}
		}
		#endregion

		#region private CALVARACatalogElementCollection GetCatalog(string strCatalog)
		/// <summary>
		/// Returns null after a blocking message box when there is no catalog access or the catalog
		/// is unknown; an element left without a catalog falls through to the other kinds in
		/// CheckName.
		/// </summary>
		private CALVARACatalogElementCollection GetCatalog(string strCatalog)
		{
            // Catalog Access Interface available?
			IVITNameCheckerCatalog iCatalog;
            if ((m_accessCatalog != null) && m_accessCatalog.GetCatalog(strCatalog, out iCatalog))
                return (CALVARACatalogElementCollection)iCatalog.Catalog;
            else
            {
                MessageBox.Show("Catalog '" + strCatalog + "' NOT found!");
                return null;
            }
		}
		#endregion
        
        #region private bool CheckName(ref string strName, ref E_TYPE eType, CALVARAPatternElementCollection pattern, bool bParentOptional, bool bParentMultiple, ref string strErrorMsg, int nPatternCount, ref int nStringPosition)
        /// <summary>
        /// Matches pattern elements in order against the front of strName, cuts off each matched
        /// part, advances the 1-based nStringPosition and appends a status entry per decision. Only
        /// the first nPatternCount elements are started, though the empty-rest check looks at all
        /// of them. Inside an optional group (bParentOptional) a failing catalog or first delimiter
        /// returns false without flagging an error. The return value is bDone of the last element
        /// handled, or the result of an early exit.
        /// </summary>
        private bool CheckName(ref string strName, ref E_TYPE eType, CALVARAPatternElementCollection pattern, bool bParentOptional, bool bParentMultiple, ref string strErrorMsg, int nPatternCount, ref int nStringPosition)
		{
			// An empty name is an error unless these are an optional group's contents.
			if (strName == null || strName.Length == 0)
			{
				if(!bParentOptional)
					m_bError = true;
				return false;
			}
			
			// Snapshot used to rewind name and position when an optional group fails, and to tell
			// whether a multiple group consumed anything.
			string strNameBefore = strName;
			bool bDone = false;
			nPatternCount = Math.Min(pattern.Count, nPatternCount);
			for (int i = 0; i < nPatternCount; i++)
			{
				CALVARANamePattern.CALVARAPatternElement patterElem = pattern[i];
				
				// Once the name is used up, the first remaining mandatory element produces a
				// single error naming its catalog or delimiter; if all remaining elements are
				// optional the list counts as matched.
				if (strName.Length == 0)
				{
					// Name rest empty but mandatory elements found?
					for (; i < pattern.Count; i++)
					{
						patterElem = pattern[i];
						if (!patterElem.Optional)
						{
							m_bError = true;
							CALVARANamePattern.StatusElement elemRest;
							if (patterElem.Catalog != null)
							{
								strErrorMsg += string.Format("The name is NOT valid. Not all mandatory parts are set, e.g. catalog '{0}'!\n", patterElem.CatalogName);
								elemRest = new CALVARANamePattern.StatusElement(true, null, "", patterElem.CatalogName, "Catalog entry NOT found", string.Format("The name is NOT valid. Not all mandatory parts are set, e.g. catalog '{0}'", patterElem.CatalogName), nStringPosition, true);
							}
							else if (patterElem.Text != null)
							{
								strErrorMsg += string.Format("The name is NOT valid. Not all mandatory parts are set, e.g. delimiter '{0}'!\n", patterElem.Text);
								elemRest = new CALVARANamePattern.StatusElement(false, null, "", patterElem.Text, "Delimiter NOT found", string.Format("The name is NOT valid. Not all mandatory parts are set, e.g. delimiter '{0}'", patterElem.Text), nStringPosition, true);
							}
							else
							{
								strErrorMsg += "The name is NOT valid. Not all mandatory parts are set!\n";
								elemRest = new CALVARANamePattern.StatusElement(null, "Error", "The name is NOT valid. Not all mandatory parts are set!", nStringPosition, true);
							}
							m_StatusCollection.Add(elemRest);
							return false;
						}
					}
					return true;
				}
				
				// Each element starts with a one-character candidate; nStringLength is the longest
				// candidate allowed, initially the whole rest.
				string strTemp = strName.Substring(0, 1);
				int nStringLength = strName.Length;
                bool bOptionalRefName = false;

				if (patterElem.Catalog != null)
				{
					// Get the next delimiter
					if (i + 1 < pattern.Count)
					{
						bool bThisOptional = false;
						// The window for a catalog ends at the next delimiter, found through
						// GetNextRealElement even inside groups. With rest 'ABC_DEF' and next
						// delimiter '_', nPos is 3: a non-multiple element tests only 'ABC', while
						// a multiple one grows from 'A'. bOptionalRefName records that the
						// delimiter lay in an optional part.
						CALVARANamePattern.CALVARAPatternElement patterElemNext = GetNextRealElement(pattern, i + 1, ref bThisOptional);
						if (patterElemNext != null && patterElemNext.Text != null)
						{
							int nPos = strName.IndexOf(patterElemNext.Text, 0);
							if (nPos != -1)
							{
								nStringLength = Math.Max(1, nPos);
								if (!patterElem.Multiple)
								{
									strTemp = strName.Substring(0, nStringLength);
                                    bOptionalRefName = bThisOptional;
								}
							}
							else if (!patterElem.Multiple)
							{
								// No delimiter ahead: a single-instance catalog must match the
								// whole rest.
								strTemp = strName;
							}
						}
					}
					else if (i + 1 == pattern.Count && i > 0 && pattern[i-1].Text != null)
					{
						// Take all for close code title
						int nPos = strName.IndexOf(pattern[i-1].Text, 0);
						// For the last catalog of a list, the delimiter before it is searched
						// again in the rest to bound this segment.
						if (nPos != -1)
						{
							nStringLength = Math.Max(1, nPos);
							if (!patterElem.Multiple)
							{
								strTemp = strName.Substring(0, nStringLength);
							}
                            
                            // Check if matching delimiter can be found during further checking
                            // e.g.
                            // <pattern catalog="00" />. <pattern catalog="R0005" />
                            // '00' -> '00'
                            // '20_Sum' means '00' not found even if 'Sum' could be a valid '00' catalog entry
                            CALVARACatalogElementCollection catalogBefore = null;
                            // The shorter-match search runs only when no catalog from this element
                            // on contains the whole candidate, unless, inside an optional group,
                            // the catalog before this one holds it.
                            if (!SomeFurtherCatalogMatching(strTemp, m_Pattern, patterElem, ref catalogBefore)
                                && (!bParentOptional || catalogBefore == null || catalogBefore[strTemp] == null)) // but no valid longer match -> try to find valid shorter match
                            {
                                // Try to find delimiter the other way round (is slower)
                                // e.g. pattern = '30_A_B' and catalog contains '00'!
                                // '30_Difference_00' -> 'Diffe_00' wrong but with a simple 'CatalogMatching' rule accepted
                                // Now find longest match and search delimiter with that.
                                int nCatMatchLength = 0;
                                // nCatMatchLength is the longest catalog prefix; more than one
                                // character becomes the new fixed candidate, otherwise the element
                                // restarts from one character with the whole rest as window.
                                SomeFurtherCatalogMatchingBetter(strTemp, m_Pattern, patterElem, ref catalogBefore, ref nCatMatchLength);
                                if (nCatMatchLength > 1)
                                {
                                    strTemp = strName.Substring(0, nCatMatchLength);
                                    nStringLength = nCatMatchLength;
                                }
                                else
                                {
                                    strTemp = strName.Substring(0, 1);
                                    nStringLength = strName.Length;
                                }
                            }
						}
						else if (!patterElem.Multiple)
							strTemp = strName;
					}
				}
				
				bDone = false;
				string strCatalog = null;
				int nTempLength = strTemp.Length;
				// Grows the candidate one character at a time up to the window, remembering the
				// longest catalog hit. For a multiple element over 'ABC' with entries 'A' and
				// 'AB', the hits are 'A' then 'AB', so strCatalog ends as 'AB'.
				while (strTemp.Length <= nStringLength)
				{
					if (patterElem.Catalog != null)
					{
						// Preparation: check if '00' has more sense than '00_a'
						CALVARACatalogElementCollection catalogBefore = null;
						
						// find strTemp (or strText) in catalog
						if (patterElem.Catalog[strTemp] != null)
						{
							bDone = true;
							strCatalog = strTemp;
						}
						
						if (strTemp.Length < nStringLength)
						{
							// nTempLength indexes the next character of strName to append.
							strTemp += strName[nTempLength];
							nTempLength++;
							continue;
						}else
						{
							if (strCatalog != null)
							{
								// WARNING WARNING WARNING \\
								// if text == '00_z' and pattern is '00' and '00_z' "optional" than '00' is not an "optional" or nothing !!! 
								bool bCatalogFound = false;
								// Whether this catalog name already produced a status entry
								// earlier in the pass.
								foreach (CALVARANamePattern.StatusElement status in m_StatusCollection)
								{
									if (status.Catalog == patterElem.CatalogName)
									{
										bCatalogFound = true;
										break;
									}
								}
								
                                // Does next pattern element bahave critical?
                                if (i + 1 < pattern.Count && pattern[i + 1].Catalog != null && strCatalog.Length < nStringLength)
								{
									// When another catalog follows and this hit leaves part of the
									// window, the hit is dropped if this element is optional or
									// its catalog was already used and some catalog from here on
									// matches a longer prefix, leaving the text to the next
									// catalog.
									if (patterElem.Optional || bCatalogFound)
									{
										int nCatMatchLength = 0;
                                        catalogBefore = null;
                                        SomeFurtherCatalogMatchingBetter(strTemp, m_Pattern, patterElem, ref catalogBefore, ref nCatMatchLength);
										if (nCatMatchLength > strCatalog.Length)
										{
											strTemp = "";
											break;
										}
									}
								}

                                ICatalogElement pFoundCatEle = patterElem.Catalog[strCatalog];
                                // OBSOLETE entries are accepted but make the result TOLERATED
                                // unless an error occurs.
                                if (pFoundCatEle != null && pFoundCatEle.Status == E_STATUS.OBSOLETE)
                                    m_bTolerated = true;

								CALVARANamePattern.StatusElement statusElem = new CALVARANamePattern.StatusElement(
                                    true,
                                    strCatalog,
                                    pFoundCatEle.Description,
                                    patterElem.CatalogName,
									"Catalog entry found",
									string.Format(@"Catalog entry '{0}' found in catalog '{1}'", strCatalog, patterElem.CatalogName),
									nStringPosition,
									false, // Error = false
                                    (pFoundCatEle.Status == E_STATUS.OBSOLETE)
                                    ); // Tolerated
								m_StatusCollection.Add(statusElem);
								nStringPosition += strCatalog.Length;

								// Semantic Type:
								if (patterElem.SemanticCatalog)
                                    eType = CALVARANameCheckerHelper.String2Type(patterElem.CatalogName, strCatalog);

								// Multiple element?
                                if (patterElem.Multiple && strName.Length > strCatalog.Length)
								{
									// Search with the rest ...
									strTemp = strName.Substring(strCatalog.Length, 1);
									// For a multiple catalog the matched part is removed here and
									// matching restarts from one character; the window shrinks by
									// the match, so window 6 after a 2-character hit becomes 4.
									strName = strName.Substring(strCatalog.Length);
									nStringLength = Math.Max(1, Math.Min(nStringLength - strCatalog.Length, strName.Length));
									nTempLength = 1;
									strCatalog = null;
									continue;
								} else
								{
									// strTemp holds the match so the cut after the loop removes
									// it.
									strTemp = strCatalog;
									break;
								}
							} else if (bDone || patterElem.Optional)
							{
								// Nothing is consumed: either an earlier repetition already
								// matched or the element is optional.
								strTemp = "";
								break;
							} else if (bOptionalRefName && !SomeFurtherCatalogMatching(strTemp, m_Pattern, patterElem, ref catalogBefore))
							{
								// Take the shorter one
								bOptionalRefName = false;
								// Retries once with the longest catalog prefix when the bounding
								// delimiter was optional and no catalog from here on holds the
								// candidate.
								int nCatMatchLength = 0;
								catalogBefore = null;
								SomeFurtherCatalogMatchingBetter(strTemp, m_Pattern, patterElem, ref catalogBefore, ref nCatMatchLength);
								if (nCatMatchLength > 1)
								{
									strTemp = strName.Substring(0, nCatMatchLength);
									nStringLength = nCatMatchLength;
									nTempLength = nCatMatchLength;
								}
								else
								{
									strTemp = strName.Substring(0, 1);
									nStringLength = strName.Length;
									nTempLength = 1;
								}
								continue;
							} else if (bParentOptional)
							{
								// Rewinds to the state at entry, drops the last i status entries
								// and reports failure, so the enclosing group counts as absent.
								strTemp = "";
								// Recover removed text ...
								nStringPosition -= (strNameBefore.Length - strName.Length);
								strName = strNameBefore;
								// Remove added status messages ...
								for (int n = 0; n < i; n++)
								{
									if (m_StatusCollection.Count > 0)
										m_StatusCollection.RemoveAt(m_StatusCollection.Count - 1);
								}
								return false;
							}
							else
							{
								// A mandatory miss is reported and the candidate is still
								// consumed, so matching continues after it.
								strErrorMsg += string.Format("Catalog entry '{0}' not found in catalog '{1}'!\n", strTemp, patterElem.CatalogName);
								CALVARANamePattern.StatusElement elemNotFound = new CALVARANamePattern.StatusElement(true, strTemp, "", patterElem.CatalogName, "Catalog entry NOT found", string.Format(@"Catalog entry '{0}' NOT found in catalog '{1}'!", strTemp, patterElem.CatalogName), nStringPosition, true);
								m_StatusCollection.Add(elemNotFound);
								m_bError = true;
								nStringPosition += strTemp.Length;
								break;
							}
						}
					} else if (patterElem.Text != null)
					{
						// Text element
						if (strTemp.Length == patterElem.Text.Length)
						{
							// To short ... (text = '_H_', strTemp = '_')
							if (strTemp == patterElem.Text)
							{
								// found delimiter and this is ok
								bDone = true;
								// Delimiter matched; a multiple delimiter repeats on the rest.
								CALVARANamePattern.StatusElement elemCorrect = new CALVARANamePattern.StatusElement(false, strTemp, "", patterElem.Text, "Delimiter found", string.Format("Delimiter '{0}' found", patterElem.Text), nStringPosition, false);
								m_StatusCollection.Add(elemCorrect);
								nStringPosition += strTemp.Length;
								if (patterElem.Multiple && strName.Length > patterElem.Text.Length)
								{
									// Search with the rest ...
									strTemp = strName.Substring(patterElem.Text.Length, 1);
									strName = strName.Substring(patterElem.Text.Length);
									nStringLength = Math.Min(nStringLength, strName.Length);
									nTempLength = 1;
									continue;
								}
								break;
							}
							else if (patterElem.Optional || bDone)
							{
								// A mismatch after a repetition, or on an optional delimiter,
								// consumes nothing; an optional group failing on its first
								// delimiter returns false just below.
								strTemp = "";
								break;
							}
							else if (bParentOptional && i == 0)
								return false;
							else
							{                                                        
								// A mandatory delimiter is missing: after the error, matching
								// resynchronises on its next occurrence, so delimiter '_' with
								// rest 'AB_C' skips 'AB', adds 2 to the position and matches '_'.
								// Without an occurrence the candidate is consumed.
								strErrorMsg += string.Format("Delimiter '{0}' not found!\n", patterElem.Text);
								CALVARANamePattern.StatusElement elemNotFound = new CALVARANamePattern.StatusElement(false, strTemp, "", patterElem.Text, "Delimiter NOT found", string.Format("Delimiter '{0}' NOT found!", patterElem.Text), nStringPosition, true);
								m_StatusCollection.Add(elemNotFound);
								m_bError = true;
								int nPos = strName.IndexOf(patterElem.Text);
								if (nPos == -1)
								{
									// Error > no good match
									break;
								}
								strTemp = strName.Substring(nPos, patterElem.Text.Length);
								nStringPosition += nPos;
								strName = strName.Substring(nPos);
								nStringLength = Math.Min(nStringLength, strName.Length);
								continue;
							}
						} else if (nStringLength < patterElem.Text.Length)
						{
							// Error, next text must be there
							if (patterElem.Optional || bDone)
							{
								strTemp = "";
								break;
							}
							else if (bParentOptional && i == 0)
								return false;
							else
							{
								// Same handling when the remaining window is shorter than the
								// delimiter.
								strErrorMsg += string.Format("Delimiter '{0}' not found!\n", patterElem.Text);
								CALVARANamePattern.StatusElement elemNotFound = new CALVARANamePattern.StatusElement(false, strTemp, "", patterElem.Text, "Delimiter NOT found", string.Format("Delimiter '{0}' NOT found!", patterElem.Text), nStringPosition, true);
								m_StatusCollection.Add(elemNotFound);
								m_bError = true;
								int nPos = strName.IndexOf(patterElem.Text);
								if (nPos == -1)
								{
									// Error > no good match
									break;
								}
								strTemp = strName.Substring(nPos, patterElem.Text.Length);
								nStringPosition += nPos;
								strName = strName.Substring(nPos);
								nStringLength = Math.Min(nStringLength, strName.Length);
								continue;
							}
						}
						else
						{
							// The candidate length differs from the delimiter, so exactly the
							// delimiter's length is taken and compared again.
							strTemp = strName.Substring(0, patterElem.Text.Length);
							continue;
						}
							
					} else if (patterElem.EditMode != CALVARANamePattern.CALVARAPatternElement.E_EDIT.No)
					{
						// Edit element
						if (i + 1 < pattern.Count)
						{
							// User-defined text runs up to the next delimiter or, if none is
							// found, to the end of the name; a multiple element whose delimiter is
							// found keeps its one-character candidate.
							bool bThisOptional = false;
							CALVARANamePattern.CALVARAPatternElement patterElemNext = GetNextRealElement(pattern, i + 1, ref bThisOptional);
							if (patterElemNext != null && patterElemNext.Text != null)
							{
								int nPos = strName.IndexOf(patterElemNext.Text, 0);
								if (nPos != -1)
								{
									nStringLength = Math.Max(1, nPos);
									if (!patterElem.Multiple)
									{
										strTemp = strName.Substring(0, nStringLength);
										bOptionalRefName = bThisOptional;
									}
								}
								else
									strTemp = strName;
							}
							else
								strTemp = strName;
						}
						else
							strTemp = strName;
						
						// Marked done even when the text is rejected; the rejection is carried by
						// the error flag.
						bDone = true;
						CALVARANamePattern.StatusElement elemCorrect;
						if (patterElem.EditMode == CALVARANamePattern.CALVARAPatternElement.E_EDIT.UpperCase)
						{
							// Uppercase mode allows A-Z, 0-9 and '_' and needs a leading letter;
							// alphanumeric mode allows letters of both cases and digits.
							if (IsAlphaNumeric(strTemp, true))
							{
								if (strTemp[0] >= 'A' && strTemp[0] <= 'Z')
								{
									elemCorrect = new CALVARANamePattern.StatusElement(strTemp, "User defined text", "User defined text", nStringPosition, false);
								}
								else
								{
									m_bError = true;
									strErrorMsg += "User defined text: First character must be a letter";
									elemCorrect = new CALVARANamePattern.StatusElement(strTemp, "First char letter", "User defined text: First character must be a letter", nStringPosition, true);
								}
							}
							else
							{
								m_bError = true;
								strErrorMsg += "User defined text: Only A-Z, 0-9 and '_' characters allowed";
								elemCorrect = new CALVARANamePattern.StatusElement(strTemp, "User defined text: Contains not allowed characters", "User defined text: Only A-Z, 0-9 and '_' characters allowed", nStringPosition, true);
							}
						}
						else
						{
							if (IsAlphaNumeric(strTemp, false))
							{
								elemCorrect = new CALVARANamePattern.StatusElement(strTemp, "User defined text", "User defined text", nStringPosition, false);
							}
							else
							{
								m_bError = true;
								strErrorMsg += "User defined text: Only A-Z, a-z and 0-9 characters allowed";
								elemCorrect = new CALVARANamePattern.StatusElement(strTemp, "User defined text: Contains not allowed characters", "User defined text: Only A-Z, a-z and 0-9 characters allowed", nStringPosition, true);
							}
						}
						m_StatusCollection.Add(elemCorrect);
						nStringPosition += strTemp.Length;
						// A multiple edit element repeats on the rest.
						if (patterElem.Multiple && strName.Length > strTemp.Length)
						{
							// Search with the rest ...
							int nPos = strTemp.Length;
							strTemp = strName.Substring(nPos, 1);
							strName = strName.Substring(nPos);
							nStringLength = Math.Min(nStringLength, strName.Length);
							continue;
						}
						break;
					} else if (patterElem.SubElements != null)
					{
						if (patterElem.Optional || patterElem.Multiple)
						{
							// Skip information
							StackElement actElem = null;
							// The entry at the current stack index is honoured only if it names
							// this very collection (by reference) and element index and is
							// flagged.
							if (m_arrayListSkipInfo.Count > m_nStackIndex)
								actElem = m_arrayListSkipInfo[m_nStackIndex] as StackElement;
							if ((actElem != null) && (actElem.Pattern == pattern) && (actElem.PatternElemIndex == i) && (actElem.Skip))
							{
								strTemp = "";
								m_nStackIndex ++;
								break;
							}
								
							// Otherwise a fresh, unflagged entry is written at this index so that
							// a later retry can target it.
							actElem = new StackElement(pattern, i, 1);
							if (m_nStackIndex < m_arrayListSkipInfo.Count)
							{
								m_arrayListSkipInfo[m_nStackIndex] = actElem;
							}
							else
							{
								m_arrayListSkipInfo.Add(actElem);
							}
							m_nStackIndex ++;
						}
						
						// bNothingMatched is true when the group matched nothing.
						bool bNothingMatched = (! CheckName(ref strName, ref eType, patterElem.SubElements, patterElem.Optional, patterElem.Multiple, ref strErrorMsg, patterElem.SubElements.Count, ref nStringPosition));
						strTemp = "";
						// A matched multiple group is tried again, and each repetition records its
						// own skip point.
						if (!bNothingMatched)
						{
							bDone = true;
							if (!patterElem.Multiple)
								break;
							continue;
						}
						else if(!bParentMultiple)
						{
							break;
						}
						
						// Reached only when a group matched nothing while this list is itself
						// multiple: the list reports whether it consumed anything since entry.
						return (strNameBefore.Length > strName.Length);
					}
					// An element of no known kind, such as one whose catalog could not be loaded,
					// ends here with its one-character candidate, which the cut below removes
					// without a status entry.
					break;
				}
				// Removes the consumed part; an empty strTemp leaves the name unchanged.
				strName = strName.Substring(strTemp.Length);
			}
			
			// bDone reflects only the last element handled, since it is reset for each element.
			return bDone;
		}
		#endregion

		#region public static bool IsAlphaNumeric(string strText, bool bForceUpperCase)
		/// <summary>
		/// True when strText contains no disallowed character, so an empty string passes.
		/// </summary>
		public static bool IsAlphaNumeric(string strText, bool bForceUpperCase)
		{
			System.Text.RegularExpressions.Regex rexCheckAlpha;
			if (bForceUpperCase)
				rexCheckAlpha = new System.Text.RegularExpressions.Regex(@"[^0-9A-Z_]");
			else
				rexCheckAlpha = new System.Text.RegularExpressions.Regex(@"[^0-9a-zA-Z]");
                
			if (rexCheckAlpha.IsMatch(strText))
				return false;
			return true;
		}
		#endregion

		#region public static CALVARANamePattern.CALVARAPatternElement GetNextRealElement(CALVARAPatternElementCollection pattern, int nIndex, ref bool bOptional)
		/// <summary>
		/// Finds the delimiter or catalog element at nIndex, descending into the first element of
		/// nested groups; edit elements, empty groups and positions past the end give null.
		/// bOptional is only ever switched on, so it ends true if any element on that path is
		/// optional.
		/// </summary>
		public static CALVARANamePattern.CALVARAPatternElement GetNextRealElement(CALVARAPatternElementCollection pattern, int nIndex, ref bool bOptional)
		{
			if (nIndex >= pattern.Count)
				return null;
			
			CALVARANamePattern.CALVARAPatternElement patterElem = pattern[nIndex];
			if (!bOptional)
				bOptional = patterElem.Optional;
			if (patterElem.Text != null)
				return patterElem;
			else if (patterElem.Catalog != null)
				return patterElem;
			else if (patterElem.SubElements != null)
				return GetNextRealElement(patterElem.SubElements, 0, ref bOptional);
			return null;
		}
		#endregion

		#region public static bool SomeFurtherCatalogMatching(string strText, CALVARAPatternElementCollection pattern, CALVARANamePattern.CALVARAPatternElement patternElemStart, ref CALVARACatalogElementCollection catalogBefore)
		/// <summary>
		/// Walks the whole pattern tree in order; from patternElemStart on (inclusive) it returns
		/// true at the first catalog containing strText. catalogBefore ends as the last catalog met
		/// before the start, or null.
		/// </summary>
		public static bool SomeFurtherCatalogMatching(string strText, CALVARAPatternElementCollection pattern, CALVARANamePattern.CALVARAPatternElement patternElemStart, ref CALVARACatalogElementCollection catalogBefore)
        {
            bool bStartFound = false;
            int nLevelAssigned = 0;
            return SomeFurtherCatalogMatching(strText, pattern, patternElemStart, ref bStartFound, 0, ref nLevelAssigned, ref catalogBefore);
        }
		#endregion

		#region public static bool SomeFurtherCatalogMatching(string strText, CALVARAPatternElementCollection pattern, CALVARANamePattern.CALVARAPatternElement patternElemStart, ref bool bStartFound, int nLevel, ref int nLevelAssigned, ref CALVARACatalogElementCollection catalogBefore)
		public static bool SomeFurtherCatalogMatching(string strText, CALVARAPatternElementCollection pattern, CALVARANamePattern.CALVARAPatternElement patternElemStart, ref bool bStartFound, int nLevel, ref int nLevelAssigned, ref CALVARACatalogElementCollection catalogBefore)
		{
			foreach (CALVARANamePattern.CALVARAPatternElement actPatternElem in pattern)
			{
				if (actPatternElem == patternElemStart)
				{
					bStartFound = true;
                    // The preceding catalog is kept only when the start sits exactly one level
                    // above where it was recorded; the level grows by one for every group entered
                    // in a list, siblings included.
                    if (nLevel != nLevelAssigned + 1)
                        catalogBefore = null;
				}

				if (actPatternElem.Catalog != null)
				{
					if (bStartFound)
					{
						if (actPatternElem.Catalog[strText] != null)
							return true;
					}
					else
					{
						nLevelAssigned = nLevel;
						catalogBefore = actPatternElem.Catalog;
					}
				}
				else if (actPatternElem.SubElements != null)
				{
                    // Sub elements are current text on same level and can be handled like this
                    nLevel++;
					// bStartFound is shared by reference, so once the start is found inside a
					// group, catalogs after that group in outer lists are checked too.
					if (SomeFurtherCatalogMatching(strText, actPatternElem.SubElements, patternElemStart, ref bStartFound, nLevel, ref nLevelAssigned, ref catalogBefore))
						return true;
				}
			}
			return false;
		}
		#endregion

		
		#region public static void SomeFurtherCatalogMatchingBetter(string strText, CALVARAPatternElementCollection pattern, CALVARAPatternElement patternElemStart, ref CALVARACatalogElementCollection catalogBefore, ref int nMatchLength)
		/// <summary>
		/// Same walk as SomeFurtherCatalogMatching, but it collects in nMatchLength the longest
		/// catalog prefix of strText among catalogs from the start on; callers pass 0, and the walk
		/// stops early once the whole text matches.
		/// </summary>
		public static void SomeFurtherCatalogMatchingBetter(string strText, CALVARAPatternElementCollection pattern, CALVARAPatternElement patternElemStart, ref CALVARACatalogElementCollection catalogBefore, ref int nMatchLength)
        {
            bool bStartFound = false;
            int nLevelAssigned = 0;
            SomeFurtherCatalogMatchingBetter(strText, pattern, patternElemStart, ref bStartFound, 0, ref nLevelAssigned, ref catalogBefore, ref nMatchLength);
        }
		#endregion

		#region public static void SomeFurtherCatalogMatchingBetter(string strText, CALVARAPatternElementCollection pattern, CALVARAPatternElement patternElemStart, ref bool bStartFound, int nLevel, ref int nLevelAssigned, ref CALVARACatalogElementCollection catalogBefore, ref int nMatchLength)
		public static void SomeFurtherCatalogMatchingBetter(string strText, CALVARAPatternElementCollection pattern, CALVARAPatternElement patternElemStart, ref bool bStartFound, int nLevel, ref int nLevelAssigned, ref CALVARACatalogElementCollection catalogBefore, ref int nMatchLength)
        {
            foreach (CALVARANamePattern.CALVARAPatternElement actPatternElem in pattern)
            {
                if (actPatternElem == patternElemStart)
                {
                    bStartFound = true;
                    if (nLevel != nLevelAssigned + 1)
                        catalogBefore = null;
                }

                if (actPatternElem.Catalog != null)
                {
                    if (bStartFound)
                    {
                        int nFoundLength = nFindLongestMatch(actPatternElem.Catalog, strText);
                        nMatchLength = Math.Max(nMatchLength, nFoundLength);
                        if (nMatchLength == strText.Length)
                            return;
                    }
                    else
                    {
                        nLevelAssigned = nLevel;
                        catalogBefore = actPatternElem.Catalog;
                    }
                }
                else if (actPatternElem.SubElements != null)
                {
                    nLevel++;
                    SomeFurtherCatalogMatchingBetter(strText, actPatternElem.SubElements, patternElemStart, ref bStartFound, nLevel, ref nLevelAssigned, ref catalogBefore, ref nMatchLength);
                    if (nMatchLength == strText.Length)
                        return;
                }

            }
            return;
        }
		#endregion

        #region private static int nFindLongestMatch(CALVARACatalogElementCollection catalog, string strText)
        /// <summary>
        /// Returns the length of the longest prefix of strText found in catalog, or 0; a null from
        /// the indexer means no entry. For entries 'Di' and 'Diff' and text 'Difference', the
        /// prefixes 'Di' and 'Diff' hit, so 4 is returned.
        /// </summary>
        private static int nFindLongestMatch(CALVARACatalogElementCollection catalog, string strText)
        {
            if (catalog[strText] != null)
                return strText.Length;

            bool bFound = false;
            string strCatalog = "";
            // Substring(0,1) needs strText to be non-empty.
            string strTemp = strText.Substring(0,1);
            int nTempLength = 1;
			while (strTemp.Length <= strText.Length)
			{
                 if (catalog[strTemp] != null)
				 {
					bFound = true;
					strCatalog = strTemp;
				 }

				if (strTemp.Length < strText.Length)
				{
					strTemp += strText[nTempLength];
					nTempLength++;
				}
                else
                    break;
            }

            if (bFound)
                return strCatalog.Length;

            return 0;
        }
        #endregion

		#region CALVARAPatternElement
		/// <summary>
		/// One node of the pattern tree; CheckName treats it as a catalog if Catalog is set, else
		/// as a delimiter if Text is set, else as user text if EditMode is not No, else as a group
		/// if SubElements is set.
		/// </summary>
		[ComVisible(false)]
		public class CALVARAPatternElement
		{
			public enum E_EDIT {No, AlphaNumeric, UpperCase}
				
			#region Private member variables
			/// <summary>
			/// The buttons, control collection and last used entry are not read by the matching
			/// code in this file.
			/// </summary>
			ArrayList m_ControlCol = new ArrayList();
			private bool m_bOptional;
			private bool m_bMultiple;
			private bool m_bSemanticCatalog;
	        private string m_strLastUsedCCCatalogEntry;
			private string m_strText;
			private E_EDIT m_editMode;
			private string m_strCatalog;
			private CALVARACatalogElementCollection m_Catalog;
	        private CALVARAPatternElementCollection m_SubElements;
			private Button m_btAdd;
			private Button m_btRemove;
			#endregion
			
			#region public CALVARAPatternElement(bool bOptional, bool bMultiple, string strText, CALVARAPatternElement.E_EDIT editMode, string strCatalog, bool bSemanticCatalog, CALVARACatalogElementCollection Catalog, CALVARAPatternElementCollection subElements)
			public CALVARAPatternElement(bool bOptional, bool bMultiple, string strText, CALVARAPatternElement.E_EDIT editMode, string strCatalog, bool bSemanticCatalog, CALVARACatalogElementCollection Catalog, CALVARAPatternElementCollection subElements)
			{
				m_bOptional = bOptional;
				m_bMultiple = bMultiple;
				m_strText = strText;
				m_editMode = editMode;
				m_strCatalog = strCatalog;
				m_bSemanticCatalog = bSemanticCatalog;
				m_Catalog = Catalog;
				m_SubElements = subElements;
			}
			#endregion
			
			#region public bool Optional {get}
			public bool Optional
			{
				get{return m_bOptional;}
			}
			#endregion
			
			#region public bool Multiple {get}
			public bool Multiple
			{
				get{return m_bMultiple;}
			}
			#endregion
			
			#region public string Text {get}
			public string Text
			{
				get{return m_strText;}
			}
			#endregion
			
			#region public CALVARAPatternElement.E_EDIT EditMode {get}
			public CALVARAPatternElement.E_EDIT EditMode
			{
				get{return m_editMode;}
			}
			#endregion
			
			#region public string CatalogName {get}
			public string CatalogName
			{
				get{return m_strCatalog;}
			}
			#endregion
			
			#region public bool SemanticCatalog {get}
			public bool SemanticCatalog
			{
	            get { return m_bSemanticCatalog; }
	        }
			#endregion
			
			#region public string LastUsedCCCatalogEntry {get set}
			public string LastUsedCCCatalogEntry
			{
				set{m_strLastUsedCCCatalogEntry = value;}
				get
				{
					return m_strLastUsedCCCatalogEntry;
				}
			}
			#endregion
			
			#region public CALVARACatalogElementCollection Catalog {get}
			public CALVARACatalogElementCollection Catalog
			{
	            get { return m_Catalog; }
			}
			#endregion
			
			#region public CALVARAPatternElementCollection SubElements {get}
			public CALVARAPatternElementCollection SubElements
			{
	            get { return m_SubElements; }
	        }
			#endregion
			
			#region public Button AddButton {get set}
			public Button AddButton
			{
				set
				{
					m_btAdd = value;
				}
				get
				{
					return m_btAdd;
				}
			}
			#endregion
			
			#region public Button RemoveButton {get set}
			public Button RemoveButton
			{
				set
				{
					m_btRemove = value;
				}
				get
				{
					return m_btRemove;
				}
			}
			#endregion
			
			#region public ArrayList ControlCollection {get}
			public ArrayList ControlCollection
			{
				get{return m_ControlCol;}
			}
			#endregion
		}
		#endregion

		#region StatusElement
		/// <summary>
		/// One line of a check report; Position is the 1-based start in the name, while 0 and -1
		/// appear for entries without a place in it, such as exceptions, type and length results.
		/// </summary>
		[ComVisible(false)]
		public class StatusElement
		{
	        #region Private member variables
	        private bool m_bCatalog;
			private string m_strKeyWord;
			private string m_strKeyWordDescription;
			private string m_strCatalog;
			private string m_strDelimiter;
			private string m_strStatus;
			private string m_strDescription;
			private int m_nStringPosition;
			private bool m_bError;
	        private bool m_bTolerated;
			#endregion
			
			#region public StatusElement(bool bCatalog, string strKeyWord, string strKeyWordDescription, string strCatalogOrDelimiter, string strStatus, string strDescription, int nStringPosition, bool bError, bool bTolerated) 
			/// <summary>
			/// Adds the tolerated flag, set for obsolete catalog entries.
			/// </summary>
			public StatusElement(bool bCatalog, string strKeyWord, string strKeyWordDescription, string strCatalogOrDelimiter, string strStatus, string strDescription, int nStringPosition, bool bError, bool bTolerated) 
			: this(bCatalog, strKeyWord, strKeyWordDescription, strCatalogOrDelimiter, strStatus, strDescription, nStringPosition, bError)
			{
				m_bTolerated = bTolerated;
			}
			#endregion
			
			#region public StatusElement(bool bCatalog, string strKeyWord, string strKeyWordDescription, string strCatalogOrDelimiter, string strStatus, string strDescription, int nStringPosition, bool bError)
			public StatusElement(bool bCatalog, string strKeyWord, string strKeyWordDescription, string strCatalogOrDelimiter, string strStatus, string strDescription, int nStringPosition, bool bError)
			{
				m_bCatalog = bCatalog;
				m_strKeyWord = strKeyWord;
				// bCatalog decides whether the shared argument is stored as Catalog or as
				// Delimiter; the other stays null.
				if (bCatalog)
					m_strCatalog = strCatalogOrDelimiter;
				else
					m_strDelimiter = strCatalogOrDelimiter;
				m_strKeyWordDescription = strKeyWordDescription;
				m_strStatus = strStatus;
				m_strDescription = strDescription;
				m_nStringPosition = nStringPosition;
				m_bError = bError;
	    }
			#endregion
			
			#region public StatusElement(string strKeyWord, string strStatus, string strDescription, int nStringPosition, bool bError)
			/// <summary>
			/// An entry that is neither catalog nor delimiter; Catalog and Delimiter stay null.
			/// </summary>
			public StatusElement(string strKeyWord, string strStatus, string strDescription, int nStringPosition, bool bError)
			{
				m_bCatalog = false;
				m_strKeyWord = strKeyWord;
				m_strStatus = strStatus;
				m_strDescription = strDescription;
				m_nStringPosition = nStringPosition;
				m_bError = bError;
	            m_bTolerated = false;
	        }
			#endregion
			
			#region public bool IsCatalog {get}
			public bool IsCatalog
			{
				get{return m_bCatalog;}
			}
			#endregion
			
			#region public string KeyWord {get}
			public string KeyWord
			{
				get{return m_strKeyWord;}
			}
			#endregion
			
			#region public string KeyWordDescription {get}
			public string KeyWordDescription
			{
				get{return m_strKeyWordDescription;}
			}
			#endregion
			
			#region public string Catalog {get}
			public string Catalog
			{
				get{return m_strCatalog;}
			}
			#endregion
			
			#region public string Delimiter {get}
			public string Delimiter
			{
				get{return m_strDelimiter;}
			}
			#endregion
			
			#region public string Status {get}
			public string Status
			{
				get{return m_strStatus;}
			}
			#endregion
			
			#region public string Description {get}
			public string Description
			{
				get{return m_strDescription;}
			}
			#endregion
			
			#region public int Position {get}
			public int Position
			{
				get{return m_nStringPosition;}
			}
			#endregion
			
			#region public bool Error {get}
			public bool Error
			{
				get{return m_bError;}
			}
			#endregion

	        #region public bool Tolerated {get}
	        public bool Tolerated
	        {
	            get{return m_bTolerated;}
	        }
	        #endregion
	    }
		#endregion

		#region StackElement
		/// <summary>
		/// A skip point: a group is identified by its containing collection, compared by reference,
		/// plus its index, and Skip asks the next pass to pass over it.
		/// </summary>
		[ComVisible(false)]
		public class StackElement
		{
	        #region Private member variables
	        private bool m_bSkip;
			private CALVARAPatternElementCollection m_pattern;
	        private int m_nPatternElemIndex;
	        private int m_nInstance;
			#endregion
			
			#region public StackElement(CALVARAPatternElementCollection pattern, int nPatterElemIndex, int nInstance)
			/// <summary>
			/// Every constructor call in this file passes 1 for nInstance.
			/// </summary>
			public StackElement(CALVARAPatternElementCollection pattern, int nPatterElemIndex, int nInstance)
			{
				m_pattern = pattern;
				m_nPatternElemIndex = nPatterElemIndex;
				m_nInstance = nInstance;
			}
			#endregion
			
			#region public bool Skip {get set}
			public bool Skip
			{
				set{m_bSkip = value;}
				get{return m_bSkip;}
			}
			#endregion
			
			#region public CALVARAPatternElementCollection Pattern {get}
			public CALVARAPatternElementCollection Pattern
			{
				get{return m_pattern;}
			}
			#endregion
			
			#region public int PatternElemIndex {get}
			public int PatternElemIndex
			{
				get{return m_nPatternElemIndex;}
			}
			#endregion
			
			#region public int Instance {get}
			public int Instance
			{
				get{return m_nInstance;}
			}
			#endregion
		}
		#endregion
	}
}
