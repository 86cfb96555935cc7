/*
 * Opens the Name Builder through BuildName and inspects the controls it creates for the pattern:
 * one catalog combo per catalog element, a label per delimiter, a text box for user text, and
 * lblName, which shows the current name with its length. Build answers the modal builder on
 * UI.Run's thread and copies the results out once that thread has ended.
 */
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ValreRex.NameChecker.Controls;
using Xunit;

namespace ValreRex.NameChecker.Tests
{
	/// <summary>
	/// The Name Builder as other programs and the main window open it.
	/// </summary>
	public class NameBuilderTests
	{
		internal static ComboBox[] CatalogCombos(Form builder)
		{
			// The combos come in the order they were added to the form, not their position in the
			// name, so an added repetition is listed last.
			return builder.Controls.OfType<ADDComboCatalog>().ToArray();
		}

		static string[] Values(Form builder)
		{
			// Reads the text of each combo's first child control rather than the combo's own Text.
			return CatalogCombos(builder).Select(cb => cb.Controls[0].Text).ToArray();
		}

		static string NameLine(Form builder)
		{
			return UI.Find<Label>(builder, "lblName").Text;
		}

		/// <summary>Opens the builder through the manager (the shipped one unless given) on a name, lets job act on it, returns the result.</summary>
		static bool Build(string name, System.Action<Form> job, out string built, out E_TYPE eType, CALVARANameCheckerManager manager = null)
		{
			bool ok = false;
			string result = null;
			E_TYPE type = E_TYPE.DO_TYPE_NO;
			UI.Run(() =>
			{
				UI.Answer("frmNameBuilder", job);
				// BuildName blocks until the builder closes. Its results pass through locals
				// because out parameters cannot be assigned inside a lambda.
				ok = (manager ?? Config.Shipped()).BuildName(name, out result, ref type);
			});
			built = result;
			eType = type;
			return ok;
		}

		[Fact]
		public void SplitsAGivenNameIntoCatalogDropDownsDelimitersAndTextBoxes()
		{
			string[] values = null, kwItems = null;
			string line = null, text = null, built;
			E_TYPE eType;
			Assert.True(Build("Eng_SpdMax_C", dlg =>
			{
				values = Values(dlg);
				line = NameLine(dlg);
				kwItems = CatalogCombos(dlg)[1].Items.Cast<string>().ToArray();
				UI.Click(dlg, "btOK");
			}, out built, out eType));
			// Max, a second KW repetition, is listed after the TT combo. The line shows the name
			// and its 12 characters.
			Assert.Equal(new[] { "Eng", "Spd", "_C", "Max" }, values);
			Assert.Equal("Eng_SpdMax_C (12)", line);
			Assert.Contains("Rat (Ratio - obsolete)", kwItems);
			Assert.Equal("Eng_SpdMax_C", built);
			Assert.Equal(E_TYPE.DO_TYPE_ID_PARAMETER, eType);

			// AB is not a TT entry, so it goes into the user-text box and the name counts as a
			// process variable.
			Assert.True(Build("Eng_Spd_AB", dlg =>
			{
				text = dlg.Controls.OfType<TextBox>().Single().Text;
				UI.Click(dlg, "btOK");
			}, out built, out eType));
			Assert.Equal("AB", text);
			Assert.Equal("Eng_Spd_AB", built);
			Assert.Equal(E_TYPE.DO_TYPE_ID_PROC_VAR, eType);

			// another pattern and back: the group that the check skipped is skipped again
			CALVARANameCheckerManager manager = Config.Small("<Pattern ID='A' maxLength='20'><P catalog='PP'/><P min='0'><P>_</P><P catalog='KW'/></P><P>_</P><P catalog='KW'/></Pattern><Pattern ID='B' maxLength='20'><P catalog='PP'/><P>_</P><P catalog='KW'/></Pattern>");
			string first = null, again = null;
			Build("Eng_Spd", dlg =>
			{
				ComboBox patterns = UI.Find<ComboBox>(dlg, "cbPattern");
				first = NameLine(dlg);
				patterns.SelectedIndex = 1;
				patterns.SelectedIndex = 0;
				again = NameLine(dlg);
				UI.Click(dlg, "btCancel");
			}, out built, out eType, manager);
			Assert.Equal("Eng_Spd (7)", first);
			Assert.Equal(first, again);
		}

