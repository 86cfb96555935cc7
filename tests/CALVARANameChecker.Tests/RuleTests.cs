/*
 * Runs each naming rule through the manager's silent CheckName against a Config.Small
 * configuration. Its single checker, 'T 1', holds the patterns under test over the catalogs PP, KW
 * and TT. Each check runs on a pool task limited to 5 seconds, so a pattern that keeps the matcher
 * from returning fails its own case instead of hanging the whole run.
 */
using System.Threading.Tasks;
using Xunit;

namespace ValreRex.NameChecker.Tests
{
	/// <summary>
	/// The rules that every check rests on, each through the manager's silent CheckName.
	/// </summary>
	public class RuleTests
	{
		static E_RESULT Check(CALVARANameCheckerManager manager, string checker, string name, E_TYPE eType = E_TYPE.DO_TYPE_NO)
		{
			string strLongName, strErrorMsg;
			return manager.CheckName(ref name, out strLongName, eType, checker, out strErrorMsg, true, true);
		}

		static E_RESULT CheckWithin5s(string patterns, string name)
		{
			CALVARANameCheckerManager manager = Config.Small(patterns);
			Task<E_RESULT> task = Task.Run(() => Check(manager, "T 1", name));
			// Wait(5000) returns false on timeout; Result is read only after the task has
			// finished.
			Assert.True(task.Wait(5000), "the check of '" + name + "' did not return");
			return task.Result;
		}

		/// <summary>
		/// In these patterns max='0' lets an element repeat, as Spd then Max or a doubled _, and
		/// min='0' makes a group optional. Uppercase text takes capitals, digits and underscores
		/// but not a lower-case letter or a leading digit, and alphanumeric text takes no
		/// underscore.
		/// </summary>
		[Theory]
		// a catalog that no delimiter ends
		[InlineData("<Pattern ID='A' maxLength='20'><P catalog='PP'/></Pattern>", "Eng", E_RESULT.VALID)]
		[InlineData("<Pattern ID='A' maxLength='20'><P catalog='PP'/></Pattern>", "Engx", E_RESULT.NOT_VALID)]
		// two catalogs side by side
		[InlineData("<Pattern ID='A' maxLength='20'><P catalog='PP'/><P catalog='KW'/></Pattern>", "EngSpd", E_RESULT.VALID)]
		// a delimiter
		[InlineData("<Pattern ID='A' maxLength='20'><P catalog='PP'/><P>_</P><P catalog='KW'/></Pattern>", "Eng_Spd", E_RESULT.VALID)]
		[InlineData("<Pattern ID='A' maxLength='20'><P catalog='PP'/><P>_</P><P catalog='KW'/></Pattern>", "EngSpd", E_RESULT.NOT_VALID)]
		// a multiple catalog
		[InlineData("<Pattern ID='A' maxLength='20'><P catalog='PP'/><P>_</P><P catalog='KW' max='0'/></Pattern>", "Eng_SpdMax", E_RESULT.VALID)]
		[InlineData("<Pattern ID='A' maxLength='20'><P catalog='PP'/><P>_</P><P catalog='KW' max='0'/></Pattern>", "Eng_SpdMx", E_RESULT.NOT_VALID)]
		// a multiple delimiter
		[InlineData("<Pattern ID='A' maxLength='20'><P catalog='PP'/><P max='0'>_</P><P catalog='KW'/></Pattern>", "Eng_Spd", E_RESULT.VALID)]
		[InlineData("<Pattern ID='A' maxLength='20'><P catalog='PP'/><P max='0'>_</P><P catalog='KW'/></Pattern>", "Eng__Spd", E_RESULT.VALID)]
		[InlineData("<Pattern ID='A' maxLength='20'><P catalog='PP'/><P max='0'>_</P><P catalog='KW'/></Pattern>", "EngSpd", E_RESULT.NOT_VALID)]
		[InlineData("<Pattern ID='A' maxLength='20'><P catalog='PP'/><P max='0'>__</P></Pattern>", "Eng__x", E_RESULT.NOT_VALID)]
		// an optional group
		[InlineData("<Pattern ID='A' maxLength='20'><P catalog='PP'/><P min='0'><P>_</P><P catalog='KW'/></P></Pattern>", "Eng", E_RESULT.VALID)]
		[InlineData("<Pattern ID='A' maxLength='20'><P catalog='PP'/><P min='0'><P>_</P><P catalog='KW'/></P></Pattern>", "Eng_Spd", E_RESULT.VALID)]
		[InlineData("<Pattern ID='A' maxLength='20'><P catalog='PP'/><P min='0'><P>_</P><P catalog='KW'/></P></Pattern>", "Eng_Xyz", E_RESULT.NOT_VALID)]
		// a mandatory pattern reference stands for the referenced pattern's elements
		[InlineData("<Pattern ID='A' maxLength='20'><P pattern='B'/><P semCatalog='TT'/></Pattern><Pattern ID='B' maxLength='20'><P catalog='PP'/><P>_</P><P catalog='KW'/></Pattern>", "Eng_Spd_C", E_RESULT.VALID)]
		// user defined text
		[InlineData("<Pattern ID='A' maxLength='20'><P catalog='PP'/><P>_</P><P type='uppercase'/></Pattern>", "Eng_AB_1", E_RESULT.VALID)]
		[InlineData("<Pattern ID='A' maxLength='20'><P catalog='PP'/><P>_</P><P type='uppercase'/></Pattern>", "Eng_Ab", E_RESULT.NOT_VALID)]
		[InlineData("<Pattern ID='A' maxLength='20'><P catalog='PP'/><P>_</P><P type='uppercase'/></Pattern>", "Eng_1AB", E_RESULT.NOT_VALID)]
		[InlineData("<Pattern ID='A' maxLength='20'><P catalog='PP'/><P>_</P><P type='alphanumeric'/></Pattern>", "Eng_ab1", E_RESULT.VALID)]
		[InlineData("<Pattern ID='A' maxLength='20'><P catalog='PP'/><P>_</P><P type='alphanumeric'/></Pattern>", "Eng_a_b", E_RESULT.NOT_VALID)]
		// maximum length
		[InlineData("<Pattern ID='A' maxLength='5'><P catalog='PP'/><P catalog='KW' max='0'/></Pattern>", "EngSpd", E_RESULT.NOT_VALID)]
		// an obsolete entry is tolerated, an exception is valid by exception
		[InlineData("<Pattern ID='A' maxLength='20'><P catalog='PP'/><P catalog='KW'/></Pattern>", "EngOld", E_RESULT.TOLERATED)]
		[InlineData("<Pattern ID='A' maxLength='20'><P catalog='PP'/><P catalog='KW'/></Pattern>", "Legacy_Name", E_RESULT.VALID_BY_EXCEPTION)]
		[InlineData("<Pattern ID='A' maxLength='20'><P catalog='PP'/><P catalog='KW'/></Pattern>", "", E_RESULT.NOT_VALID)]
		public void PatternRules(string patterns, string name, E_RESULT expected)
		{
			// Eng__x fails because x is left over after the doubled delimiter. Eng_Xyz fails
			// because skipping the optional group leaves _Xyz unmatched. EngSpd has 6 characters
			// against maxLength 5, and the empty name fails.
			Assert.Equal(expected, CheckWithin5s(patterns, name));
		}

