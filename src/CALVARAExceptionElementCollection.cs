/*
 * Stores exception elements in a Hashtable keyed by each element's Name, and offers lookup,
 * removal, clearing, a count and enumeration over the stored elements. Enumeration goes through
 * the nested ObjectEnumerator, which walks the same Hashtable. It hands back the element values
 * rather than the keys, in the Hashtable's own order rather than insertion order.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace ValreRex.NameChecker
{
    /// <summary>
    /// Summary description of CALVARAExceptionElementCollection.
    /// </summary>
    [ComVisible(false)]
    public class CALVARAExceptionElementCollection : IVITExceptionElementCollection
    {
        #region fields
        /// <summary>
        /// Maps each Name to its element; values only enter through Add, so the casts below hold.
        /// </summary>
        private Hashtable m_hashTable;
        #endregion

        public CALVARAExceptionElementCollection()
        {
            m_hashTable = new Hashtable();			
        }

        #region public methods
        /// <summary>
        /// Add an exception element
        /// </summary>
        /// <param name="Value">exception element</param>
        public void Add(IExceptionElement Value)
        {
            if(Value != null)
            {
                try
                {
                    // Hashtable.Add throws on a null or repeated key, so the first element stored
                    // under a name stays and later ones with that name are dropped.
                    m_hashTable.Add(Value.Name, Value);
                }
                catch(Exception)
                {
                    // duplicate or invalid names are ignored
                }
            }
        }  

        public IExceptionElement this[string strKey]
        {
            get
            {
                // A missing key gives null rather than an exception.
                return (IExceptionElement)m_hashTable[strKey];
            }
        }

        public void RemoveAt(string strKey)
        {
            // Removes only when the key exists and its value is an element; an unknown key does
            // nothing.
            IExceptionElement element = m_hashTable[strKey] as IExceptionElement;
            if(element != null)
                m_hashTable.Remove(strKey);
        }
        /// <summary>
        /// Clear exception elements
        /// </summary>
        public void Clear()
        {
            m_hashTable.Clear();
        }

        /// <summary>
        /// Returns number of exception elements
        /// </summary>
        public int Count
        {
            get
            {
                return m_hashTable.Count;
            }
        }
        #endregion
        #region IEnumerator

        public IEnumerator GetEnumerator() 
        {
            return new ObjectEnumerator( m_hashTable );
        }

        [Serializable()] 
            internal class ObjectEnumerator : IEnumerator 
        {
            #region fields

            private IEnumerator myEnumerator;
            private Hashtable collection;

            #endregion

            internal ObjectEnumerator( Hashtable coll ) 
            {
                collection = coll;
                myEnumerator = collection.GetEnumerator();
            }

            public void Reset() 
            {
                // Gets a fresh enumerator instead of resetting the old one, so enumeration starts
                // again from the first entry.
                myEnumerator = collection.GetEnumerator();
            }

            public bool MoveNext() 
            {
                return myEnumerator.MoveNext();
            }
            internal IExceptionElement Current 
            {
                get 
                {
                    // Each entry is a DictionaryEntry whose Value is the element, so callers never
                    // see the name key.
                    return (IExceptionElement)( ((DictionaryEntry)( myEnumerator.Current)).Value);
                }
            }
            object IEnumerator.Current 
            {
                get 
                {
                    return ( Current );
                }
            }
        }

        #endregion
    }
}
