using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Runtime.Serialization.Formatters.Soap;

using GarraDor.Applications.ScreenCapturer2;
using Xunit;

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
			// A fresh GUID-named folder, so no property.xml is left over from an earlier test.
			string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
			Directory.CreateDirectory(folder);
			// The relative ./property.xml resolves against this directory.
			Environment.CurrentDirectory = folder;
			if(saved != null){
				using (Stream st = new FileStream("./property.xml", FileMode.Create)){
					new SoapFormatter().Serialize(st, saved);
				}
			}
		}

		// Settings as Property holds them; keys like "ASBT", modifiers like "AACA" (A for ALT, C for CTR).
		public static Property Settings(int repop, int guide, int delay, int effective, string keys, string modifiers, int x, int y)
		{
			Property p = new Property();
			p.RepopTime = repop;
			p.GuideTime = guide;
			p.DelayTime = delay;
			p.EffectiveTime = effective;
			// keys and modifiers need at least four characters each, or indexing throws.
			p.key1 = keys[0];
			p.key2 = keys[1];
			p.key3 = keys[2];
			p.key4 = keys[3];
			// Any character but 'A' counts as CTR.
			p.ALTorCTR1 = modifiers[0] == 'A';
			p.ALTorCTR2 = modifiers[1] == 'A';
			p.ALTorCTR3 = modifiers[2] == 'A';
			p.ALTorCTR4 = modifiers[3] == 'A';
			p.x = x;
			p.y = y;
			return p;
		}

		public void AssertShows(Property p)
		{
			Assert.Equal(p.RepopTime, (int)this.Minute("RepopMinute"));
			Assert.Equal(p.GuideTime, (int)this.Minute("GuideMinute"));
			Assert.Equal(p.DelayTime, (int)this.Minute("DelayMinute"));
			Assert.Equal(p.EffectiveTime, (int)this.Minute("EffectiveMinute"));
			// Each text box holds one key; their joined text must match the four keys in order.
			Assert.Equal(new string(new char[]{(char)p.key1, (char)p.key2, (char)p.key3, (char)p.key4}),
				this.Find("textBox1").Text + this.Find("textBox2").Text + this.Find("textBox3").Text + this.Find("textBox4").Text);
			Assert.Equal(new bool[]{p.ALTorCTR1, p.ALTorCTR2, p.ALTorCTR3, p.ALTorCTR4},
				new bool[]{this.Checked("radioButton1A"), this.Checked("radioButton2A"), this.Checked("radioButton3A"), this.Checked("radioButton4A")});
			Assert.Equal(new Point(p.x, p.y), this.Location);
		}

		public void Press(Keys key, HotKey.HotKeyModifiers modifiers)
		{
			Message m = Message.Create(this.Handle, HotKey.WM_HOTKEY, IntPtr.Zero, new HotKey(key, modifiers).LParam);
			// The message goes straight to WndProc, with no registered hotkey or message queue
			// involved.
			this.WndProc(ref m);
		}

		public Control Find(string name)
		{
			// Searches nested controls too, and throws if no control has this name.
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
			// Looked up on MainForm because its private fields aren't found through the derived
			// type.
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
				// A short sleep between pumps keeps the loop from spinning a core.
				System.Threading.Thread.Sleep(5);
			}
		}
	}
}
