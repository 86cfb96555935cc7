/*
 * Declares a read-only, string-keyed set of name checkers that can be counted and enumerated.
 */
namespace ValreRex.NameChecker
{
    using System.Runtime.InteropServices;
    using System.Collections;

    [GuidAttribute("60d0dd6a-c4dc-4ed9-ad91-11b8dedf3ca9")]
    public interface IVITNameCheckerCollection
    {
	IVITNameChecker this[string strKey] { get; }
	int Count { get; }
	IEnumerator GetEnumerator();
    }
}