		/// <summary>
		/// The type comes from the TT suffix, with _A meaning axis. When there is no suffix it
		/// comes from the pattern, so Eng_Spd is a process variable. DO_TYPE_NO accepts any type.
		/// </summary>
		[Theory]
		[InlineData("Eng_Spd_A", E_TYPE.DO_TYPE_NO, E_RESULT.VALID)]
		[InlineData("Eng_Spd_A", E_TYPE.DO_TYPE_ID_AXIS, E_RESULT.VALID)]
		[InlineData("Eng_Spd_A", E_TYPE.DO_TYPE_ID_PARAMETER, E_RESULT.NOT_VALID)]
		[InlineData("Eng_Spd", E_TYPE.DO_TYPE_ID_PROC_VAR, E_RESULT.VALID)]
		[InlineData("Eng_Spd", E_TYPE.DO_TYPE_ID_MAP, E_RESULT.NOT_VALID)]
		public void TypeFromTheTTCatalogOrThePatternMeetsTheExpectedType(string name, E_TYPE expected, E_RESULT result)
		{
			Assert.Equal(result, Check(Config.Shipped(), "AUTOSAR 4.2", name, expected));
		}

		[Fact]
		public void QuickMatchReportsOnlyTheNameAtHand()
		{
			// Status collects the reports of a match. A second match on the same pattern leaves
			// its count unchanged, so the list is reset on each call rather than added to.
			CALVARANameCheckerManager manager = Config.Small("<Pattern ID='A' maxLength='20'><P catalog='PP'/><P>_</P><P catalog='KW'/></Pattern>");
			CALVARANamePattern pattern = ((CALVARANameChecker)manager.NameCheckers["T 1"]).NamePattern[0];
			Assert.True(pattern.IsNamePatternMatching("Eng_Spd", E_TYPE.DO_TYPE_NO));
			int nStatus = pattern.Status.Count;
			Assert.True(pattern.IsNamePatternMatching("Eng_Spd", E_TYPE.DO_TYPE_NO));
			Assert.Equal(nStatus, pattern.Status.Count);
		}

		[Fact]
		public void NameWithoutAnyCheckerIsNotValid()
		{
			string strName = "Eng_Spd", strLongName, strErrorMsg;
			// With no checker at all even the fallback fails, and the error message says so.
			E_RESULT eResult = new CALVARANameCheckerManager().CheckName(ref strName, out strLongName, E_TYPE.DO_TYPE_NO, "", out strErrorMsg, true, true);
			Assert.Equal(E_RESULT.NOT_VALID, eResult);
			Assert.Contains("No Name Checker available at all!", strErrorMsg);
		}
	}
}
