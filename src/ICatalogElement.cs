/*
 * Declares the read-only view of one catalog entry: its value, its description and whether it is
 * valid or obsolete.
 */
namespace ValreRex.NameChecker
{
    using System.Runtime.InteropServices;

    [ComVisible(false)]
    [GuidAttribute("732f9ab7-1291-4c0e-9366-f5407b680dd7")]
    public interface ICatalogElement
    {
	string Value { get; }
	string Description { get; }
	E_STATUS Status { get; }
    }

    public enum E_STATUS
    {
        VALID           = 0,
        OBSOLETE        = 1
    }
}
