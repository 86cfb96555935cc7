/*
 * Calls the manager, a single checker, the XML and catalog access and the static helper directly,
 * with no main window. Most tests start from Config.Shipped or ShippedPath, which copy the
 * embedded configuration to a temporary file and load it. Only the duplicate-catalog test needs
 * UI.Run and UI.Answer, because building catalog access from that document opens a modal message
 * box.
 */
using System.Collections;
using System.IO;
using System.Xml;
using Xunit;

namespace ValreRex.NameChecker.Tests
{
	/// <summary>
	/// The public classes as other programs call them.
	/// </summary>
	public class ApiTests
	{
		[Fact]
		public void InitNameCheckerLoadsBothAccessObjectsFromOneXmlFile()
		{
			CALVARANameCheckerManager manager = new CALVARANameCheckerManager();
			// The shipped file yields two checkers, keyed by ID and version as 'AUTOSAR 4.2' and
			// 'Plain 1.0' below, and it does not allow invalid names.
			Assert.True(manager.InitNameChecker(Config.ShippedPath(), true));
			Assert.Equal(2, manager.NameCheckers.Count);
			Assert.False(manager.AllowInvalidNames);
			Assert.Equal("4.2", Config.Checker(manager).Version);

			CALVARANameCheckerManager missing = new CALVARANameCheckerManager();
			// A missing file makes InitNameChecker return false, and NameCheckers stays an empty
			// collection, so Count is 0 rather than a null reference.
			Assert.False(missing.InitNameChecker(Path.Combine(Path.GetTempPath(), "no such file.config"), false));
			Assert.Equal(0, missing.NameCheckers.Count);
		}

		[Fact]
		public void CheckNameUsesTheNamedCheckerElseTheDefaultAndGivesTheLongName()
		{
			CALVARANameCheckerManager manager = Config.Shipped();
			string strName = "Eng_SpdMax_C", strLongName, strErrorMsg;
			// The long name joins the catalog descriptions of the parts in name order: Eng, Spd,
			// Max and _C give Engine, Speed, Maximum and Parameter.
			Assert.Equal(E_RESULT.VALID, manager.CheckName(ref strName, out strLongName, E_TYPE.DO_TYPE_NO, "AUTOSAR 4.2", out strErrorMsg, true, true));
			Assert.Equal("Engine Speed Maximum Parameter", strLongName);

			// An unknown checker key falls back to the default one. Here 'Plain 1.0' rejects the
			// underscore name but accepts Abc1, and strErrorMsg still reports the fallback
			// although the result is VALID.
			manager.DefaultNameChecker = "Plain 1.0";
			strName = "Eng_SpdMax_C";
			Assert.Equal(E_RESULT.NOT_VALID, manager.CheckName(ref strName, out strLongName, E_TYPE.DO_TYPE_NO, "Unknown 9", out strErrorMsg, true, true));
			strName = "Abc1";
			Assert.Equal(E_RESULT.VALID, manager.CheckName(ref strName, out strLongName, E_TYPE.DO_TYPE_NO, "Unknown 9", out strErrorMsg, true, true));
			Assert.Equal("Name Checker 'Unknown 9' not found, trying default or first one!", strErrorMsg);

			// Called on the checker itself, a name that fits no pattern but is in the exception
			// list comes back unchanged as the valid name.
			Assert.Equal(E_RESULT.VALID_BY_EXCEPTION, Config.Checker(manager).CheckName("EngineSpeed", out strName, out strLongName, E_TYPE.DO_TYPE_NO, out strErrorMsg, true, true));
			Assert.Equal("EngineSpeed", strName);
		}

		[Fact]
		public void CheckNameWithAllNameCheckersNamesTheCheckerThatAccepts()
		{
			CALVARANameCheckerManager manager = Config.Shipped();
			string strChecker, strErrorMsg;
			// The out value is the accepting checker's ID without its version. Brake2 fits only
			// Plain, and Brake-2 fits none, which gives false and a fixed message.
			Assert.True(manager.CheckNameWithAllNameCheckers("Brk_Tmp", E_TYPE.DO_TYPE_NO, out strChecker, out strErrorMsg, true, true));
			Assert.Equal("AUTOSAR", strChecker);
			Assert.True(manager.CheckNameWithAllNameCheckers("Brake2", E_TYPE.DO_TYPE_NO, out strChecker, out strErrorMsg, true, true));
			Assert.Equal("Plain", strChecker);
			Assert.False(manager.CheckNameWithAllNameCheckers("Brake-2", E_TYPE.DO_TYPE_NO, out strChecker, out strErrorMsg, true, true));
			Assert.Equal("No suitable Name Checker found!", strErrorMsg);
		}

		[Fact]
		public void GetNamePartsListsTheKeywordsPerRequestedCatalog()
		{
			CALVARANameCheckerManager manager = Config.Shipped();
			ArrayList alParts = new ArrayList();
			// One ArrayList comes back per requested catalog, in request order: KW collects Spd
			// and Max, CC collects Eng, and the unknown XX gets an empty list without failing the
			// call.
			Assert.True(manager.GetNameParts("Eng_SpdMax_C", "AUTOSAR 4.2", new ArrayList { "KW", "CC", "XX" }, ref alParts));
			Assert.Equal(new object[] { "Spd", "Max" }, ((ArrayList)alParts[0]).ToArray());
			Assert.Equal(new object[] { "Eng" }, ((ArrayList)alParts[1]).ToArray());
			Assert.Empty((ArrayList)alParts[2]);

			// A part that is found in no requested catalog fails the whole call and leaves alParts
			// empty.
			Assert.False(Config.Checker(manager).GetNameParts("Eng_Xyz", new ArrayList { "KW" }, ref alParts));
			Assert.Empty(alParts);
		}

