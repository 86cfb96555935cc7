namespace ValreRex.NameChecker
{
    using System;
    using System.Runtime.InteropServices;

    [GuidAttribute("09711237-A33D-492c-BB6A-CD070C5CED19")]
    public interface IVITNameChecker
    {
        /// <summary>
        /// The silent flags suppress user feedback on success or on error; strCheckResult carries
        /// the result text either way.
        /// </summary>
        E_RESULT CheckName(string strRawName, out string strValidName, out string strDOLongName, E_TYPE eType, out string strCheckResult, bool bSilentOnSuccess, bool bSilentOnError);
        /// <summary>
        /// With DO_TYPE_NO the suitable type is determined and written back through eType.
        /// </summary>
        bool BuildName(string strRawName, out string strValidName, ref E_TYPE eType);
    }

    public enum E_RESULT
    {
        NOT_VALID               = 0,    // e.g. Exception exists 
        VALID                   = 1,    // everything ok
        /// <summary>
        /// The name breaks the pattern but appears in an exception list.
        /// </summary>
        VALID_BY_EXCEPTION      = 2,
        TOLERATED               = 3,    // no exception, but user explicitly wanted to use this name
        CANCEL_ALL              = 4,    // no exception, and user explicitly wanted NOT to use this name
        IGNORE_ALL              = 5     // no exception, and user explicitly wanted NOT to use this name, nor to be ask again
    }

    public enum E_TYPE
    {
        /// <summary>
        /// Not a data object type: it asks for every action tied to the type.
        /// </summary>
        TYPE_ID_ACTION          = 10,   // NameChecker executes every action that must be implemented for this E_TYPE
        DO_TYPE_NO              = 0,    // NameChecker shall determine the suitable E_TYPE, and save it in E_TYPE
        /// <summary>
        /// Digit counts refer to the digits the name must contain for that type.
        /// </summary>
        DO_TYPE_ID_SYS_CONST    = 1,    // DO with four digits
        DO_TYPE_ID_PROC_VAR     = 2,    // DO with 4..5 digits
        DO_TYPE_ID_AXIS         = 3,    // DO with 7 digits
        DO_TYPE_ID_MAP          = 4,    // DO with 8..11 digits
        DO_TYPE_ID_PARAMETER    = 5,    // DO without digits
	DO_TYPE_ID_ACTION_PARAMETER  = 6 //DO without digits and two digits at the end
    }	
}
