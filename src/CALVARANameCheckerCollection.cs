using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace ValreRex.NameChecker
{

	[ClassInterface(ClassInterfaceType.None)]
	[GuidAttribute("e8deb05a-f9c2-4452-864d-3a85adaab6c6")]
	/// ClassID for DLL-Interface
	public class CALVARANameCheckerCollection : IVITNameCheckerCollection
	{
        #region class member declarations
        /// Contains all registered Name checkers
        private Hashtable m_hashTable;
        #endregion
        #region class initialization
        /// <summary>
        /// Default constructor. Instantiates the data list
        /// </summary>
        public CALVARANameCheckerCollection()
        {
            m_hashTable = new Hashtable();
        }
        #endregion

		#region public methods
		/// <summary>
		/// Adds a name checker object into the  hash table
		/// </summary>
		/// <param name="Value">Reference to instance of a name checker object</param>
		public void Add(CALVARANameChecker Value)
		{
			try
			{
				// The key joins name and version with a space, e.g. "Foo 2"; the indexer and
				// RemoveAt expect that same string.
				string	strKey = String.Format("{0} {1}" , Value.NameOfNameChecker , Value.Version);
				// A duplicate key makes Hashtable.Add throw; the catch discards it, so the first
				// checker registered under a key stays and the later one is dropped without
				// notice.
				m_hashTable.Add(strKey , Value);
			}
			catch(Exception runTime)
			{
				string strMessage = runTime.Message;
			}
		}

		/// <summary>
		/// Indexer to access a certain name checker object
		/// </summary>
		public IVITNameChecker this[string strKey]
		{
			get
			{
				// Hashtable throws on a null key, so null is answered directly.
				if(strKey == null)
					return null;
				// A hard cast: a stored value of another type would throw here, unlike RemoveAt
				// which uses as.
				return (CALVARANameChecker)m_hashTable[strKey];
			}
		}

		/// <summary>
		/// Removes the name checker, identified through strKey, from the container
		/// </summary>
		/// <param name="strKey">Identifier for the name checker to be removed</param>
		public void RemoveAt(string strKey)
		{
			// Only entries that are name checkers are removed; an unknown key does nothing.
			CALVARANameChecker Value = m_hashTable[strKey] as CALVARANameChecker;
			if(Value!=null)
			{
				m_hashTable.Remove(strKey);
			}
		}
	
		/// <summary>
		/// Removes all name checkers from the collection
		/// </summary>
		public void Clear()
		{
			m_hashTable.Clear();
		}
		/// <summary>
		/// Retrieves the number of name checkers
		/// </summary>
		public int Count
		{
			get
			{
				return m_hashTable.Count;
			}
		}

        #endregion
        #region Implementation of IEnumerable

        /// <summary>
        /// Retrieves an enumerator object for the name checker collection
        /// </summary>
        /// <returns>IEnumerator object</returns>
		public IEnumerator GetEnumerator()
		{
			// Enumeration order follows the Hashtable and is not the order of adding.
			return new ObjectEnumerator(m_hashTable);
		}

        #endregion
        #region internal class implementation

        /// <summary>
        /// Enumerator class for the collection. Needed to make the C# foreach statement work.
        /// </summary>
        [Serializable]
		internal class ObjectEnumerator : IEnumerator
		{
            private IEnumerator myEnumerator;
            private Hashtable collection;
			internal ObjectEnumerator(Hashtable coll)
			{
				collection = coll;
				myEnumerator = collection.GetEnumerator();
			}
			public void Reset()
			{
				myEnumerator = collection.GetEnumerator();
			}
			public bool MoveNext()
			{  
				return myEnumerator.MoveNext();
			}

            /// <summary>
            /// Returns the current object rdferenced by the enumerator
            /// </summary>
            internal CALVARANameChecker Current
			{
				get
				{
					CALVARANameChecker nameChecker=null;

					// Before the first MoveNext or after the last, the inner Current may throw;
					// these checks only cover an empty table and null entries.
					if(collection.Count!=0 )
					{
						if(myEnumerator.Current != null)
						{
							nameChecker = ((DictionaryEntry)myEnumerator.Current).Value as CALVARANameChecker;
						}
					}
					return nameChecker;
				}
			}

            object IEnumerator.Current
            {
                get
                {
                    return Current;
                }
            }
        }
        #endregion
    }
}
