/*
 * Holds a set of name checkers built from a pattern XML document and sends name checks, name-part
 * lookups and the name-building dialog to one of them. Init must run first. It reads the
 * NameCheckers node, keeps the AllowInvalidNames flag and builds one checker per NameChecker child
 * into the shared collection. The other methods pick a checker by name and, when the name is empty
 * or not found, use the default checker or else the first one in the collection.
 */
#define SINGLE_CONFIG
using System;
using System.Resources;
using System.IO;
using System.Collections;
using System.Security.Cryptography;
using System.Windows.Forms;
using System.Xml;
using System.Text;
using System.Runtime.InteropServices;

namespace ValreRex.NameChecker
{
	/// <summary>
	/// With ClassInterfaceType.None, COM generates no class interface, so COM clients reach this
	/// class only through the interfaces it implements.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	[Guid("9e4f2341-cd87-4ebf-97b4-0fbf17f25c3b")]
	public class CALVARANameCheckerManager : IVITNameCheckerManager
	{

		public CALVARANameCheckerManager()
		{
			// The collection exists from construction, so NameCheckers is never null; it stays
			// empty until an Init overload succeeds.
			m_NameCheckersCollection = new CALVARANameCheckerCollection();
		}
		#region Variables
		private CALVARANameCheckerCollection	m_NameCheckersCollection;
		private	string						m_strDefaultNameChecker;
		/// <summary>
		/// Written only by CreateCALVARANameChecker; it stays false until a configuration is
		/// loaded.
		/// </summary>
		private bool						m_bAllowInvalidNames;
		private	bool						m_bEnableIgnore4All;

		#endregion

		public bool InitNameChecker(IVITPatternAccess accessPattern,
											IVITCatalogAccess accessCatalog)
		{
			Cursor.Current = Cursors.WaitCursor;
			return CreateCALVARANameChecker(accessPattern, accessCatalog);
		}

