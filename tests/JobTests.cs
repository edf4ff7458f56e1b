/*
 * Runs MainForm through TimerForm: each test gives itself a fresh working folder, builds a form,
 * sends hotkeys with Press as WM_HOTKEY messages, and reads or sets the form's private timers and
 * flags by reflection. Timers advance only while Wait pumps messages, so each check after a Wait
 * sees the state at that much elapsed time. The default rows are "ASBT", all with Alt.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

using GarraDor.Applications.ScreenCapturer2;

namespace Dekaron時間計測.Tests
{
	public class JobTests
	{
		/// <summary>
		/// Short names so the Press calls read as Alt+key or Control+key.
		/// </summary>
		private const HotKey.HotKeyModifiers Alt = HotKey.HotKeyModifiers.Alt;
		private const HotKey.HotKeyModifiers Control = HotKey.HotKeyModifiers.Control;

		[Fact]
		public void KeyTypedIntoAKeyBoxBecomesThatRowsHotKey()
		{
			TimerForm.NewFolder(null);
			using (TimerForm form = new TimerForm())
			{
				TextBox box = (TextBox)form.Find("textBox3");
				// OnKeyPress is protected, so reflection calls it to type a lower-case 'k' into
				// the third key box, which is expected to show "K".
				typeof(System.Windows.Forms.Control).GetMethod("OnKeyPress", BindingFlags.Instance | BindingFlags.NonPublic)
					.Invoke(box, new object[]{new KeyPressEventArgs('k')});
				Assert.Equal("K", box.Text);
				form.Press(Keys.B, Alt);
				Assert.True((bool)form.Field("GuideTimerEnable"));
				// Alt+K is expected to flip GuideTimerEnable back, so the key typed into the box
				// now acts for that row.
				form.Press(Keys.K, Alt);
				Assert.False((bool)form.Field("GuideTimerEnable"));

				((RadioButton)form.Find("radioButton3B")).Checked = true;
				// With radioButton3B checked, row three is expected to need Control, so Alt+K
				// leaves the flag alone and Control+K flips it.
				form.Press(Keys.K, Alt);
				Assert.False((bool)form.Field("GuideTimerEnable"));
				form.Press(Keys.K, Control);
				Assert.True((bool)form.Field("GuideTimerEnable"));
			}
		}

		[Fact]
		public void SpawnCountCountsThreeTwoOneThenRepop()
		{
			TimerForm.NewFolder(null);
			using (TimerForm form = new TimerForm())
			{
				((NumericUpDown)form.Find("RepopMinute")).Value = 3100;
				Timer[] timers = (Timer[])form.Field("timers");
				Hashtable counts = (Hashtable)form.Field("counts");
				form.Press(Keys.A, Alt);
				Assert.True(timers[0].Enabled);
				// With RepopMinute at 3100, the first tick is expected after 100 ms and the rest a
				// second apart.
				Assert.Equal(100, timers[0].Interval);
				TimerForm.Wait(600);
				Assert.Equal(2, (int)counts[timers[0]]);
				Assert.Equal(1000, timers[0].Interval);
				// By about 2.6 s the ticks near 1.1 s and 2.1 s have taken the count to 0, and the
				// timer still runs; the next wait passes 3.1 s, when it stops.
				TimerForm.Wait(2000);
				Assert.Equal(0, (int)counts[timers[0]]);
				Assert.True(timers[0].Enabled);
				TimerForm.Wait(1000);
				Assert.False(timers[0].Enabled);

				// Ten quick presses are expected to restart the count at 3, not stack.
				for(int a=0;a<10;a++){form.Press(Keys.A, Alt);}
				Assert.True(timers[0].Enabled);
				Assert.Equal(3, (int)counts[timers[0]]);
			}
		}

		[Fact]
		public void SkillCountAlertsOnceAfterDelayAndEffectiveTime()
		{
			TimerForm.NewFolder(null);
			using (TimerForm form = new TimerForm())
			{
				((NumericUpDown)form.Find("DelayMinute")).Value = 500;
				((NumericUpDown)form.Find("EffectiveMinute")).Value = 1000;
				Timer delay = (Timer)form.Field("DelayTimer");
				Timer effective = (Timer)form.Field("EffectiveTimer");
				form.Press(Keys.S, Alt);
				Assert.Equal(500, delay.Interval);
				Assert.Equal(1000, effective.Interval);
				Assert.True(delay.Enabled && effective.Enabled);
				// At 750 ms the 500 ms delay timer has fired once and stopped, while the 1000 ms
				// one still runs until the next wait.
				TimerForm.Wait(750);
				Assert.False(delay.Enabled);
				Assert.True(effective.Enabled);
				TimerForm.Wait(500);
				Assert.False(effective.Enabled);
			}
		}

		[Fact]
		public void GuideAlertsFollowASpawnCountUnlessSwitchedOff()
		{
			TimerForm.NewFolder(null);
			using (TimerForm form = new TimerForm())
			{
				Timer guide = (Timer)form.Field("GuideTimer");
				form.Press(Keys.A, Alt);
				Assert.True(guide.Enabled);
				Assert.Equal(8000, guide.Interval);
				// Shortens the 8000 ms wait so the guide countdown starts within the test.
				guide.Interval = 100;
				TimerForm.Wait(600);
				Assert.Equal(1, (int)form.Field("GuideCount"));
				Assert.Equal(1000, guide.Interval);
				TimerForm.Wait(2000);
				Assert.Equal(-1, (int)form.Field("GuideCount"));
				Assert.False(guide.Enabled);

				// Alt+B switches guide alerts off, so Alt+A no longer starts GuideTimer; a second
				// Alt+B switches them back on.
				form.Press(Keys.B, Alt);
				form.Press(Keys.A, Alt);
				Assert.False(guide.Enabled);
				form.Press(Keys.B, Alt);
				form.Press(Keys.A, Alt);
				Assert.True(guide.Enabled);
			}
		}

		// A guide alert runs for half an hour from GuideAlertStart; a gap over 1.5 × ガイド starts it again.
		[Theory]
		[InlineData(0, false)]
		[InlineData(20, true)]
		public void GuideAlertsStopAfterHalfAnHourUntilAGap(int gapSeconds, bool guided)
		{
			TimerForm.NewFolder(null);
			using (TimerForm form = new TimerForm())
			{
				// The start lies 31 minutes back, past the half hour; the gap since lastCount is 0
				// or 20 seconds.
				form.SetField("GuideAlertStart", DateTime.Now.AddMinutes(-31));
				form.SetField("lastCount", DateTime.Now.AddSeconds(-gapSeconds));
				form.Press(Keys.A, Alt);
				Assert.Equal(guided, ((Timer)form.Field("GuideTimer")).Enabled);
			}
		}

		[Fact]
		public void OffStopsEveryTimerAndTheOtherHotKeys()
		{
			TimerForm.NewFolder(null);
			using (TimerForm form = new TimerForm())
			{
				Timer[] timers = (Timer[])form.Field("timers");
				Timer[] others = new Timer[]{(Timer)form.Field("GuideTimer"), (Timer)form.Field("DelayTimer"), (Timer)form.Field("EffectiveTimer")};
				form.Press(Keys.A, Alt);
				form.Press(Keys.S, Alt);
				Assert.True(timers[0].Enabled && others[0].Enabled && others[1].Enabled && others[2].Enabled);

				// Alt+T stops every timer and blocks Alt+A and Alt+S, while Alt+B still flips
				// GuideTimerEnable; a second Alt+T lets them start again.
				form.Press(Keys.T, Alt);
				Assert.False(timers[0].Enabled || others[0].Enabled || others[1].Enabled || others[2].Enabled);
				form.Press(Keys.A, Alt);
				form.Press(Keys.S, Alt);
				form.Press(Keys.B, Alt);
				Assert.False(timers[1].Enabled || others[1].Enabled);
				Assert.True((bool)form.Field("GuideTimerEnable"));

				form.Press(Keys.T, Alt);
				form.Press(Keys.A, Alt);
				form.Press(Keys.S, Alt);
				Assert.True(timers[1].Enabled && others[1].Enabled);
			}
		}

		[Fact]
		public void CloseSavesWhatIsOnScreen()
		{
			TimerForm.NewFolder(null);
			TimerForm form = new TimerForm();
			form.Show();
			((NumericUpDown)form.Find("RepopMinute")).Value = 40000;
			((NumericUpDown)form.Find("GuideMinute")).Value = 5000;
			((NumericUpDown)form.Find("DelayMinute")).Value = 7000;
			((NumericUpDown)form.Find("EffectiveMinute")).Value = 9000;
			form.Find("textBox2").Text = "Q";
			((RadioButton)form.Find("radioButton4B")).Checked = true;
			form.Location = new Point(150, 120);
			form.Close();
			Assert.True(File.Exists("./property.xml"));
			using (TimerForm next = new TimerForm())
			{
				next.AssertShows(TimerForm.Settings(40000, 5000, 7000, 9000, "AQBT", "AAAC", 150, 120));
			}
		}
	}
}
