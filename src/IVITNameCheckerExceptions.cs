/*
 * Declares a named exception list that exposes its elements, tests a single name and returns all
 * of its names as an array.
 */
namespace ValreRex.NameChecker
{
    using System.Runtime.InteropServices;

    [ComVisible(false)]
    [GuidAttribute("9c6e59ae-052a-4741-aa23-b411c5608537")]
    public interface IVITNameCheckerExceptions
    {
	string Name { get; }
        IVITExceptionElementCollection Exceptions { get; }
	bool IsException(string strName);
	string[] GetExceptions();
    }
}
