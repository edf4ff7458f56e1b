/*
 * Checks what MainForm shows at start: defaults with no property.xml or with one that cannot be
 * read, the saved values otherwise, and a stored window position brought back to 100, 100 when it
 * lies off the screen.
 */
using System.IO;
using Xunit;

namespace Dekaron時間計測.Tests
{
	public class StartTest
	{
		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void ShowsDefaultsWithoutAReadablePropertyXml(bool unreadable)
		{
			TimerForm.NewFolder(null);
			if(unreadable){File.WriteAllText("./property.xml", "not saved settings");}
			using (TimerForm form = new TimerForm())
			{
				form.AssertShows(TimerForm.Settings(30000, 10000, 15000, 12000, "ASBT", "AAAA", 100, 100));
			}
		}

		[Fact]
		public void ShowsWhatPropertyXmlHolds()
		{
			Property saved = TimerForm.Settings(45000, 20000, 1000, 2000, "ZXCV", "ACAC", 120, 90);
			TimerForm.NewFolder(saved);
			using (TimerForm form = new TimerForm())
			{
				form.AssertShows(saved);
			}
		}

		[Fact]
		public void BringsAPositionOffTheScreenBackTo100And100()
		{
			Property saved = TimerForm.Settings(45000, 20000, 1000, 2000, "ZXCV", "ACAC", -50, 100000);
			TimerForm.NewFolder(saved);
			using (TimerForm form = new TimerForm())
			{
				// Only the position is expected to change; the other saved values are kept.
				saved.x = 100;
				saved.y = 100;
				form.AssertShows(saved);
			}
		}
	}
}
