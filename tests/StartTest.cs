using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace Dekaron時間計測.Tests
{
	public class StartTest
	{
		[Fact]
		public void ShowsDefaultsWithoutPropertyXml()
		{
			TimerForm.NewFolder(null);
			using (TimerForm form = new TimerForm())
			{
				Assert.Equal(30000m, form.Minute("RepopMinute"));
				Assert.Equal(10000m, form.Minute("GuideMinute"));
				Assert.Equal(15000m, form.Minute("DelayMinute"));
				Assert.Equal(12000m, form.Minute("EffectiveMinute"));
				Assert.Equal("ASBT", form.Find("textBox1").Text + form.Find("textBox2").Text + form.Find("textBox3").Text + form.Find("textBox4").Text);
				Assert.True(form.Checked("radioButton1A") && form.Checked("radioButton2A") && form.Checked("radioButton3A") && form.Checked("radioButton4A"));
				Assert.Equal(new Point(100, 100), form.Location);
			}
		}

		[Fact]
		public void ShowsWhatPropertyXmlHolds()
		{
			Property saved = new Property();
			saved.RepopTime = 45000;
			saved.GuideTime = 20000;
			saved.DelayTime = 1000;
			saved.EffectiveTime = 2000;
			saved.ALTorCTR1 = true;
			saved.ALTorCTR2 = false;
			saved.ALTorCTR3 = true;
			saved.ALTorCTR4 = false;
			saved.key1 = (int)Keys.Z;
			saved.key2 = (int)Keys.X;
			saved.key3 = (int)Keys.C;
			saved.key4 = (int)Keys.V;
			saved.x = 120;
			saved.y = 90;
			TimerForm.NewFolder(saved);
			using (TimerForm form = new TimerForm())
			{
				Assert.Equal(45000m, form.Minute("RepopMinute"));
				Assert.Equal(20000m, form.Minute("GuideMinute"));
				Assert.Equal(1000m, form.Minute("DelayMinute"));
				Assert.Equal(2000m, form.Minute("EffectiveMinute"));
				Assert.Equal("ZXCV", form.Find("textBox1").Text + form.Find("textBox2").Text + form.Find("textBox3").Text + form.Find("textBox4").Text);
				Assert.True(form.Checked("radioButton1A") && form.Checked("radioButton2B") && form.Checked("radioButton3A") && form.Checked("radioButton4B"));
				Assert.Equal(new Point(120, 90), form.Location);
			}
		}
	}
}
