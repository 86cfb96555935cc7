/*
 * Turns XML configuration into access objects for name checking. Each VB method takes a file path,
 * loads the file into an XmlDocument and passes it to the matching static factory. If the file is
 * missing or anything throws, it shows a warning box and returns null. CreatePatternAccess just
 * hands the document to a new pattern access. CreateCatalogAccess reads the whole document up
 * front into catalogs and exception groups, reports errors in each part by message box, and
 * returns whatever it managed to build.
 */
using System;
using System.Xml;
using System.Windows.Forms;
using System.IO;
using System.Runtime.InteropServices;

namespace ValreRex.NameChecker
{
	/// <summary>
	/// Summary description of CALVARAXmlAccess.
	/// </summary>
	///
	[Guid("cd51ef87-c308-46d8-a9de-6af19a5e9cf2"), ClassInterface(ClassInterfaceType.None)]
	public class CALVARAXmlAccess : IVITXmlAccess
	{
		public CALVARAXmlAccess()
		{
		}

		#region XMLAccess

		/// <summary>
		/// Create a pattern access
		/// </summary>
		/// <param name="strXMLFilePath">Path to XML file</param>
		/// <returns>IVITPatternAccess</returns>
		public IVITPatternAccess CreatePatternAccessVB(string strXMLFilePath)
		{
			IVITPatternAccess patternAccess = null;
			if(File.Exists(strXMLFilePath))
			{
				try
				{
					XmlDocument xDoc = new XmlDocument();
					xDoc.Load(strXMLFilePath);
					patternAccess = CALVARAXmlAccess.CreatePatternAccess(xDoc);
					// Only this local reference is dropped; the pattern access still holds the
					// document through PatternXmlDocument.
					xDoc = null;
					GC.Collect();
				}
				catch(Exception ex0)
				{
					MessageBox.Show(null, "Loading XML Configuration file failed!\nReason: " + ex0.Message, "CALVARA NameChecker", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
			}
			return patternAccess;
		}

		/// <summary>
		/// Returns an IVITCatalogAccess
		/// </summary>
		/// <param name="strXMLFilePath">Path to XML file</param>
		/// <returns>IVITCatalogAccess</returns>
		public IVITCatalogAccess CreateCatalogAccessVB(string strXMLFilePath)
		{
			IVITCatalogAccess catalogAccess = null;
			if(File.Exists(strXMLFilePath))
			{
				try
				{
					XmlDocument xDoc = new XmlDocument();
					xDoc.Load(strXMLFilePath);
					catalogAccess = CALVARAXmlAccess.CreateCatalogAccess(xDoc);
					xDoc = null;
					GC.Collect();
				}
				catch(Exception ex0)
				{
					MessageBox.Show(null, "Loading XML Configuration file failed!\nReason: " + ex0.Message, "CALVARA NameChecker", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
			}
			return catalogAccess;
		}

		/// <summary>
		/// Creates a CALVARAPatternAccess for the given XML document
		/// </summary>
		/// <param name="xDoc">XML document</param>
		/// <returns>IVITPatternAccess</returns>
		static public IVITPatternAccess CreatePatternAccess(System.Xml.XmlDocument xDoc)
		{
			IVITPatternAccess patternAccess = new CALVARAPatternAccess();
			patternAccess.PatternXmlDocument = xDoc;
			return patternAccess;
		}

		/// <summary>
		/// Reads all catalog and exception infos from the XML document and returns a CALVARACatalogAccess
		/// </summary>
		/// <param name="xDoc">XML document</param>
		/// <returns>IVITCatalogAccess</returns>
		static public IVITCatalogAccess CreateCatalogAccess(System.Xml.XmlDocument xDoc)
		{
			CALVARACatalogAccess catalogAccess = new CALVARACatalogAccess();
			VITXML xml = new VITXML(xDoc);
			// strCatalog lives outside both try blocks so that each error message can name the
			// catalog or exception group being read when it failed.
			string strCatalog = "";
			try
			{
				System.Xml.XmlNodeList catalogs = xml.GetNodeList(null, "Catalogs");
				// With no Catalogs list the method returns at once, so the Exceptions section is
				// not read either.
				if(catalogs != null)
				{
					//read catalogs
					foreach(XmlNode node in catalogs)
					{
						if(node.NodeType != XmlNodeType.Comment)
						{
							foreach(XmlNode catNode in node.ChildNodes)
							{
								if(catNode.NodeType != System.Xml.XmlNodeType.Comment)
								{
									// Each non-comment child under a Catalogs node is one catalog;
									// a child without a name attribute is skipped entirely.
									strCatalog = xml.GetAttribute(catNode, "name");
									if(strCatalog.Length > 0)
									{
										// add catalog to calvara catalog
										CALVARANameCheckerCatalog catalog = new CALVARANameCheckerCatalog(strCatalog);
										// A blank VALID entry is added ahead of the values read
										// from XML, so every catalog holds it even when its node
										// has no children.
										CALVARANameCheckerCatalog.CatalogElement sortFirstItem 
											= new CALVARANameCheckerCatalog.CatalogElement("", "", E_STATUS.VALID);
										catalog.Catalog.Add(sortFirstItem);
										XmlNodeList nodeList = catNode.ChildNodes;
										foreach(XmlNode catalogNode in nodeList)
										{
											string strValue, strDescr, strStatus;
											E_STATUS status;
											strValue = xml.GetAttribute(catalogNode, "value");
											strDescr = xml.GetAttribute(catalogNode, "descr");
											strStatus = xml.GetAttribute(catalogNode, "status");
											// Only the exact lowercase text obsolete marks an
											// entry obsolete; a missing or any other status counts
											// as VALID.
											if(strStatus == "obsolete")
												status = E_STATUS.OBSOLETE;
											else
												status = E_STATUS.VALID;
											// Entries without a value are skipped, so a node with
											// only descr or status adds nothing.
											if(strValue != null && strValue.Length > 0)
											{                                            
												CALVARANameCheckerCatalog.CatalogElement catalogElement 
													= new CALVARANameCheckerCatalog.CatalogElement(strValue, strDescr, status);				
												catalog.Catalog.Add(catalogElement);
											}
										}
										//sort catalog
										if((strCatalog != "CC") && (strCatalog != "TT"))
											catalog.Catalog.SortByValue();

										catalogAccess.AddCatalog(catalog);
									}
								}
							}
						}
					}
				}
				else
					return catalogAccess;
			}
			catch(Exception ex0)
			{
				MessageBox.Show("Error in Catalog: " + strCatalog + "\n\nError: " + ex0.Message);
			}
			// A separate try keeps the exceptions readable after a failure in the catalogs, and
			// the catalogs added before that failure stay in place.
			try
			{
				//read exceptions
				System.Xml.XmlNodeList xExceptions = xml.GetNodeList(null, "Exceptions");
				if(xExceptions != null)
				{
					foreach(XmlNode node in xExceptions)
					{
						if(node.NodeType != XmlNodeType.Comment)
						{
							// Each non-comment node in the list is one exception group keyed by
							// its ID attribute; groups without an ID are skipped.
							strCatalog = xml.GetAttribute(node, "ID");
							if(strCatalog.Length > 0)
							{
								// add exceptions to calvara catalog access
								CALVARANameCheckerExceptions exceptions = new CALVARANameCheckerExceptions(strCatalog);
								XmlNodeList nodeList = node.ChildNodes;
								foreach(XmlNode exceptionNode in nodeList)
								{
									if(exceptionNode.NodeType != System.Xml.XmlNodeType.Comment)
									{
										string strValue, strDescr;
										strValue = xml.GetAttribute(exceptionNode, "value");
										strDescr = xml.GetAttribute(exceptionNode, "descr");
										if(strValue != null && strValue.Length > 0)
										{
											CALVARANameCheckerExceptions.ExceptionElement exceptionElement 
												= new CALVARANameCheckerExceptions.ExceptionElement(strValue, strDescr);				
											exceptions.Exceptions.Add(exceptionElement);
										}
									}
								}   
								// The group is added even if none of its children had a value.
								catalogAccess.AddExceptions(exceptions);
							}
						}
					}
				}

			}
			catch(Exception ex0)
			{
				MessageBox.Show("Error in Exceptions: " + strCatalog + "\n\nError: " + ex0.Message);
			}
			// The result may be partial, because errors are only shown and never rethrown.
			return catalogAccess;
		}
		#endregion
	}
}
