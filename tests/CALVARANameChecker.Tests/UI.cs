using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace ValreRex.NameChecker.Tests
{
	/// <summary>
	/// Runs the program's forms on one STA thread and answers the modal dialogs that a job opens.
	/// </summary>
	static class UI
	{
		static Exception answerError;
		static readonly System.Collections.Generic.List<EventHandler> pending = new System.Collections.Generic.List<EventHandler>();

		public static void Run(Action action)
		{
			Exception error = null;
			Thread thread = new Thread(() =>
			{
				try { action(); }
				catch (Exception e) { error = e; }
			});
			thread.SetApartmentState(ApartmentState.STA);
			thread.Start();
			thread.Join();
			foreach (EventHandler idle in pending)
				Application.Idle -= idle;
			pending.Clear();
			if (error == null)
				error = answerError;
			answerError = null;
			if (error != null)
				throw new Exception(error.ToString(), error);
		}

		public static T Find<T>(Control parent, string name) where T : Control
		{
			return (T)parent.Controls.Find(name, true)[0];
		}

		/// <summary>
		/// When the next modal form of that name (or type name) is shown, hands it to answer, which
		/// must close it.
		/// </summary>
		public static void Answer(string formName, Action<Form> answer)
		{
			EventHandler idle = null;
			idle = (s, e) =>
			{
				foreach (Form form in new System.Collections.Generic.List<Form>(Application.OpenForms.Cast<Form>()))
				{
					if ((form.Name == formName || form.GetType().Name == formName) && form.Visible)
					{
						Application.Idle -= idle;
						try { answer(form); }
						catch (Exception error) { answerError = error; form.Close(); }
						return;
					}
				}
			};
			Application.Idle += idle;
			pending.Add(idle);
		}

		public static void Click(Control form, string buttonName)
		{
			Find<Button>(form, buttonName).PerformClick();
		}

		/// <summary>The colour of a status LED: the placeholder images are plain colour fields.</summary>
		public static Color Led(Control form)
		{
			Color c = ((Bitmap)Find<PictureBox>(form, "pBLEDStatus").Image).GetPixel(12, 12);
			return Color.FromArgb(c.R, c.G, c.B);
		}

		public static readonly Color Green = Color.FromArgb(0, 192, 0);
		public static readonly Color Orange = Color.FromArgb(255, 165, 0);
		public static readonly Color Red = Color.FromArgb(255, 0, 0);
		public static readonly Color Grey = Color.FromArgb(128, 128, 128);
	}

	/// <summary>
	/// The configuration that the program embeds, and small configurations written by a test.
	/// </summary>
	static class Config
	{
		public static string ShippedPath()
		{
			string path = Path.Combine(Path.GetTempPath(), "CALVARANameChecker.Tests.config");
			using (Stream s = typeof(frmAutoSARChecker).Assembly.GetManifestResourceStream("ValreRex.NameChecker.CALVARANameChecker.config"))
			using (FileStream f = File.Create(path))
				s.CopyTo(f);
			return path;
		}

		public static CALVARANameCheckerManager Shipped()
		{
			CALVARANameCheckerManager manager = new CALVARANameCheckerManager();
			manager.InitNameChecker(ShippedPath(), false);
			return manager;
		}

		public static CALVARANameChecker Checker(CALVARANameCheckerManager manager)
		{
			return (CALVARANameChecker)manager.NameCheckers["AUTOSAR 4.2"];
		}

		/// <summary>One checker "T 1" with the given patterns over catalogs PP, KW and TT.</summary>
		public static CALVARANameCheckerManager Small(string patterns, string allowInvalid = "no")
		{
			XmlDocument doc = new XmlDocument();
			doc.LoadXml("<Config><VersionInfo CreationDate=\"today\"/><NameCheckers AllowInvalidNames=\"" + allowInvalid + "\">" +
				"<NameChecker ID=\"T\" version=\"1\"><Patterns exceptions=\"EX\">" + patterns + "</Patterns></NameChecker></NameCheckers>" +
				"<Catalogs><Catalog name=\"PP\"><E value=\"Eng\" descr=\"Engine\"/><E value=\"Brk\" descr=\"Brake\"/></Catalog>" +
				"<Catalog name=\"KW\"><E value=\"Spd\" descr=\"Speed\"/><E value=\"Max\" descr=\"Maximum\"/><E value=\"Old\" descr=\"Former\" status=\"obsolete\"/></Catalog>" +
				"<Catalog name=\"TT\"><E value=\"_C\" descr=\"Parameter\"/><E value=\"_A\" descr=\"Axis\"/></Catalog></Catalogs>" +
				"<Exceptions ID=\"EX\"><E value=\"Legacy_Name\" descr=\"kept\"/></Exceptions></Config>");
			CALVARANameCheckerManager manager = new CALVARANameCheckerManager();
			manager.InitNameChecker(CALVARAXmlAccess.CreatePatternAccess(doc), CALVARAXmlAccess.CreateCatalogAccess(doc));
			return manager;
		}
	}
}
