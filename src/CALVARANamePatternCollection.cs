/*
 * Keeps name patterns in an ArrayList, which fixes the iteration order, and in a Hashtable keyed
 * by pattern ID for lookup. Add, both RemoveAt overloads and Clear update both stores so they hold
 * the same patterns. SortByName reorders only the list. Enumeration runs over the list through
 * ObjectEnumerator.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace ValreRex.NameChecker
{
	/// <summary>
	/// Summary description for CALVARANamePatternCollection.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public class CALVARANamePatternCollection
	{
        private ArrayList objectList;
        private Hashtable m_hashTable;

		public CALVARANamePatternCollection()
		{
			objectList = new ArrayList();
            m_hashTable = new Hashtable();
		}

        /// <summary>
        /// Returns the new list index. It returns -1 for a null pattern, or after a warning box
        /// when the hashtable rejects the ID.
        /// </summary>
        public int Add(CALVARANamePattern Value)
        {
			if (Value != null)
			{
				try
				{
					// Hashtable.Add throws on a duplicate or null ID before the list add, so
					// such a pattern is in neither.
					m_hashTable.Add(Value.ID, Value);
					int nRetVal = objectList.Add(Value);
					return nRetVal;
				}
				catch (Exception e)
				{
					MessageBox.Show(null, "CALVARANamePatternCollection: " + e.Message, "CALVARA NameChecker", MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
			}
			return -1;
        }


        public CALVARANamePattern this[int nIndex]
        {
            get
            {
				return (CALVARANamePattern)objectList[nIndex];
            }
        }
        /// <summary>
        /// Returns null for an unknown ID; a null key throws, as Hashtable does.
        /// </summary>
        public CALVARANamePattern this[string strKey]
        {
            get
            {
				return (CALVARANamePattern)m_hashTable[strKey];
            }
        }

		/// <summary>
		/// An index out of range throws before anything is removed.
		/// </summary>
		public void RemoveAt(int nIndex)
		{
			CALVARANamePattern eElem = this[nIndex];
			m_hashTable.Remove(eElem.ID);
			objectList.RemoveAt(nIndex);
		}

		public void RemoveAt(string strKey)
		{
			CALVARANamePattern eElem = this[strKey];
			if (eElem != null)
			{
				m_hashTable.Remove(eElem.ID);
				objectList.Remove(eElem);
			}
		}

		public void Clear()
		{
			objectList.Clear();
			m_hashTable.Clear();
		}

        public int Count
        {
            get { return (objectList.Count); }
        }

        /// <summary>
        /// Orders the list by ID using the culture-sensitive String.Compare; lookups by ID are
        /// unaffected.
        /// </summary>
        public void SortByName()
        {
            IComparer myComparer = new ObjectComparer();
            // Sort the array list.
            objectList.Sort(myComparer);
        }

        public IEnumerator GetEnumerator()
        {
            return new ObjectEnumerator(objectList);
		}


	    [Serializable]
	    internal class ObjectComparer : IComparer
	    {
		    internal ObjectComparer()
		    {
		    }

		    public int Compare(object objA, object objB)
		    {
				return String.Compare(((CALVARANamePattern)objA).ID, ((CALVARANamePattern)objB).ID);
		    }
	    }

	    [Serializable]
        internal class ObjectEnumerator : IEnumerator
	    {
		    private int            nIndex;
		    private IEnumerator    myEnumerator;
		    private ArrayList      collection;

		    internal ObjectEnumerator(ArrayList coll)
		    {
			    collection = coll;
			    myEnumerator = collection.GetEnumerator();
			    nIndex = -1;
		    }

		    public void Reset() 
		    {
			    myEnumerator = collection.GetEnumerator();
			    nIndex = -1;		
		    }

		    /// <summary>
		    /// Advances the wrapped list enumerator but takes the result from its own counter. The
		    /// ArrayList enumerator throws if patterns are added or removed while enumerating.
		    /// </summary>
		    public bool MoveNext() 
		    {
			    nIndex ++;
			    myEnumerator.MoveNext();
		    
			    return (nIndex < collection.Count);
		    }

		    internal CALVARANamePattern Current
		    {
			    get 
			    { 
				    return (CALVARANamePattern)myEnumerator.Current; 
			    }
		    }

		    #region IEnumerator Members

		    Object IEnumerator.Current
		    {
			    get { return this.Current; }
		    }

		    #endregion
	    }
	}
}
