using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Collections;

namespace ValreRex.NameChecker
{
	[ClassInterface(ClassInterfaceType.None)]
	[GuidAttribute("c9b5ab9c-8278-477e-90af-8b4cae6bf496")]
	/// ClassID for DLL-Interface
	
	public class CALVARACatalogAccess: IVITCatalogAccess
	{

		#region Class member declarations

		/// Contains all Catalogs, which are part of the CALVARANameChecker session
		private Hashtable			m_Catalogs;

		/// Contains all exceptions, which are part of the CALVARANameChecker session
		private Hashtable			m_Exceptions;


		#endregion

		#region Class initialization and destruction

		/// <summary>
		/// Default constructor. Initializes the Catalog and exceptions container
		/// </summary>
		public CALVARACatalogAccess()
		{
			m_Catalogs = new Hashtable();
			m_Exceptions = new Hashtable();
		}
		#endregion

		#region public Methods
		/// <summary>
		/// Adds a Catalog to the catalog collection
		/// </summary>
		/// <param name="Catalog">Reference to the catalog to be added</param>
		public void AddCatalog(IVITNameCheckerCatalog Catalog)
		{
			// A catalog whose name is already registered is kept and the new one is silently
			// ignored; a null name throws from the Hashtable.
			if(m_Catalogs[Catalog.Name] == null)
			{
				m_Catalogs[Catalog.Name] = Catalog;
			}
		}
		/// <summary>
		/// Adds an exceptions object
		/// </summary>
		/// <param name="Exceptions">Reference to the exceptions object, which should be added</param>
		public void AddExceptions(IVITNameCheckerExceptions Exceptions)
		{
			// First registration wins here too, so an exceptions list cannot be replaced by adding
			// another with the same name.
			if(m_Exceptions[Exceptions.Name] == null)
			{
				m_Exceptions[Exceptions.Name] = Exceptions;
			}
		}
		/// <summary>
		/// Retrieves a catalog object from the Catalog hash table
		/// </summary>
		/// <param name="strCatalogName">Name of the catalog, which should be returned</param>
		/// <param name="Catalog">Reference for the catalog to be returned</param>
		public bool GetCatalog(  string strCatalogName , out IVITNameCheckerCatalog Catalog )
		{
			// The as-cast yields null both for an unknown name and for a stored value of another
			// type, so false covers both.
			Catalog = m_Catalogs[strCatalogName] as IVITNameCheckerCatalog;
			return Catalog!=null;
		}
		/// <summary>
		/// Checks whether strName is included in the exceptions list. 
		/// </summary>
		/// <param name="strExceptions">Name of the exceptions list</param>
		/// <param name="strName">Name that should be checked</param>
		/// <returns>Returns true, if strName has been found in the exceptions list. False otherwise</returns>
		public bool  IsException(string strExceptions , string strName)
		{
			// Null arguments answer false instead of letting the Hashtable lookup throw on a null
			// key.
			if(strExceptions == null || strName == null)
			{
				return false;
			}
			IVITNameCheckerExceptions Exceptions = m_Exceptions[strExceptions] as IVITNameCheckerExceptions;
			// An unknown exceptions list counts as "not an exception" rather than an error.
			return Exceptions!=null &&  Exceptions.IsException(strName)==true;
		}
		/// <summary>
		/// Retrieves the exception as string array
		/// </summary>
		/// <param name="strExceptions">Name of the exceptions</param>
		/// <returns>string array with the exceptions</returns>
		public string [] GetExceptions(string strExceptions) 
		{
			// Returns null, not an empty array, when no list has that name, so callers must check
			// for null.
			IVITNameCheckerExceptions Exceptions = m_Exceptions[strExceptions] as IVITNameCheckerExceptions;
			if(Exceptions != null)
			{
				return Exceptions.GetExceptions();
			}
			return null;
		}
		
		#endregion

	}
}
