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
	/// Runs action and answers OK to each modal box it opens (a colour dialog with the colour
	/// given, as its OK button does). Returns the boxes' captions.
	/// </summary>
	public static List<string> Answer(Action action, System.Drawing.Color colour = default(System.Drawing.Color))
	{
		List<string> captions = new List<string>();
		Timer timer = new Timer();
		timer.Interval = 50;
		timer.Tick += delegate
		{
			foreach (Form f in Application.OpenForms)
				if (f.Modal && f.Visible)
				{
					captions.Add(f.Text);
					FieldInfo owner = f.GetType().GetField("owner", Any);
					ColorDialog dialog = owner == null ? null : owner.GetValue(f) as ColorDialog;
					if (dialog == null)
						f.DialogResult = DialogResult.OK;
					else
					{
						Get<Panel>(dialog, "selectedColorPanel").BackColor = colour;
						Get<Button>(dialog, "okButton").PerformClick();
					}
					break;
				}
		};
		timer.Start();
		try { action(); }
		finally { timer.Dispose(); }
		return captions;
	}

	static readonly Queue<string[]> answers = new Queue<string[]>();
	static Timer timer;

	/// <summary>
	/// Answers the coming modal dialogs in turn, as a user would: types file (if given) into a
	/// file dialog's name box, then clicks the button labelled button.
	/// </summary>
	public static void Answer(string button, string file = null)
	{
		answers.Enqueue(new string[] { button, file });
		if(timer != null)
			return;
		timer = new Timer();
		timer.Interval = 100;
		timer.Tick += delegate
		{
			foreach(Form form in Application.OpenForms)
			{
				if(!form.Modal || !form.Visible)
					continue;
				string[] answer = answers.Dequeue();
				if(answers.Count == 0)
				{
					timer.Dispose();
					timer = null;
				}
				foreach(Control c in form.Controls)
				{
					if(answer[1] != null && c is ComboBox && ((ComboBox)c).DropDownStyle == ComboBoxStyle.DropDown)
						c.Text = answer[1];
				}
				foreach(Control c in form.Controls)
				{
					if(c is Button && c.Text == answer[0])
						((Button)c).PerformClick();
				}
				return;
			}
		};
		timer.Start();
	}
}
