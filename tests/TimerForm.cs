using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Runtime.Serialization.Formatters.Soap;

using GarraDor.Applications.ScreenCapturer2;

// MainForm reads and writes ./property.xml, so the tests take turns in the working folder.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Dekaron時間計測.Tests
{
	// The real MainForm, with the hotkeys reaching it as the WM_HOTKEY message that Windows sends.
	public class TimerForm : MainForm
	{
		// A working folder of the test's own, with the given property.xml, if any.
		public static void NewFolder(Property saved)
		{
			string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
			Directory.CreateDirectory(folder);
			Environment.CurrentDirectory = folder;
			if(saved != null){
				using (Stream st = new FileStream("./property.xml", FileMode.Create)){
					new SoapFormatter().Serialize(st, saved);
				}
			}
		}

		public void Press(Keys key, HotKey.HotKeyModifiers modifiers)
		{
			Message m = Message.Create(this.Handle, HotKey.WM_HOTKEY, IntPtr.Zero, new HotKey(key, modifiers).LParam);
			this.WndProc(ref m);
		}

		public Control Find(string name)
		{
			return this.Controls.Find(name, true)[0];
		}

		public decimal Minute(string name)
		{
			return ((NumericUpDown)this.Find(name)).Value;
		}

		public bool Checked(string name)
		{
			return ((RadioButton)this.Find(name)).Checked;
		}

		public object Field(string name)
		{
			return typeof(MainForm).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(this);
		}

		public void SetField(string name, object value)
		{
			typeof(MainForm).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(this, value);
		}

		// WinForms timers tick only while messages are pumped.
		public static void Wait(int milliseconds)
		{
			DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
			while(DateTime.Now < end){
				Application.DoEvents();
				System.Threading.Thread.Sleep(5);
			}
		}
	}
}
