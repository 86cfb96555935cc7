/*
 * Holds a named catalog: a name fixed at construction and one element collection that the
 * constructor creates empty. Callers fill the collection through the Catalog property. The nested
 * CatalogElement bundles a value, a description and a status, all set once in its constructor and
 * only read afterwards.
 */
using System.Runtime.InteropServices;

namespace ValreRex.NameChecker
{
    [ComVisible(false)]
	public class CALVARANameCheckerCatalog : IVITNameCheckerCatalog
	{
		private string m_strName;

		private CALVARACatalogElementCollection m_catalogCol;
		
		//--------------------------------------------------------------
		public CALVARANameCheckerCatalog(string strName)
		{
			m_strName = strName;
			// The collection is created here and never replaced, so every read of Catalog returns
			// this same instance.
			m_catalogCol = new CALVARACatalogElementCollection();
		}


        //--------------------------------------------------------------
		public string Name
		{
			get{ return m_strName; }
		}

        //--------------------------------------------------------------
		public IVITCatalogElementCollection Catalog
		{
			// This returns the live collection rather than a copy, so elements added through it
			// appear in later reads.
			get{ return m_catalogCol; }
		}

        [ComVisible(false)]
		public class CatalogElement : ICatalogElement
		{
			private string m_strValue;
			private string m_strDescription;
			private E_STATUS m_eStatus;


            //--------------------------------------------------------------
			public CatalogElement( string strValue, string strDescription, E_STATUS eStatus)
			{
				m_strValue = strValue;
				m_strDescription = strDescription;
				m_eStatus = eStatus;
			}

            //--------------------------------------------------------------
			public string Value
			{
				get { return m_strValue; }
			}

            //--------------------------------------------------------------
			public string Description
			{
				get { return m_strDescription; }
			}

            //--------------------------------------------------------------
			public E_STATUS Status
			{
				get { return m_eStatus; }
			}
		}
	}
}
