/*
 * Declares the read-only name and description of one exception entry.
 */
namespace ValreRex.NameChecker
{
    using System.Runtime.InteropServices;

    [ComVisible(false)]
    [GuidAttribute("cf43d8db-47dc-450a-a52b-497a5ab38535")]
    public interface IExceptionElement
    {
	string Name { get; }
	string Description { get; }
    }
}
