/*
 * Declares lookup of a named catalog, returned through an out parameter beside a success flag, and
 * queries on a named exception list.
 */
namespace ValreRex.NameChecker
{
    using System.Runtime.InteropServices;

    [GuidAttribute("3f67bb40-09eb-4e19-9489-7bc4bbf1670b")]
    public interface IVITCatalogAccess
    {
        bool GetCatalog(string strCatalogName, out IVITNameCheckerCatalog Catalog);
	bool IsException(string strExceptions, string strName);
        string[] GetExceptions(string strExceptions);
    }
}
