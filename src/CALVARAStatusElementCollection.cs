/*
 * Wraps an ArrayList so it holds only CALVARANamePattern.StatusElement items. Add turns away null,
 * the indexer casts on read, and GetEnumerator hands out an ObjectEnumerator over the same list
 * rather than a copy.
 */
namespace ValreRex.NameChecker
{
    using System;
    using System.Runtime.InteropServices;
    using System.Collections;

    [ComVisible(false)]
    public class CALVARAStatusElementCollection
    {
	private ArrayList objectList;

	public CALVARAStatusElementCollection() 
	{
	    objectList = new ArrayList();
	}

	/// <summary>
	/// Returns the index from ArrayList.Add, so the first element gets 0. A null value is not
	/// stored and gives -1.
	/// </summary>
	public int Add(CALVARANamePattern.StatusElement Value) 
	{
	    if(Value != null)
		return objectList.Add(Value);
	    else
		return -1;
	}
	public CALVARANamePattern.StatusElement this [int nIndex] {	    
	    get {
		return (CALVARANamePattern.StatusElement)objectList[nIndex];
	    }
	}
	public void RemoveAt(int nIndex)
	{
	    objectList.RemoveAt(nIndex);
	}
	public void Clear()
	{
	    objectList.Clear();
	}
	public int Count {
	    get {
		return objectList.Count;
	    }
	}
	public IEnumerator GetEnumerator() {
	    return new ObjectEnumerator(objectList);
	}
            
	[Serializable] 
	    internal class ObjectEnumerator: IEnumerator
	{
	    int nIndex;
	    IEnumerator myEnumerator;
	    ArrayList collection;
	    
	    internal ObjectEnumerator( ArrayList coll )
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
	    /// Advances the inner enumerator but takes the result from its own counter against the
	    /// current Count, so a list of two yields true, true, then false.
	    /// </summary>
	    public bool MoveNext()
	    {   
		nIndex++;
		myEnumerator.MoveNext();
		return nIndex < collection.Count;
	    }
				
	    /// <summary>
	    /// Typed view of the inner enumerator's current item, which the non-generic
	    /// IEnumerator.Current below returns as object.
	    /// </summary>
	    internal CALVARANamePattern.StatusElement Current {
		get {
		    return ((CALVARANamePattern.StatusElement)(myEnumerator.Current));
		}
	    }
	    
	    object IEnumerator.Current {
		get {
		    return(Current);
		}
	    }
	}

    }
}