		/// <summary>
		/// Both accessors must come out non-null before the checkers are built; otherwise it
		/// returns false, and it shows the warning box only when bShowConnectionError is set.
		/// </summary>
		public bool InitNameChecker(string strXMLFilePath, bool bShowConnectionError)
		{
			CALVARAXmlAccess xmlAccess = new CALVARAXmlAccess();
			IVITPatternAccess accessPattern = xmlAccess.CreatePatternAccessVB(strXMLFilePath);
			IVITCatalogAccess accessCatalog = xmlAccess.CreateCatalogAccessVB(strXMLFilePath);
			if (accessPattern==null || accessCatalog==null)
			{
				if (bShowConnectionError)
				{
					MessageBox.Show(null, "Loading XML Configuration file failed!\nFile: " + strXMLFilePath, "CALVARA NameChecker", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
				return false;
			}
			return InitNameChecker(accessPattern, accessCatalog);
		}

		public string DefaultNameChecker
		{
			get{return m_strDefaultNameChecker;}
			set{m_strDefaultNameChecker = value;}
		}

		public IVITNameCheckerCollection NameCheckers
		{
			get{return m_NameCheckersCollection;}
		}

		public bool AllowInvalidNames
		{
			get{return m_bAllowInvalidNames;}
		}

		public bool EnableIgnore4All
		{
			get{return m_bEnableIgnore4All;}
			set{m_bEnableIgnore4All = value;}
		}


		public E_RESULT CheckName(ref string strName,
										out string strLongName,
										E_TYPE eType,
										string strNameOfNameChecker,
										out string strErrorMsg,
										bool bSilentOnSuccess,
										bool bSilentOnError)
		{
			strErrorMsg = "";
			strLongName = "";

			CALVARANameChecker	nameChecker = null;
			// A null or empty name skips the lookup and goes straight to the fallback, but the
			// "not found" text is still set, with an empty name between the quotes.
			if (strNameOfNameChecker!=null && strNameOfNameChecker.Length>0)
			{
				nameChecker = (CALVARANameChecker)m_NameCheckersCollection[strNameOfNameChecker];
			}

			if (nameChecker==null)
			{
				strErrorMsg = string.Format("Name Checker '{0}' not found, trying default or first one!", strNameOfNameChecker);
				nameChecker = DefaultOrFirstNameChecker;
				if (nameChecker==null)
				{
					// Appended with no separator, so the result reads "...first one!No Name
					// Checker available at all!".
					strErrorMsg += "No Name Checker available at all!";
					return E_RESULT.NOT_VALID;
				}
			}

			// The "not found, trying default" text set above goes before the checker's message.
			string strNotFound = strErrorMsg;
			// strName is both the input and the out target, so the caller's ref string ends up
			// holding the checker's rewritten form of the name.
			E_RESULT eResult = nameChecker.CheckName(strName,
										out strName,
										out strLongName,
										eType,
										out strErrorMsg,
										bSilentOnSuccess,
										bSilentOnError);
			strErrorMsg = strNotFound + strErrorMsg;
			return eResult;

		}


		public bool CheckNameWithAllNameCheckers(string strName,
												E_TYPE eType,
												out string strNameOfNameChecker,
												out string strErrorMsg,
												bool bSilentOnSuccess,
												bool bSilentOnError)
		{
			strErrorMsg = "";
			strNameOfNameChecker = "";

			string strErrMsg, strLongName;
			
			// Checkers are tried in collection order. Each one receives strName as rewritten by
			// the one before it.
			foreach (CALVARANameChecker nameChecker in m_NameCheckersCollection)
			{
				strErrMsg = "";
				strLongName = "";
				E_RESULT eResult = nameChecker.CheckName(strName,
														out strName,
														out strLongName,
														eType,
														out strErrMsg,
														bSilentOnSuccess,
														bSilentOnError);
				// These three results count as acceptance. The first checker that returns one
				// wins, and strErrorMsg stays empty on success.
				if (eResult == E_RESULT.VALID
					|| eResult == E_RESULT.TOLERATED
					|| eResult == E_RESULT.VALID_BY_EXCEPTION)
				{
					strNameOfNameChecker = nameChecker.NameOfNameChecker;
					return true;
				}
			}

			strErrorMsg = "No suitable Name Checker found!";
			return false;
		}


		public bool BuildName(string strRawName, out string strValidName, ref E_TYPE eType)
		{
			// With no checkers loaded, no dialog is shown and the caller's type is reset to
			// DO_TYPE_NO.
			if (m_NameCheckersCollection.Count==0)
			{
				strValidName = "";
				eType = E_TYPE.DO_TYPE_NO;
				return false;
			}


			// The dialog gets this manager, so it sees the same checkers and the same default
			// name.
			frmNameBuilder	dlg = new frmNameBuilder(this, strRawName, eType);
			if (dlg.ShowDialog() == DialogResult.OK)
			{
				strValidName = dlg.BuiltName;
				eType = dlg.TypeID;
				return true;
			}
			else
			{
				strValidName = "";
				eType = E_TYPE.DO_TYPE_NO;
				return false;
			}
		}


		public bool GetNameParts(string strName,
								string strNameOfNameChecker,
								ArrayList alCatalogNames,
								ref ArrayList alParts)
		{
			CALVARANameChecker	nameChecker = null;
			if (strNameOfNameChecker!=null && strNameOfNameChecker.Length>0)
			{
				nameChecker = (CALVARANameChecker)m_NameCheckersCollection[strNameOfNameChecker];
			}

			// Same fallback as CheckName, but it builds no message. A false result means no
			// checker exists at all.
			if (nameChecker==null)
			{
				nameChecker = DefaultOrFirstNameChecker;
				if (nameChecker==null)
				{
					return false;
				}
			}

			return nameChecker.GetNameParts(strName, alCatalogNames, ref alParts);
		}


		internal CALVARANameChecker DefaultOrFirstNameChecker
		{
			get
			{
				CALVARANameChecker nameChecker = null;

				if (m_NameCheckersCollection.Count==0)
				{
					return null;
				}

				// A default name that isn't in the collection gives null here and falls through to
				// the first checker.
				if (m_strDefaultNameChecker!=null && m_strDefaultNameChecker.Length>0)
				{
					nameChecker = m_NameCheckersCollection[m_strDefaultNameChecker] as CALVARANameChecker;
				}

				if (nameChecker==null)
				{
					IEnumerator enCheckers = m_NameCheckersCollection.GetEnumerator();

					// The Count check above guarantees at least one element, so MoveNext lands on
					// a real entry.
					enCheckers.MoveNext();

					nameChecker = enCheckers.Current as CALVARANameChecker;
				}

				return nameChecker;
			}
		}

		private bool CreateCALVARANameChecker(IVITPatternAccess accessPattern, IVITCatalogAccess accessCatalog)
		{
			VITXML	calvaraXML = new VITXML(accessPattern.PatternXmlDocument);

			//Read all NameCheckerStorages
			XmlNode xNodeNameCheckers = calvaraXML.GetNode(null, "NameCheckers");
			// A missing or childless NameCheckers node returns false before the flag or the
			// collection is touched.
			if (xNodeNameCheckers==null || !xNodeNameCheckers.HasChildNodes)
			{
				return false;
			}
			// Only the exact value "yes" enables it. "Yes", "true" or a missing attribute leave it
			// false.
			m_bAllowInvalidNames = (calvaraXML.GetAttribute(xNodeNameCheckers, "AllowInvalidNames")=="yes");

			XmlNodeList xNodeListNameCheckers = calvaraXML.GetNodeList(xNodeNameCheckers, "NameChecker");
			if (xNodeListNameCheckers==null)
			{
				return false;
			}

			// Each checker gets the same VITXML wrapper, the same accessors and a reference back
			// to this manager. A second successful Init call appends new entries after the
			// existing ones.
			foreach (XmlNode xNodeNameChecker in xNodeListNameCheckers)
			{
				CALVARANameChecker calvaraNameChecker = new CALVARANameChecker(this,
																	calvaraXML,
																	xNodeNameChecker,
																	accessPattern,
																	accessCatalog);
				m_NameCheckersCollection.Add(calvaraNameChecker);
			}
			return true;
		}




		private string Decrypt(string strVal)
		{
			try
			{
				byte[]	 bKey	=Convert.FromBase64String("DES_KEY_PLACEHOLDER");
				byte[]	 bIV	=Convert.FromBase64String("DES_IV_PLACEHOLDER");
				SymmetricAlgorithm	sAlg=new DESCryptoServiceProvider();
				sAlg.Key	=bKey;
				sAlg.IV		=bIV;
				ICryptoTransform cT=sAlg.CreateDecryptor(sAlg.Key, sAlg.IV);
				byte[] bBuffer=Convert.FromBase64String(strVal);
				MemoryStream mS=new MemoryStream();
				CryptoStream cS=new CryptoStream(mS, cT, CryptoStreamMode.Write);
				cS.Write(bBuffer, 0, bBuffer.Length);
				cS.FlushFinalBlock();
				cS.Close();
				return System.Text.Encoding.UTF8.GetString(mS.ToArray());
			}
			catch (Exception)
			{
				return "";
			}
		}
	}
} // namespace ValreRex.NameChecker
