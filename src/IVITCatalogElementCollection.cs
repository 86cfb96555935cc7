/*
 * Declares a catalog element collection reachable by position or by string key. It also reports
 * its longest name and that name's length, and it can sort its elements by value.
 */
namespace ValreRex.NameChecker
{
    using System.Runtime.InteropServices;
    using System.Collections;

    [ComVisible(false)]
    [GuidAttribute("9e164a0a-4bb4-4cde-83d5-0e1947b330d0")]
    public interface IVITCatalogElementCollection
    {
        int Add(ICatalogElement Value);
        ICatalogElement this [int nIndex] { get; }
	ICatalogElement this [string strKey] { get; }
        void RemoveAt(int nIndex);
        void Clear();
        int Count { get; }
        IEnumerator GetEnumerator();
	int MaxNameLength { get; }
	string MaxName { get; }
	void SortByValue();
    }
}
