/*
 * Declares an exception collection keyed by string. Unlike the catalog collection, Add returns
 * nothing and removal goes by key rather than by position.
 */
namespace ValreRex.NameChecker
{
    using System.Runtime.InteropServices;
    using System.Collections;

    [ComVisible(false)]
    [GuidAttribute("f366d304-5afc-494c-8e29-612a93a71c13")]
    public interface IVITExceptionElementCollection
    {
        void Add(IExceptionElement Value);
	IExceptionElement this [string strKey] { get; }
        void RemoveAt(string strKey);
        void Clear();
        int Count { get; }
        IEnumerator GetEnumerator();        
    }
}
