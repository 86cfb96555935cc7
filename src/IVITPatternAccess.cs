/*
 * Declares a holder for the pattern definitions as an XmlDocument that can be read and replaced.
 */
namespace ValreRex.NameChecker
{
    using System.Runtime.InteropServices;
    using System.Xml;

    [GuidAttribute("352ab841-2a15-42dc-bce1-2ed78cfa204f")]
    public interface IVITPatternAccess
    {
	XmlDocument PatternXmlDocument { get; set; }
    }
}
