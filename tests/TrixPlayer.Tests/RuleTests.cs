/*
 * Checks Cell's flash timing and alpha, and Instrument's filling of its 16 sound slots, on objects
 * built directly without MainClass. Timings are traced with exact tick lengths, so each assertion
 * falls on a known point of the flash.
 */
using System.Drawing;
using System.IO;
using SdlDotNet.Core;
using TrixPlayer.Classes;
using TrixPlayer.Controls;
using Xunit;

namespace TrixPlayer.Tests
{
	public class RuleTests
	{
		[Fact]
		public void FlashWaitsGoesBrightHoldsFadesAndRestsByEnabled()
		{
			Cell cell = new Cell(22);
			Assert.Equal(new Rectangle(0, 0, 22, 22), cell.Rectangle);
			cell.Enabled = true;
			// Bright comes after 0.5 s, fading 0.5 s later, and the fade ends after one more
			// second.
			cell.Flash(0.5f, 1f, 0.5f);
			cell.Update(new TickEventArgs(0.25f));
			Assert.Equal(CellStatus.WaitingToFlash, cell.Status);
			cell.Update(new TickEventArgs(0.25f));
			Assert.Equal(CellStatus.Flashing, cell.Status);
			Assert.Equal(255, cell.Surface.Alpha);
			cell.Update(new TickEventArgs(0.5f));
			Assert.Equal(CellStatus.Fading, cell.Status);
			cell.Update(new TickEventArgs(0.25f));
			// 223 fits a straight fade from 255 to 128 over one second: 255 − 127 × 0.25 = 223.25.
			Assert.Equal(223, cell.Surface.Alpha);
			cell.Update(new TickEventArgs(0.75f));
			Assert.Equal(CellStatus.Fading, cell.Status);
			cell.Update(new TickEventArgs(0.25f));
			Assert.Equal(CellStatus.Idle, cell.Status);
			Assert.Equal(128, cell.Surface.Alpha);

			// The resting alpha follows Enabled: 128 while enabled, 64 once disabled.
			cell.Enabled = false;
			cell.Update(new TickEventArgs(0.25f));
			Assert.Equal(64, cell.Surface.Alpha);
		}

		[Fact]
		public void LitCellHoldsFullAlphaAndPausesItsFlash()
		{
			Cell cell = new Cell(22);
			cell.Flash(0.2f, 0.5f, 0f);
			cell.LightUp = true;
			// A full second lit outlasts the 0.2 s wait, yet the cell is still waiting afterwards,
			// so the flash clock does not run while lit.
			cell.Update(new TickEventArgs(1f));
			Assert.Equal(255, cell.Surface.Alpha);
			cell.LightUp = false;
			cell.Update(new TickEventArgs(0.1f));
			Assert.Equal(CellStatus.WaitingToFlash, cell.Status);
		}

		static Instrument Load(string name, int files)
		{
			// Each call makes its own temporary folder holding copies of one shipped sound, named
			// 00.wav, 01.wav and so on.
			string folder = Path.Combine(Directory.CreateTempSubdirectory().FullName, name);
			Directory.CreateDirectory(folder);
			string sound = Directory.GetFiles(Directory.GetDirectories("Instruments")[0])[0];
			for (int i = 0; i < files; i++) {
				File.Copy(sound, Path.Combine(folder, i.ToString("00") + ".wav"));
			}
			return new Instrument(folder);
		}

		[Fact]
		public void InstrumentFillsSlotsFromTheLastOneAndIgnoresFilesPastSixteen()
		{
			Instrument few = Load("Few", 3);
			Assert.Equal("Few", few.Name);
			// With 3 files only slots 13 to 15 are filled, so slot 12 stays null; with 17 files
			// the extra one is skipped and no slot is left empty.
			Assert.NotNull(few.Sounds[13]);
			Assert.Null(few.Sounds[12]);

			Instrument many = Load("Many", 17);
			Assert.DoesNotContain(null, many.Sounds);
		}
	}
}