		[Fact]
		public void PlusAndMinusAddAndRemoveRepetitions()
		{
			int kwAdded = 0, kwRemoved = 0, groupLabels = 0, groupLabelsAdded = 0;
			string built;
			E_TYPE eType;
			Build("Eng_Spd", dlg =>
			{
				Button[] plus = dlg.Controls.OfType<Button>().Where(b => b.Text == "+").ToArray();
				Button[] minus = dlg.Controls.OfType<Button>().Where(b => b.Text == "-").ToArray();
				// The first + adds a KW combo, taking the count from 2 to 3, and the first -
				// removes it again. The second + repeats a delimiter group, which adds one '_'
				// label.
				plus[0].PerformClick();
				kwAdded = CatalogCombos(dlg).Length;
				ComboBox added = CatalogCombos(dlg).Last();
				added.SelectedIndex = added.FindString("Max ");
				minus[0].PerformClick();
				kwRemoved = CatalogCombos(dlg).Length;

				groupLabels = dlg.Controls.OfType<Label>().Count(l => l.Text == "_");
				plus[1].PerformClick();
				groupLabelsAdded = dlg.Controls.OfType<Label>().Count(l => l.Text == "_");
				UI.Click(dlg, "btCancel");
			}, out built, out eType);
			Assert.Equal(3, kwAdded);
			Assert.Equal(2, kwRemoved);
			Assert.Equal(groupLabels + 1, groupLabelsAdded);
		}

		[Fact]
		public void TypeAheadPicksACatalogEntryAndUserTextIsUpperCased()
		{
			string line = null, built;
			E_TYPE eType;
			MethodInfo onKeyPress = typeof(Control).GetMethod("OnKeyPress", BindingFlags.NonPublic | BindingFlags.Instance);
			Assert.True(Build("Eng_Spd_AB", dlg =>
			{
				// OnKeyPress is protected, so it is called through reflection. Typing b selects
				// Brk in the first combo, and the typed cd_1 shows upper-cased, giving 12
				// characters.
				onKeyPress.Invoke(CatalogCombos(dlg)[0], new object[] { new KeyPressEventArgs('b') });
				dlg.Controls.OfType<TextBox>().Single().Text = "cd_1";
				line = NameLine(dlg);
				UI.Click(dlg, "btOK");
			}, out built, out eType));
			Assert.Equal("Brk_Spd_CD_1 (12)", line);
			Assert.Equal("Brk_Spd_CD_1", built);
		}

		[Fact]
		public void OkRefusesAnInvalidOrTooLongNameAndCancelReturnsNothing()
		{
			string built;
			E_TYPE eType;
			int refused = 0;
			Assert.False(Build("Eng_Spd", dlg =>
			{
				// Index 0 is the empty entry, which makes the name invalid. The second refusal
				// comes from Eng_Spd_ plus 21 letters, 29 characters in all. Cancel then gives
				// false, an empty name and DO_TYPE_NO.
				CatalogCombos(dlg)[1].SelectedIndex = 0;
				UI.Answer("MessageBoxForm", box => { refused++; box.Close(); });
				UI.Click(dlg, "btOK");
				dlg.Controls.OfType<TextBox>().Single().Text = "ABCDEFGHIJKLMNOPQRSTU";
				CatalogCombos(dlg)[1].SelectedIndex = CatalogCombos(dlg)[1].FindString("Spd ");
				UI.Answer("MessageBoxForm", box => { refused++; box.Close(); });
				UI.Click(dlg, "btOK");
				Application.DoEvents();
				UI.Click(dlg, "btCancel");
			}, out built, out eType));
			Assert.Equal(2, refused);
			Assert.Equal("", built);
			Assert.Equal(E_TYPE.DO_TYPE_NO, eType);
		}

		[Fact]
		public void CheckOpensTheResultDialogAlsoWhenACheckerOpenedTheBuilder()
		{
			string checkedName = null;
			bool ok = false;
			string built = null;
			UI.Run(() =>
			{
				E_TYPE eType = E_TYPE.DO_TYPE_NO;
				UI.Answer("frmNameBuilder", dlg =>
				{
					// Registered inside the builder's answer, this waits for the result dialog
					// that btStartCheck opens on top of the builder. Cancelling that dialog leaves
					// the builder open for OK.
					UI.Answer("frmNameChecker", result => { checkedName = UI.Find<TextBox>(result, "tbName").Text; UI.Click(result, "btCancel"); });
					UI.Click(dlg, "btStartCheck");
					UI.Click(dlg, "btOK");
				});
				ok = Config.Checker(Config.Shipped()).BuildName("Brk_Tmp_A", out built, ref eType);
			});
			Assert.Equal("Brk_Tmp_A", checkedName);
			Assert.True(ok);
			Assert.Equal("Brk_Tmp_A", built);
		}
	}
}
