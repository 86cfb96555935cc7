/*
 * Runs a checker's CheckName with the last two flags false, which opens the result dialog, and
 * reads that dialog's rows, LED and labels before answering it. The button the answer clicks
 * decides the returned E_RESULT. The name and long name in the dialog become the valid and long
 * name.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace ValreRex.NameChecker.Tests
{
	/// <summary>
	/// The result dialog that a check opens when it is not silent.
	/// </summary>
	public class ResultDialogTests
	{
		/// <summary>
		/// NameCheckers is keyed by ID and version, for example 'AUTOSAR 4.2' or 'T 1'.
		/// </summary>
		static E_RESULT CheckWithDialog(CALVARANameCheckerManager manager, string checker, string name, Action<Form> answer, out string validName, out string longName)
		{
			E_RESULT eResult = E_RESULT.NOT_VALID;
			string strValidName = null, strLongName = null;
			UI.Run(() =>
			{
				string strErrorMsg;
				UI.Answer("frmNameChecker", answer);
				eResult = ((CALVARANameChecker)manager.NameCheckers[checker]).CheckName(name, out strValidName, out strLongName, E_TYPE.DO_TYPE_NO, out strErrorMsg, false, false);
			});
			validName = strValidName;
			longName = strLongName;
			return eResult;
		}

		static string[][] Rows(Form dlg)
		{
			// Each row becomes its image index followed by the sub-item texts: status, part with
			// description, catalog, delimiter and message.
			return UI.Find<ListView>(dlg, "lvResult").Items.Cast<ListViewItem>()
				.Select(item => new[] { item.ImageIndex.ToString() }.Concat(item.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(sub => sub.Text)).ToArray())
				.ToArray();
		}

		[Fact]
		public void ShowsEveryPartOfTheCheckWithItsLedAndLabel()
		{
			string[][] rows = null, exceptionRows = null;
			bool tolerated = false, byException = false;
			System.Drawing.Color led = UI.Grey, exceptionLed = UI.Grey;
			string validName, longName;
			CALVARANameCheckerManager manager = Config.Shipped();
			Assert.Equal(E_RESULT.TOLERATED, CheckWithDialog(manager, "AUTOSAR 4.2", "Eng_Rat", dlg =>
			{
				rows = Rows(dlg);
				led = UI.Led(dlg);
				tolerated = UI.Find<Label>(dlg, "lblTolerated").Visible;
				UI.Click(dlg, "btOK");
			}, out validName, out longName));
			// Positions count from 1: Eng starts at 1, the delimiter at 4 and Rat at 5. Image 1
			// marks the obsolete entry, and the last row gives the length summary.
			Assert.Equal(new[] { "0", "", "'Eng' (Engine)", "CC", "", "Catalog entry 'Eng' found in catalog 'CC' (at position: 1)" }, rows[0]);
			Assert.Equal(new[] { "0", "", "'_'", "", "'_'", "Delimiter '_' found (at position: 4)" }, rows[1]);
			Assert.Equal(new[] { "1", "obsolete", "'Rat' (Ratio)", "KW", "", "Catalog entry 'Rat' found in catalog 'KW' (at position: 5)" }, rows[2]);
			Assert.Equal("The name length is 7 characters, max. name length: 24 characters.", rows.Last()[5]);
			Assert.Equal(UI.Orange, led);
			Assert.True(tolerated);
			Assert.Equal("Engine Ratio", longName);

			Assert.Equal(E_RESULT.VALID_BY_EXCEPTION, CheckWithDialog(manager, "AUTOSAR 4.2", "EngineSpeed", dlg =>
			{
				exceptionRows = Rows(dlg);
				exceptionLed = UI.Led(dlg);
				byException = UI.Find<Label>(dlg, "lblValidByExecption").Visible;
				UI.Click(dlg, "btOK");
			}, out validName, out longName));
			// An exception name gives a single row, at position 0 and with image 1.
			Assert.Equal(new[] { "1", "", "'EngineSpeed'", "", "", "The Name 'EngineSpeed' is valid by the exception list 'AUTOSAR'. (at position: 0)" }, exceptionRows.Single());
			Assert.Equal(UI.Orange, exceptionLed);
			Assert.True(byException);
		}

		[Fact]
		public void ChecksAgainAfterAnEditAndAgainstAnotherCheckerOrPattern()
		{
			System.Collections.Generic.List<string> seen = new System.Collections.Generic.List<string>();
			string validName, longName;
			// The dialog checks again on btStartCheck and as soon as the checker or pattern
			// changes. Eng_Tmp turns green, Plain rejects it, and the Parameter pattern rejects it
			// for lacking _C. OK then returns the edited Eng_Tmp_C.
			Assert.Equal(E_RESULT.VALID, CheckWithDialog(Config.Shipped(), "AUTOSAR 4.2", "Eng_Xyz", dlg =>
			{
				ComboBox checkers = UI.Find<ComboBox>(dlg, "cbNameBuilder"), patterns = UI.Find<ComboBox>(dlg, "cbPattern");
				Action<string> see = step => seen.Add(step + " " + (UI.Led(dlg) == UI.Green ? "green" : UI.Led(dlg) == UI.Red ? "red" : "other"));
				see("first");
				UI.Find<TextBox>(dlg, "tbName").Text = "Eng_Tmp";
				UI.Click(dlg, "btStartCheck");
				see("edited");
				checkers.SelectedItem = "Plain 1.0";
				see("Plain");
				checkers.SelectedItem = "AUTOSAR 4.2";
				patterns.SelectedItem = "Parameter";
				see("Parameter");
				UI.Find<TextBox>(dlg, "tbName").Text = "Eng_Tmp_C";
				UI.Click(dlg, "btOK");
			}, out validName, out longName));
			Assert.Equal(new[] { "first red", "edited green", "Plain red", "Parameter red" }, seen);
			Assert.Equal("Eng_Tmp_C", validName);
			Assert.Equal("Engine Temperature Parameter", longName);
		}

		[Fact]
		public void OkRefusesAnInvalidNameAndCancelAllOrIgnoreAllReachTheCaller()
		{
			string validName, longName;
			bool ignoreShown = false;
			// OK on a name that is still invalid closes the dialog with NOT_VALID, and Cancel All
			// reaches the caller as CANCEL_ALL.
			Assert.Equal(E_RESULT.NOT_VALID, CheckWithDialog(Config.Shipped(), "AUTOSAR 4.2", "Eng_Xyz", dlg => UI.Click(dlg, "btOK"), out validName, out longName));
			Assert.Equal(E_RESULT.CANCEL_ALL, CheckWithDialog(Config.Shipped(), "AUTOSAR 4.2", "Eng_Xyz", dlg => UI.Click(dlg, "btCancelAll"), out validName, out longName));

			// With AllowInvalidNames set to yes and EnableIgnore4All on, the Ignore All button is
			// shown. OK on an invalid name still gives NOT_VALID but hands the name back as the
			// valid name.
			CALVARANameCheckerManager allowing = Config.Small("<Pattern ID='A' maxLength='20'><P catalog='PP'/></Pattern>", "yes");
			allowing.EnableIgnore4All = true;
			Assert.Equal(E_RESULT.IGNORE_ALL, CheckWithDialog(allowing, "T 1", "Xyz", dlg =>
			{
				ignoreShown = UI.Find<Button>(dlg, "btIgnoreAll").Visible;
				UI.Click(dlg, "btIgnoreAll");
			}, out validName, out longName));
			Assert.True(ignoreShown);
			Assert.Equal(E_RESULT.NOT_VALID, CheckWithDialog(allowing, "T 1", "Xyz", dlg => UI.Click(dlg, "btOK"), out validName, out longName));
			Assert.Equal("Xyz", validName);
		}
	}
}
