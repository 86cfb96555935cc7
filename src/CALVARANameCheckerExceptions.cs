/*
 * Holds one named exception list, made of name and description elements in a collection looked up
 * by name. IsException queries that collection and GetExceptions flattens it into an array of
 * names.
 */
namespace ValreRex.NameChecker
{
	/// <summary>
	/// Summary description for NameCheckerExceptions.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public class CALVARANameCheckerExceptions : IVITNameCheckerExceptions
	{
		string							m_strName;
		CALVARAExceptionElementCollection	m_ExceptionsCol;

		public CALVARANameCheckerExceptions(string strName)
		{
			// store name
			m_strName = strName;
			m_ExceptionsCol = new CALVARAExceptionElementCollection();
		}

		#region IVITNameCheckerExceptions Members

		public string Name
		{
			get {return m_strName;}
		}

		public IVITExceptionElementCollection Exceptions
		{
			get {return m_ExceptionsCol;}
		}

		/// <summary>
		/// A name is an exception when the collection's string indexer returns an element for it; a
		/// null name is never one.
		/// </summary>
		public bool IsException(string strName)
		{
			if (strName == null)
				return false;
			return (m_ExceptionsCol[strName] != null);
		}

		/// <summary>
		/// Copies the names in enumeration order into an array sized from Count beforehand.
		/// </summary>
		public string[] GetExceptions()
		{
			string[]	strExceptions = new string[m_ExceptionsCol.Count];
			int			nIndex = 0;

			foreach (ExceptionElement eElem in m_ExceptionsCol)
			{
				strExceptions[nIndex] = eElem.Name;
				nIndex++;
			}
			return strExceptions;
		}

		#endregion

		[System.Runtime.InteropServices.ComVisible(false)]
		public class ExceptionElement : IExceptionElement
		{
			string	m_strName;
			string	m_strDescription;

			public ExceptionElement(string strName, string strDescription)
			{
				m_strName = strName;
				m_strDescription = strDescription;
			}

			public string Name
			{
				get {return m_strName;}
			}

			public string Description
			{
				get {return m_strDescription;}
			}
		}
	}
}
