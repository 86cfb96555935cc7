/*
 * Declares a named catalog that exposes its element collection.
 */
namespace ValreRex.NameChecker
{
    using System.Runtime.InteropServices;

    [ComVisible(false)]
    [GuidAttribute("4241870c-1494-497f-bdd9-ec0911dcef06")]
    public interface IVITNameCheckerCatalog
    {
	string Name { get; }
        IVITCatalogElementCollection Catalog { get; }
    }
}
