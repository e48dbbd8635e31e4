using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using TOOL;

/// <summary>
/// Test helper: one main window for the whole run, built as mainView.Main builds it, and its
/// handlers called as the menus, buttons and tree call them.
/// </summary>
static class Editor
{
	const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
	public static readonly string Repo = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../.."));
	static mainView view;

	public static mainView View
	{
		get
		{
			if (view == null)
			{
				mainView.BaseDirectory = AppDomain.CurrentDomain.BaseDirectory;
				mainView.MediaDirectory = Path.Combine(Repo, "stubs/xdk/source/runtime/graphics/media");
				view = new mainView();
				view.Show();
			}
			return view;
		}
	}

	public static object Call(object target, string method, params object[] args)
	{
		return target.GetType().GetMethod(method, Any).Invoke(target, args);
	}

	/// <summary>Runs a menu item's or button's Click handler.</summary>
	public static void Click(string handler)
	{
		Call(View, handler, View, EventArgs.Empty);
	}

	public static T Get<T>(object target, string field)
	{
		return (T)target.GetType().GetField(field, Any).GetValue(target);
	}

	/// <summary>
	/// Runs action and answers each modal dialog it opens in turn, as a user would: "Yes" clicks
	/// the button so labelled, "Save:FILE" first types FILE into a file dialog's name box, a
	/// colour dialog takes colour; dialogs past the answers given get OK. Returns their captions.
	/// </summary>
	public static List<string> Answer(Action action, params string[] answers)
	{
		return Answer(action, default(System.Drawing.Color), answers);
	}

	public static List<string> Answer(Action action, System.Drawing.Color colour, params string[] answers)
	{
		List<string> captions = new List<string>();
		Timer timer = new Timer();
		timer.Interval = 50;
		timer.Tick += delegate
		{
			foreach (Form f in Application.OpenForms)
				if (f.Modal && f.Visible)
				{
					string[] answer = (captions.Count < answers.Length ? answers[captions.Count] : "OK").Split(new char[] { ':' }, 2);
					captions.Add(f.Text);
					FieldInfo owner = f.GetType().GetField("owner", Any);
					ColorDialog dialog = owner == null ? null : owner.GetValue(f) as ColorDialog;
					if (dialog != null)
					{
						Get<Panel>(dialog, "selectedColorPanel").BackColor = colour;
						Get<Button>(dialog, "okButton").PerformClick();
						break;
					}
					f.DialogResult = DialogResult.OK;
					foreach (Control c in f.Controls)
						if (answer.Length > 1 && c is ComboBox && ((ComboBox)c).DropDownStyle == ComboBoxStyle.DropDown)
							c.Text = answer[1];
					foreach (Control c in f.Controls)
						if (c is Button && c.Text == answer[0])
							((Button)c).PerformClick();
					break;
				}
		};
		timer.Start();
		try { action(); }
		finally { timer.Dispose(); }
		return captions;
	}
}
