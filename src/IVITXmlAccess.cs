/*
 * Declares factories that create pattern and catalog access objects, each from an XML file path.
 */
namespace ValreRex.NameChecker
{
    using System.Runtime.InteropServices;

    [GuidAttribute("63985659-0a3c-4ae4-af42-7d7162b86483")]
    public interface IVITXmlAccess
    {
        IVITPatternAccess CreatePatternAccessVB(string strXMLFilePath);
        IVITCatalogAccess CreateCatalogAccessVB(string strXMLFilePath);
    }
}
