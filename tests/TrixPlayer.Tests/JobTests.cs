/*
 * Drives one MainClass per test by reflection. Its private handlers (Tick, KeyDown,
 * Events_KeyboardUp, Events_MouseButtonUp) are called directly with built event args, and its
 * private fields (cells, Layers, the label and sprite arrays, Mode) are read back to check the
 * grid, the layers and the labels. Sound is checked by calling SDL2_mixer directly to stop and
 * count channels. The exit tests instead push raw events onto SDL's queue and run Go, which must
 * return on its own.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using SdlDotNet.Core;
using SdlDotNet.Graphics.Sprites;
using SdlDotNet.Input;
using TrixPlayer.Classes;
using TrixPlayer.Controls;
using Xunit;

namespace TrixPlayer.Tests
{
	/// <summary>Each job through MainClass as Main builds it, with the shipped Media and Instruments.</summary>
	public class JobTests
	{
		/// <summary>
		/// A 56-byte array is marshalled as a pointer to its first byte, which stands in for an
		/// SDL_Event of the size SdlEvent declares.
		/// </summary>
		[DllImport("libSDL2-2.0.so.0")] static extern int SDL_PushEvent(byte[] e);
		/// <summary>
		/// With channel -1, Mix_HaltChannel stops every channel and Mix_Playing counts the playing
		/// ones; Mix_Volume with volume -1 reads a channel's volume without changing it.
		/// </summary>
		[DllImport("libSDL2_mixer-2.0.so.0")] static extern int Mix_HaltChannel(int channel);
		[DllImport("libSDL2_mixer-2.0.so.0")] static extern int Mix_Playing(int channel);
		[DllImport("libSDL2_mixer-2.0.so.0")] static extern int Mix_Volume(int channel, int volume);

		/// <summary>
		/// xUnit builds a new test-class instance for each test, so every test starts from a
		/// freshly constructed MainClass.
		/// </summary>
		MainClass main = new MainClass();

		static FieldInfo Field(string name)
		{
			// Only non-public instance fields are found; a misspelled name gives null here, and
			// Get then throws.
			return typeof(MainClass).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance);
		}

		T Get<T>(string name)
		{
			return (T)Field(name).GetValue(main);
		}

		void Call(string handler, EventArgs e)
		{
			// The sender is null, as the stub's Events passes it.
			typeof(MainClass).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(main, new object[] { null, e });
		}

		void Click(MouseButton button, int x, int y)
		{
			// Only the button-up handler is called, with no down before it, so every click test
			// expects the action on release.
			Call("Events_MouseButtonUp", new MouseButtonEventArgs(button, x, y));
		}

		void Press(Key key, bool down)
		{
			// Key downs and key ups go to handlers with differently shaped names, KeyDown and
			// Events_KeyboardUp.
			Call(down ? "KeyDown" : "Events_KeyboardUp", new KeyboardEventArgs(key, down));
		}

		Cell[,] Cells { get { return Get<Cell[,]>("cells"); } }
		Layer[] Layers { get { return Get<Layer[]>("Layers"); } }
		string Label(string name) { return Get<TextSprite>(name).Text; }

		/// <summary>
		/// True when all 16 cells of the row are lit; the menus held open by a number key or F1
		/// light the row of the chosen value.
		/// </summary>
		bool RowLit(int row)
		{
			for (int x = 0; x < 16; x++) {
				if (!Cells[x, row].LightUp) return false;
			}
			return true;
		}

		[Fact]
		public void StartsWithFiveLayersOnTheSortedInstrumentsAndShowsLayerOne()
		{
			// Array.Sort on strings uses the current culture's order.
			string[] folders = Directory.GetDirectories("Instruments");
			Array.Sort(folders);
			for (int i = 0; i < 5; i++) {
				Assert.Equal(Path.GetFileName(folders[i]), Layers[i].Instrument.Name);
				Assert.Equal((PlayPattern)i, Layers[i].LayerPattern);
			}
			Assert.Equal("L1", Label("LayerText"));
			Assert.Equal("P1", Label("PatternText"));
			Assert.Equal(Path.GetFileName(folders[0]), Label("InstrumentText"));
			Assert.True(Get<Sprite[]>("LayerSpritesSelected")[0].Visible);
		}

		[Fact]
		public void PlayAdvancesEachIntervalSoundsEnabledCellsAndFlashesTheirShape()
		{
			Layers[0].CurrentPattern.Enabled[1, 8] = true;
			Layers[4].CurrentPattern.Enabled[1, 3] = true;
			// Mixer channels outlive a test, so everything is stopped first, leaving Mix_Playing
			// to count only this test's sounds.
			Mix_HaltChannel(-1);
			// One tick of 0.05 s plays nothing; the second brings the total to 0.1 s, and the two
			// enabled cells then sound on two channels.
			Call("Tick", new TickEventArgs(0.05f));
			Assert.Equal(0, Mix_Playing(-1));
			Assert.Equal(CellStatus.Idle, Cells[1, 8].Status);

			Call("Tick", new TickEventArgs(0.05f));
			Assert.Equal(2, Mix_Playing(-1));
			// A layer volume of 15 is expected on channel 0 as 15 × 8 = 120, out of SDL_mixer's 0
			// to 128.
			Assert.Equal(15 * 8, Mix_Volume(0, -1));
			// Layer 1 is a Plus: the cell and its neighbours go bright at once, three away waits.
			Assert.Equal(CellStatus.Flashing, Cells[1, 8].Status);
			Assert.Equal(255, Cells[1, 8].Surface.Alpha);
			Assert.Equal(CellStatus.Flashing, Cells[2, 8].Status);
			Assert.Equal(CellStatus.WaitingToFlash, Cells[1, 11].Status);
			// Layer 5 is a Circle of radius 3: its own cell (row 3) stays dark.
			Assert.Equal(CellStatus.Flashing, Cells[3, 3].Status);
			Assert.Equal(CellStatus.Idle, Cells[1, 3].Status);
			// The cursor flashes rows 1, 6, 11 and 16 of its column.
			Assert.True(Cells[1, 15].Flashing);
			Assert.False(Cells[1, 14].Flashing);

			// With the cursor forced to the last column, the next step is expected to wrap to
			// column 0.
			Field("flashingColumn").SetValue(main, 15);
			Call("Tick", new TickEventArgs(0.1f));
			Assert.True(Cells[0, 0].Flashing);
		}

		[Fact]
		public void LeftClickTogglesACellOfTheCurrentPatternButNotLeftOfTheGrid()
		{
			// The grid is expected to start at x = 50 with cells 24 px apart: 50 + 5 × 24 + 12 is
			// the centre of column 5, and 3 × 24 + 12 is the centre of row 3.
			Click(MouseButton.PrimaryButton, 50 + 5 * 24 + 12, 3 * 24 + 12);
			Assert.True(Cells[5, 3].Enabled);
			Assert.True(Layers[0].CurrentPattern.Enabled[5, 3]);
			// One pixel in from the cell's corner still hits the same cell, so this click turns it
			// off again.
			Click(MouseButton.PrimaryButton, 50 + 5 * 24 + 1, 3 * 24 + 1);
			Assert.False(Layers[0].CurrentPattern.Enabled[5, 3]);

			// x = 45 is left of the grid's 50, so no cell, not even column 0, may toggle.
			Click(MouseButton.PrimaryButton, 45, 3 * 24 + 12);
			Assert.False(Cells[0, 3].Enabled);
		}

		[Fact]
		public void ClickOnALayerGlyphMakesThatLayerCurrent()
		{
			Layers[3].CurrentPattern.Enabled[2, 2] = true;
			// Layer glyphs are expected at x = 25, 45 px apart from y = 5; 5 + 3 × 45 + 20 falls
			// inside the fourth glyph. Making layer 3 current loads its pattern into the grid,
			// which is why cell (2, 2) turns on.
			Click(MouseButton.PrimaryButton, 25, 5 + 3 * 45 + 20);
			Assert.Equal(3, main.CurrentLayerIndex);
			Assert.True(Cells[2, 2].Enabled);
			Assert.True(Get<Sprite[]>("LayerSpritesSelected")[3].Visible);
			Assert.False(Get<Sprite[]>("LayerSpritesSelected")[0].Visible);
			Assert.True(Get<Sprite[]>("LayerSprites")[0].Visible);
			Assert.Equal("L4", Label("LayerText"));
			Assert.Equal(Layers[3].Instrument.Name, Label("InstrumentText"));
		}

		[Fact]
		public void HeldNumberKeyChoosesAndCopiesPatterns()
		{
			// Holding Two makes layer index 1 current and opens its pattern choice, lighting row 0
			// for pattern index 0.
			Press(Key.Two, true);
			Assert.Equal(1, main.CurrentLayerIndex);
			Assert.True(Get<Sprite[]>("LayerSpritesActive")[1].Visible);
			Assert.True(RowLit(0));
			// Another number key neither takes over nor ends the choice.
			Press(Key.Three, true);
			Press(Key.Three, false);
			Assert.Equal(1, main.CurrentLayerIndex);
			Assert.Equal(PlayerDisplayMode.PatternSelect, Get<PlayerDisplayMode>("Mode"));

			// y = 2 × 24 + 5 lies in row 2, so pattern index 2 is chosen and labelled P3.
			Click(MouseButton.PrimaryButton, 100, 2 * 24 + 5);
			Assert.Equal(2, Layers[1].CurrentPatternIndex);
			Assert.False(RowLit(0));
			Assert.True(RowLit(2));
			Assert.Equal("P3", Label("PatternText"));

			Layers[1].CurrentPattern.Enabled[7, 9] = true;
			// A right click copies the current pattern into the clicked slot (row 5) and makes
			// that slot current.
			Click(MouseButton.SecondaryButton, 100, 5 * 24 + 5);
			Assert.Equal(5, Layers[1].CurrentPatternIndex);
			Assert.True(Layers[1].Patterns[5].Enabled[7, 9]);
			Assert.True(Cells[7, 9].Enabled);

			Press(Key.Two, false);
			Assert.Equal(PlayerDisplayMode.Playing, Get<PlayerDisplayMode>("Mode"));
			Assert.False(RowLit(5));
			Assert.True(Get<Sprite[]>("LayerSpritesSelected")[1].Visible);
		}

		[Fact]
		public void HeldF1ShowsAndSetsTheVolumeAndOtherFunctionKeysShowPressed()
		{
			Press(Key.F1, true);
			Assert.True(Get<Sprite[]>("FunctionSpritesActive")[0].Visible);
			Assert.True(RowLit(0));
			// The clicked row sets the volume to 15 − row: row 3 gives 12 and row 15 gives 0.
			Click(MouseButton.PrimaryButton, 100, 3 * 24 + 5);
			Assert.Equal(12, Layers[0].Volume);
			Assert.False(RowLit(0));
			Assert.True(RowLit(3));
			Click(MouseButton.PrimaryButton, 100, 15 * 24 + 5);
			Assert.Equal(0, Layers[0].Volume);
			Press(Key.F1, false);
			Assert.False(RowLit(15));
			Assert.False(Get<Sprite[]>("FunctionSpritesActive")[0].Visible);

			Press(Key.F4, true);
			Assert.True(Get<Sprite[]>("FunctionSpritesActive")[3].Visible);
			Assert.False(Get<Sprite[]>("FunctionSprites")[3].Visible);
			Press(Key.F4, false);
			Assert.True(Get<Sprite[]>("FunctionSprites")[3].Visible);
		}

		[Fact]
		public void SpaceClearsTheCurrentPatternAndTheGrid()
		{
			Click(MouseButton.PrimaryButton, 50 + 5 * 24 + 12, 3 * 24 + 12);
			// Space is sent only as a key up, so the clear is expected on release.
			Press(Key.Space, false);
			Assert.False(Layers[0].CurrentPattern.Enabled[5, 3]);
			Assert.False(Cells[5, 3].Enabled);
		}

		static void Push(uint type, Key key)
		{
			// Type goes at offset 0 and the keycode at offset 20, where SdlEvent reads Sym; the
			// repeat byte stays 0, so Events does not drop the key down.
			byte[] e = new byte[56];
			BitConverter.GetBytes(type).CopyTo(e, 0);
			BitConverter.GetBytes((int)key).CopyTo(e, 20);
			SDL_PushEvent(e);
		}

		[Theory]
		[InlineData(0x300u, Key.Escape)]
		[InlineData(0x300u, Key.Q)]
		[InlineData(0x100u, (Key)0)]
		public async Task EscQOrClosingTheWindowEndsTheProgram(uint eventType, Key key)
		{
			Push(eventType, key);
			// WaitAsync throws a TimeoutException if Go has not returned within ten seconds.
			await Task.Run(main.Go).WaitAsync(TimeSpan.FromSeconds(10));
		}
	}
}
