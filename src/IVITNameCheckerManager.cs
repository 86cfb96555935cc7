/*
 * Declares the entry point that sets up name checkers, either from pattern and catalog access
 * objects or from an XML file path. Once set up, it builds names, checks them and splits them into
 * parts.
 */
namespace ValreRex.NameChecker
{
    using System.Runtime.InteropServices;
    using System.Collections;

    [GuidAttribute("A6412EEC-54A4-4993-B00C-C1B1C4B00D67")]
    public interface IVITNameCheckerManager
    {
	bool InitNameChecker(IVITPatternAccess accessPattern, IVITCatalogAccess accessCatalog);
	bool InitNameChecker(string strXMLFilePath, bool bShowConnectionError);
        IVITNameCheckerCollection NameCheckers { get; }
	string DefaultNameChecker { get; set; }
	bool AllowInvalidNames { get; }
	bool EnableIgnore4All { get; set; }
	bool BuildName(string strRawName, out string strValidName, ref E_TYPE eType);
	/// <summary>
	/// strName is passed by ref so that a changed name can be handed back. strNameOfNameChecker
	/// picks the checker, and the two flags ask for silence on success and on error.
	/// </summary>
	E_RESULT CheckName(ref string strName, out string strDOLongName, E_TYPE eType, 
                           string strNameOfNameChecker, out string strErrorMsg, bool bSilentOnSuccess, bool bSilentOnError);
        /// <summary>
        /// alParts is passed by ref, so the method may replace the list as well as fill it.
        /// </summary>
        bool GetNameParts(string strName, string strNameOfNameChecker, ArrayList alCatalogNames, ref ArrayList alParts);

    }
}
