/*
 * Declares factories that build pattern and catalog access objects from a connection string, where
 * the XML factory takes a file path.
 */
namespace ValreRex.NameChecker
{
    using System.Runtime.InteropServices;

    [GuidAttribute("2f86fd99-1d37-4b7b-86ed-3eeb6c1c35ed")]
    public interface IVITOracleAccess
    {
        IVITPatternAccess CreatePatternAccessVB(string strConnectionString);
        IVITCatalogAccess CreateCatalogAccessVB(string strConnectionString);
    }
}
