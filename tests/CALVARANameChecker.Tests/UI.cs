using System;
using System.Threading;
using System.Windows.Forms;

namespace ValreRex.NameChecker.Tests
{
	/// <summary>
	/// Runs the program's forms on one STA thread and answers the modal dialogs that a job opens.
	/// </summary>
	static class UI
	{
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
			if (error != null)
				throw new Exception(error.Message, error);
		}

		public static T Find<T>(Control parent, string name) where T : Control
		{
			return (T)parent.Controls.Find(name, true)[0];
		}

		/// <summary>
		/// When the next modal form of that name is shown, hands it to answer; answer must close it.
		/// </summary>
		public static void Answer(string formName, Action<Form> answer)
		{
			EventHandler idle = null;
			idle = (s, e) =>
			{
				foreach (Form form in Application.OpenForms)
				{
					if (form.Name == formName && form.Visible && form.Modal)
					{
						Application.Idle -= idle;
						answer(form);
						return;
					}
				}
			};
			Application.Idle += idle;
		}

		public static void Click(Form form, string buttonName)
		{
			Find<Button>(form, buttonName).PerformClick();
		}
	}
}
