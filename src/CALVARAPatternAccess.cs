/*
 * Holds a pattern XmlDocument for COM callers; it stays null until PatternXmlDocument is assigned.
 */
using System;
using System.Xml;
using System.Runtime.InteropServices;

namespace ValreRex.NameChecker
{
    //------------------------------------------------------------------
	[ClassInterface( ClassInterfaceType.None )]
    [Guid("d071da04-ada4-42e3-9b22-1d879ba3ec87")]
	public class CALVARAPatternAccess : IVITPatternAccess
	{
		/// <summary>
		/// Nothing loads this field; the getter returns whatever the setter last stored.
		/// </summary>
		private XmlDocument m_xDoc;

        //--------------------------------------------------------------
		public CALVARAPatternAccess()
		{}

        //--------------------------------------------------------------
		public XmlDocument PatternXmlDocument
		{
			get { return m_xDoc; }
			set { m_xDoc = value; }
		}
	}
}
