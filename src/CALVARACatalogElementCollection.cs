using System;
using System.Collections;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace ValreRex.NameChecker
{
	/// <summary>Container class for catalog elements</summary>
	[ComVisible(false)]
	public class CALVARACatalogElementCollection : IVITCatalogElementCollection
	{
		/// Array list containg catalog elements
		private ArrayList			objectList;


		/// Hashtable containg catalog elements
		private Hashtable			m_hashTable;

		
		/// string with maximum length of the element values
		private string				m_strMaxName;

		/// length of the longest element value
		private int					m_nMaxNameLength=-1;


		#region Class initialization
		/// <summary>Constructor for class CALVARACatalogElementCollection</summary>
		public CALVARACatalogElementCollection()
		{
			objectList = new ArrayList();
			m_hashTable = new Hashtable();
		}
		#endregion

		#region Public methods

		/// <summary>Adds a CALVARACatalogElement subelement to this class</summary>
		/// <param name="Value">CALVARACatalogItem object</param>
		public int Add(ICatalogElement Value)
		{
			if(Value != null)
			{
				try
				{
					// The key is the trimmed value: " AB" and "AB" collide, and lookups through
					// this[string] must pass the trimmed form. A duplicate or null value throws
					// before the list is touched, so list and table stay in step.
					m_hashTable.Add(Value.Value.Trim() , Value);
					int nIndex = objectList.Add(Value);
					m_nMaxNameLength = -1;
					m_strMaxName = null;
					return nIndex;
				}
				catch(Exception e1)
				{
					MessageBox.Show(null , string.Format("Error adding the catalog entry '{0}'!\nReason: {1}" ,
						Value.Value , 
						e1.Message) , "CALVARANameChecker",
						MessageBoxButtons.OK , MessageBoxIcon.Exclamation);

				}
			}
			return -1;
		}
		/// <summary>Default property to access a CALVARACatalogElement</summary>
		public ICatalogElement this[int nIndex]
		{
			get
			{
				return (ICatalogElement)objectList[nIndex];
			}
		}
		/// <summary>Default property to access a CALVARACatalogElement</summary>
		public ICatalogElement this[string strKey]
		{
			get
			{
				return (ICatalogElement)m_hashTable[strKey];
			}
		}

		/// <summary>Removes an element from the collection using its index</summary>
		/// <param name="nIndex">index in the collection</param>
		public void RemoveAt(int nIndex)
		{
			ICatalogElement catalogElement = this[nIndex];
			// Uses the trimmed value, matching the key used in Add.
			m_hashTable.Remove(catalogElement.Value.Trim());
			objectList.RemoveAt(nIndex);
			m_nMaxNameLength = -1;
			m_strMaxName = null;
		}

		/// <summary>Removes all elements from the collection</summary>
		public void Clear()
		{
			objectList.Clear();
			m_hashTable.Clear();
			m_nMaxNameLength = -1;
			m_strMaxName = null;
		}

		/// <summary>Retrieves the number of elements in the list</summary>
		public int Count
		{
			get
			{
				return objectList.Count;
			}
		}

		/// <summary>Sorts the catalog elements by Value</summary>
		public void SortByValue()
		{
			// Only the list is reordered, so indexes change after sorting while string lookups
			// stay valid.
			objectList.Sort(new ObjectComparer(true));
		}
		#endregion

		#region Implementation of IEnumerable

		/// <summary>Returns an object derived from enumerator to enable use of
		/// the foreach construct</summary>
		/// <returns>see enumerator</returns>
		public IEnumerator GetEnumerator()
		{
			return new ObjectEnumerator(objectList);
		}

		#endregion

		#region internal classes

		/// <summary>Enumerator class to makre the foreach statement work</summary>
		[Serializable]
			internal class ObjectEnumerator : IEnumerator
		{
			/// index for enumerating loop
			private int nIndex;

			/// Enumerator for array list container
			private IEnumerator myEnumerator;

			/// the collection as array list
			private ArrayList collection;

			/// <summary>Constructor for class ObjectEnumerator</summary>
			internal ObjectEnumerator(ArrayList coll)
			{
				collection = coll;
				myEnumerator = collection.GetEnumerator();
				nIndex = -1;
			}

			/// <summary>Resets the loop index to start enumeration from start.
			/// Has no real meaning for foreach statements, but for other uses
			/// of the enumerator.</summary>
			public void Reset()
			{
				myEnumerator = collection.GetEnumerator();
				nIndex = -1;
			}

			/// <summary>Increments th eloop index and retrieves the subsequent 
			/// element from the collection</summary>
			/// <returns>true, if successfull , false otherwise</returns>
			public bool MoveNext()
			{
				nIndex ++;
				// The inner result is ignored; the list count decides the end, so the inner
				// enumerator and nIndex must advance together.
				myEnumerator.MoveNext();
				// Changing the list during enumeration makes the inner MoveNext throw.
				return nIndex < collection.Count;
			}

			/// <summary>Current catalog element</summary>
			internal ICatalogElement Current
			{
				get{ return (ICatalogElement) myEnumerator.Current; }
			}

			/// <summary>Current catalog element as object</summary>
			object IEnumerator.Current
			{
				get
				{
					return Current;
				}
			}
		}

		/// <summary>Implementation of the IComparer interface</summary>
		[Serializable]
		internal class ObjectComparer : IComparer
		{
			/// Sort is done by element value if m_bSortByValue is set true, else by description.
			private bool m_bSortByValue;


			/// <summary>Constructor</summary>
			internal ObjectComparer(bool bSortByValue)
			{
				m_bSortByValue = bSortByValue;
			}

			/// <summary>Compares two objects</summary>
			/// <param name="objA">object to be compared</param>
			/// <param name="objB">object to be cometed to</param>
			/// <returns>specially encoded value medaning greater, smaller, equal.</returns>
			public int Compare(object objA , object objB)
			{
				if(m_bSortByValue)
				{
					// Culture-sensitive comparison; null values sort before any string.
					return string.Compare(((ICatalogElement)objA).Value,
						((ICatalogElement)objB).Value);
				}
				else 
				{
					return string.Compare(((ICatalogElement)objA).Description,
						((ICatalogElement)objB).Description);
				}
			}
		}

		#endregion


		#region	Public Properties

		/// <summary>Returns the number of the maximum name length ,encoded in the container</summary>
		public int MaxNameLength
		{
			get
			{
				// Computed once and cached until the next Add, RemoveAt or Clear.
				if(m_nMaxNameLength == -1)
				{
					// The foreach casts each element to CatalogElement, so elements of another
					// ICatalogElement type throw here.
					foreach(CALVARANameCheckerCatalog.CatalogElement catalogItem in this)
					{
						// only leaf nodes ....
						if(catalogItem.Description.IndexOf("Level") == -1)
						{
							m_nMaxNameLength = Math.Max(m_nMaxNameLength , catalogItem.Value.Length);
						}
					}
				}
				return m_nMaxNameLength;
			}
		}

		/// <summary>Returns the name fo the maximum name length ,encoded in the container</summary>
		public string MaxName
		{
			get
			{
				// Cached like MaxNameLength; with no leaf entries it becomes "" until the
				// collection changes.
				if(m_strMaxName == null)
				{
					m_strMaxName = "";
					foreach(CALVARANameCheckerCatalog.CatalogElement catalogItem in this)
					{
						// only leaf nodes ....
						if(catalogItem.Description.IndexOf("Level") == -1 && catalogItem.Value.Length > m_strMaxName.Length)
						{
							m_strMaxName = catalogItem.Value;
						}
					}
				}
				return m_strMaxName;
			}
		}
		#endregion
	}
}