		[Fact]
		public void BuildNameWithoutCheckersReturnsNothing()
		{
			E_TYPE eType = E_TYPE.DO_TYPE_ID_MAP;
			string strName;
			// Without checkers nothing can be built, so the name comes back empty and the ref type
			// is reset from DO_TYPE_ID_MAP to DO_TYPE_NO.
			Assert.False(new CALVARANameCheckerManager().BuildName("Eng_Spd", out strName, ref eType));
			Assert.Equal("", strName);
			Assert.Equal(E_TYPE.DO_TYPE_NO, eType);
		}

		[Fact]
		public void XmlAccessReadsPatternsCatalogsAndExceptionsFromAFile()
		{
			CALVARAXmlAccess xmlAccess = new CALVARAXmlAccess();
			string path = Config.ShippedPath();
			Assert.Equal("NameCheckers", xmlAccess.CreatePatternAccessVB(path).PatternXmlDocument.SelectSingleNode("//NameCheckers").Name);
			IVITCatalogAccess catalogAccess = xmlAccess.CreateCatalogAccessVB(path);
			Assert.True(catalogAccess.IsException("AUTOSAR", "EngineSpeed"));

			string missing = Path.Combine(Path.GetTempPath(), "no such file.config");
			// Both file-based factories return null for a missing file instead of throwing.
			Assert.Null(xmlAccess.CreatePatternAccessVB(missing));
			Assert.Null(xmlAccess.CreateCatalogAccessVB(missing));
		}

		[Fact]
		public void CatalogAccessGivesSortedCatalogsAndExceptions()
		{
			IVITCatalogAccess catalogAccess = new CALVARAXmlAccess().CreateCatalogAccessVB(Config.ShippedPath());
			IVITNameCheckerCatalog catalog;
			// Index 0 of each catalog shown here is an entry with an empty value, so real entries
			// start at 1. The collection can also be indexed by the value as a string key.
			Assert.True(catalogAccess.GetCatalog("KW", out catalog));
			Assert.Equal("", catalog.Catalog[0].Value);
			Assert.Equal("Drv", catalog.Catalog[1].Value);
			Assert.Equal(E_STATUS.OBSOLETE, catalog.Catalog["Rat"].Status);
			Assert.True(catalogAccess.GetCatalog("CC", out catalog));
			Assert.Equal("Eng", catalog.Catalog[1].Value);
			Assert.False(catalogAccess.GetCatalog("XX", out catalog));

			// IsException matches the whole name, and only within the named list. An unknown list
			// gives false from IsException and null, not an empty array, from GetExceptions.
			Assert.False(catalogAccess.IsException("AUTOSAR", "Eng_Spd"));
			Assert.False(catalogAccess.IsException("XX", "EngineSpeed"));
			Assert.Equal(new[] { "EngineSpeed" }, catalogAccess.GetExceptions("AUTOSAR"));
			Assert.Null(catalogAccess.GetExceptions("XX"));

			// a value given twice is warned of and kept once
			XmlDocument doc = new XmlDocument();
			// The second value differs only by a trailing space, so it counts as a duplicate. The
			// count of 2 is the empty entry plus Spd, and the first description is the one kept.
			doc.LoadXml("<Config><Catalogs><Catalog name='KW'><E value='Spd' descr='Speed'/><E value='Spd ' descr='Again'/></Catalog></Catalogs></Config>");
			string warning = null;
			UI.Run(() =>
			{
				UI.Answer("MessageBoxForm", box => { warning = box.Text; box.Close(); });
				catalogAccess = CALVARAXmlAccess.CreateCatalogAccess(doc);
			});
			Assert.Equal("CALVARANameChecker", warning);
			Assert.True(catalogAccess.GetCatalog("KW", out catalog));
			Assert.Equal(2, catalog.Catalog.Count);
			Assert.Equal("Speed", catalog.Catalog[1].Description);
		}

		/// <summary>
		/// In mode TT the strings are suffixes from the TT catalog; in mode DOType they are type
		/// keywords. _X maps to the process-variable type, but that type maps back to an empty
		/// suffix in TT mode, so that round trip is not exact.
		/// </summary>
		[Theory]
		[InlineData("TT", "_C", E_TYPE.DO_TYPE_ID_PARAMETER, "_C", "Parameter")]
		[InlineData("TT", "_A", E_TYPE.DO_TYPE_ID_AXIS, "_A", "Axis")]
		[InlineData("TT", "_M", E_TYPE.DO_TYPE_ID_MAP, "_M", "Map")]
		[InlineData("TT", "_SC", E_TYPE.DO_TYPE_ID_SYS_CONST, "_SC", "cDefine")]
		[InlineData("TT", "_X", E_TYPE.DO_TYPE_ID_PROC_VAR, "", "Online")]
		[InlineData("DOType", "action", E_TYPE.TYPE_ID_ACTION, "action", "Action")]
		[InlineData("DOType", "action_parameter", E_TYPE.DO_TYPE_ID_ACTION_PARAMETER, "action_parameter", "Action Parameter")]
		[InlineData("DOType", "define", E_TYPE.DO_TYPE_ID_SYS_CONST, "define", "System Constant")]
		[InlineData("DOType", "online", E_TYPE.DO_TYPE_ID_PROC_VAR, "online", "Process Variable")]
		public void HelperConvertsTypesAndKeywords(string strMode, string strType, E_TYPE eType, string strBack, string strDisplay)
		{
			Assert.Equal(eType, CALVARANameCheckerHelper.String2Type(strMode, strType));
			Assert.Equal(strBack, CALVARANameCheckerHelper.Type2String(strMode, eType));
			Assert.Equal(strDisplay, CALVARANameCheckerHelper.Type2DisplayString(strMode, eType));
		}
	}
}
