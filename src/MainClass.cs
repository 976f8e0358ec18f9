/*
 * Runs a 16x16 step sequencer with five layers, each holding patterns, an instrument, a volume and
 * a flash shape. Tick adds up frame time and, every playInterval, moves the playhead one column;
 * FlashColumn then plays a sound for each enabled cell in that column on every layer and starts
 * the flash animations around those cells. Mouse and keyboard handlers edit the shared Mode, the
 * current layer and pattern, and the cells grid, which LoadPattern refills from CurrentPattern.
 * The constructor must create the grid, the texts and the instruments before LoadLayerSprites,
 * whose first CurrentLayerIndex assignment reads all three.
 */
using System;
using System.Collections.Generic;
using SdlDotNet.Core;
using SdlDotNet.Graphics;
using SdlDotNet.Input;
using SdlDotNet.Graphics.Sprites;
using TrixPlayer.Controls;
using System.IO;
using TrixPlayer.Classes;
using System.Drawing;
using SdlDotNet.Audio;

namespace TrixPlayer
{
	public static class Globals
	{
		/// <summary>
		/// Mouse volume input maps a row to 15-y and the cursor check tests for row 15, so both
		/// assume the grid is 16 cells on a side.
		/// </summary>
		public const byte GridSize = 16;
		public const int CellSize = 22;
		public const int CellPadding = 2;
		public const float Radius = 3f;
		public const int GridPadding = 50;
		/// <summary>
		/// 16 * (22 + 2) = 384 pixels; Width adds 50 on each side (484) and Height adds 50 below
		/// the grid (434) for the three text rows.
		/// </summary>
		public const int GridWidth = GridSize * (CellSize+CellPadding);
		public const int GridHeight = GridSize * (CellSize+CellPadding);
		public const int Width = GridWidth+GridPadding*2;
		public const int Height = GridHeight+50;
		/// <summary>
		/// Five layers line up with the number keys 1-5, the keys F1-F5, the five PlayPattern
		/// values cast in LoadLayerSprites, and the first five loaded instruments.
		/// </summary>
		public const byte LayerCount = 5;
	}
    class MainClass
    {
        Surface screen;
		
		
		SpriteCollection GridCells;
        /// <summary>
        /// Indexed [column, row], the same order the pattern Enabled arrays use.
        /// </summary>
        Cell[,] cells = new Cell[Globals.GridSize, Globals.GridSize];
		List<Instrument> Instruments = new List<Instrument>();
		
		SpriteCollection LayerCells = new SpriteCollection();
		Sprite[] LayerSprites = new Sprite[Globals.LayerCount];
		Sprite[] LayerSpritesSelected = new Sprite[Globals.LayerCount];
		Sprite[] LayerSpritesActive = new Sprite[Globals.LayerCount];
		SpriteCollection Texts;
		
		Sprite[] FunctionSprites = new Sprite[Globals.LayerCount];
		Sprite[] FunctionSpritesActive = new Sprite[Globals.LayerCount];
		
		TextSprite LayerText;
		TextSprite PatternText;
		TextSprite InstrumentText;
		
		/// <summary>
		/// Playhead column. Tick increments it before playing, and Go plays column 0 once before
		/// the loop, so the first step is not skipped.
		/// </summary>
		int flashingColumn = 0;
		
		Layer[] Layers = new Layer[Globals.LayerCount];
		float timeElapsed = 0;
		
		/// <summary>
		/// Seconds per column: 16 columns at 0.1 s give one pass in about 1.6 s.
		/// </summary>
		float playInterval = 0.1f;
		bool CursorVisible = true;
		
		
		PlayerDisplayMode Mode = PlayerDisplayMode.Playing;
		
		/// <summary>
		/// -1 means no layer yet, so the first assignment of 0 counts as a change and runs the
		/// setter; UpdateLayerGlyph ignores -1.
		/// </summary>
		int _CurrentLayerIndex = -1;
		
		public int CurrentLayerIndex
		{
			get { return _CurrentLayerIndex; }
			// On a change, redraws the old and the new layer glyph and copies the new layer's
			// pattern into the grid; assigning the same index does nothing.
			set { 
				if(_CurrentLayerIndex != value)
				{
					int OldLayerIndex = _CurrentLayerIndex;
					_CurrentLayerIndex = value;
					UpdateLayerGlyph(OldLayerIndex);
					UpdateLayerGlyph(_CurrentLayerIndex);
					LoadPattern();
				}
			}
		}
		
		/// <summary>
		/// Reading this while the index is still -1 throws IndexOutOfRangeException, so it is only
		/// safe after LoadLayerSprites.
		/// </summary>
		Layer CurrentLayer { get { return Layers[CurrentLayerIndex]; } }
		Pattern CurrentPattern { get { return CurrentLayer.CurrentPattern; } }
		
        public MainClass()
        {
            Video.WindowIcon();
            Video.WindowCaption = "TrixPlayer 0.1";
            screen = Video.SetVideoMode(Globals.Width, Globals.Height);
            screen.AlphaBlending = true;
			CreateGrid();
			CreateTexts();
			LoadInstruments();
			LoadLayerSprites();
			GridCells.EnableTickEvent();
			// Every enabled cell starts a sound on every step, up to 5 layers x 16 rows at once,
			// so many mixer channels are reserved.
			Mixer.ChannelsAllocated = 1000;
        }
		
		/// <summary>
		/// Stacks three glyphs per layer at one position on the left and two per function key on
		/// the right; visibility picks which one shows. It also builds each Layer, so
		/// LoadInstruments must run first.
		/// </summary>
		void LoadLayerSprites()
		{
			for (int i=0;i<Globals.LayerCount;i++){
				LayerSprites[i] = new Sprite("./Media/Layers/normal/layers_0" + (i+1) + ".png");
				// Glyphs sit 45 px apart: layer 0 at y=5, layer 4 at y=185.
				LayerSprites[i].Position = new Point(10, 5+ i * 45);
				
				LayerSpritesActive[i] =  new Sprite("./Media/Layers/active/layers_0" + (i+1) + ".png");
				LayerSpritesActive[i].Position = new Point(10, 5 + i * 45);
				
				LayerSpritesSelected[i] =  new Sprite("./Media/Layers/current/layers_0" + (i+1) + ".png");
				LayerSpritesSelected[i].Position = new Point(10, 5 + i * 45);
				
				FunctionSprites[i] = new Sprite("./Media/Layers/normal/layers_0" + (i+1) + ".png");
				FunctionSprites[i].Position = new Point(Globals.Width-40, 5 + i * 45);
				
				FunctionSpritesActive[i] =  new Sprite("./Media/Layers/active/layers_0" + (i+1) + ".png");
				FunctionSpritesActive[i].Position = new Point(Globals.Width-40, 5 + i * 45);
				
				
				LayerCells.Add(LayerSprites[i]);
				LayerCells.Add(LayerSpritesActive[i]);
				LayerCells.Add(LayerSpritesSelected[i]);
				
				LayerCells.Add(FunctionSprites[i]);
				LayerCells.Add(FunctionSpritesActive[i]);
				
				LayerSpritesActive[i].Visible = false;
				LayerSpritesSelected[i].Visible = false;
				
				FunctionSpritesActive[i].Visible = false;
				
				Layers[i] = new Layer();
				// Layer 0 gets Plus, layer 1 PlusExplode, and so on up to layer 4, which gets
				// Circle.
				Layers[i].LayerPattern = (PlayPattern)i;
				// Throws if fewer than five instrument folders were found.
				Layers[i].Instrument = Instruments[i];
			}
			// Runs the setter, which shows the first glyph and fills the grid and the labels.
			CurrentLayerIndex = 0;
		}
		
		void LoadInstruments()
		{
			// The relative path resolves against the working directory. Sorting fixes which folder
			// each layer gets.
			string[] Directories = Directory.GetDirectories("Instruments");
			Array.Sort(Directories);
			foreach (string Directory in Directories)
			{
				Instruments.Add(new Instrument(Directory));
			}
		}
		
		void CreateGrid()
		{
			GridCells = new SpriteCollection();
			
			for (int y=0;y<Globals.GridSize;y++){
				for (int x=0;x<Globals.GridSize;x++){
					Cell newCell = new Cell(Globals.CellSize);
					// Cell (3,1) lands at x = 52 + 3*24 = 124 and y = 2 + 1*24 = 26; Width is used
					// for the vertical step as well.
					newCell.X = Globals.GridPadding+ 2 + x * (newCell.Width + Globals.CellPadding);
					newCell.Y = 2  + y * (newCell.Width + Globals.CellPadding);
					
					GridCells.Add(newCell);
					cells[x,y] = newCell;
				}
			}
		}
		
		void CreateTexts()
		{
			Texts = new SpriteCollection();
			
			SdlDotNet.Graphics.Font font = new SdlDotNet.Graphics.Font("./Media/Fonts/FreeSans.ttf",12);
			
			TextSprite textSprite = new TextSprite("Instrument:", font, Color.Green);
			// Labels end at Width/2 = 242 and the values start at 245, so each label sits just
			// left of its value; rows are spaced Height-5 apart.
			textSprite.Position = new Point(Globals.Width/2-textSprite.Width ,Globals.GridHeight);
			Texts.Add(textSprite);
			
			textSprite = new TextSprite("Layer:", font, Color.Green);
			textSprite.Position = new Point(Globals.Width/2 - textSprite.Width ,Globals.GridHeight+(textSprite.Height-5));
			Texts.Add(textSprite);
			
			textSprite = new TextSprite("Pattern:", font, Color.Green);
			textSprite.Position = new Point(Globals.Width/2 - textSprite.Width ,Globals.GridHeight+(textSprite.Height-5)*2);
			Texts.Add(textSprite);
			
			InstrumentText = new TextSprite("[Instrument]", font, Color.White);
			InstrumentText.Position = new Point(245,Globals.GridHeight);
			Texts.Add(InstrumentText);
			
			
			LayerText = new TextSprite("[Layer]", font, Color.White);
			LayerText.Position = new Point(245, Globals.GridHeight+(LayerText.Height-5));
			Texts.Add(LayerText);
			
			PatternText = new TextSprite("[Pattern]", font, Color.White);
			PatternText.Position = new Point(245, Globals.GridHeight+(PatternText.Height-5)*2);
			Texts.Add(PatternText);
		}

		
        /// <summary>
        /// Runs the same processors as KeyDown with e.Down false, which ends the held mode. Space
        /// then clears the current pattern and the grid together so they stay in sync.
        /// </summary>
        void Events_KeyboardUp(object sender, KeyboardEventArgs e)
        {
			ProcessLayerKeys(e);
			ProcessFunctionKeys(e);
			
			if (e.Key == Key.Space){
				for (int y=0;y<Globals.GridSize;y++){
					for (int x=0;x<Globals.GridSize;x++){
						CurrentPattern.Enabled[x,y] = false;
						cells[x,y].Enabled = false;
					}
				}
			}
        }
		
		void KeyDown(object sender, KeyboardEventArgs e){
			// Quits before any other processing.
			if (e.Key == Key.Escape || e.Key == Key.Q) Events.QuitApplication();
			
			ProcessLayerKeys(e);
			ProcessFunctionKeys(e);
		}
		
		void Events_MouseButtonDown (object sender, MouseButtonEventArgs e){
		}
		
		void Events_MouseButtonUp(object sender, MouseButtonEventArgs e)
		{
			// Pixel to cell: a click at (130,30) gives x = 80/24 = 3 and y = 30/24 = 1. Integer
			// division rounds toward zero, so X from 27 to 49 also yields column 0; the
			// X-GridPadding>=0 test below rejects those clicks.
			int x = (e.X-Globals.GridPadding)/(Globals.CellSize+Globals.CellPadding);
			int y = e.Y / (Globals.CellSize+Globals.CellPadding);
			if (Mode == PlayerDisplayMode.Playing){
				if (e.Button == MouseButton.PrimaryButton){
					if (e.X-Globals.GridPadding>=0 && InGrid(x,y)){
						cells[x,y].Enabled = !cells[x,y].Enabled;
						// Written to the pattern as well as the grid, because LoadPattern copies
						// the grid back from the pattern on any layer change.
						CurrentPattern.Enabled[x,y] = cells[x,y].Enabled;
					}else{
						// A click outside the grid is tested against the layer glyphs and selects
						// the first one hit.
						for (int index=0;index<Globals.LayerCount;index++){
							if (LayerSprites[index].IntersectsWith(e.Position)){
								CurrentLayerIndex = index;
								break;
							}
						}			
					}
				}		
			}else if (Mode == PlayerDisplayMode.PatternSelect){
				// While a number key is held, clicking row y makes pattern y current. A right
				// click also copies the previous pattern's cells into the new one before
				// LoadPattern shows it.
				if (e.Button == MouseButton.PrimaryButton || e.Button == MouseButton.SecondaryButton){
					if (InGrid(x,y) && Layers[CurrentLayerIndex].CurrentPatternIndex!=y){
						int OldPatternRow = Layers[CurrentLayerIndex].CurrentPatternIndex;
						// Unlights the old row before the index changes, then lights the new row.
						LightUpRow(Layers[CurrentLayerIndex].CurrentPatternIndex,false);
						Layers[CurrentLayerIndex].CurrentPatternIndex = y;
						LightUpRow(Layers[CurrentLayerIndex].CurrentPatternIndex,true);
						if (e.Button == MouseButton.SecondaryButton){
							for (int cy=0;cy<Globals.GridSize;cy++){
								for (int cx=0;cx<Globals.GridSize;cx++){
									CurrentPattern.Enabled[cx,cy] = Layers[CurrentLayerIndex].Patterns[OldPatternRow].Enabled[cx,cy];
								}
							}
						}
						LoadPattern();
					}
				}
			}else if (Mode == PlayerDisplayMode.F1){
				// While F1 is held, row y sets volume 15-y: the top row is 15 and the bottom row
				// is 0. LightUpRow uses the same mapping.
				if (e.Button == MouseButton.PrimaryButton && InGrid(x,y) && Layers[CurrentLayerIndex].Volume != 15-y){
					LightUpRow(15-Layers[CurrentLayerIndex].Volume,false);
					Layers[CurrentLayerIndex].Volume = 15-y;
					LightUpRow(15-Layers[CurrentLayerIndex].Volume,true);
				}
			}
		}
		
        void Tick(object sender, TickEventArgs e)
        {
			timeElapsed += e.SecondsElapsed;
			// At 50 fps each tick is about 0.02 s, so the column moves about every 5 ticks.
			// Resetting to 0 drops any overshoot.
			if (timeElapsed >= playInterval){
				timeElapsed = 0;
				flashingColumn++;
				if (flashingColumn>=Globals.GridSize) flashingColumn = 0;
				FlashColumn();
			}
			// Layer glyphs and text are drawn after the grid, so they appear on top.
			screen.Fill(Color.Black);
            screen.Blit(GridCells);
            screen.Blit(LayerCells);
			
			screen.Blit(Texts);
            screen.Update();
        }
		
		bool InGrid(int x, int y){
			return x < Globals.GridSize && x >= 0 && y<Globals.GridSize && y>=0;
		}
		

		
		/// <summary>
		/// Copies the current pattern into the grid and refreshes the labels; layer index 2 with
		/// pattern index 0 shows "L3" and "P1".
		/// </summary>
		void LoadPattern()
		{
			for (int y=0;y<Globals.GridSize;y++){
				for (int x=0;x<Globals.GridSize;x++){
					cells[x,y].Enabled = CurrentPattern.Enabled[x,y];
				}
			}
			LayerText.Text = "L" + (CurrentLayerIndex+1).ToString();
			PatternText.Text = "P" + (CurrentLayer.CurrentPatternIndex+1).ToString();
			InstrumentText.Text = CurrentLayer.Instrument.Name;
		}
		
		/// <summary>
		/// The current layer shows its active glyph in PatternSelect and its selected glyph in
		/// Playing; in the F modes neither shows. Other layers show their normal glyph.
		/// </summary>
		void UpdateLayerGlyph(int LayerIndex)
		{
			if (LayerIndex<0) return;
			if (CurrentLayerIndex==LayerIndex){
				LayerSprites[LayerIndex].Visible = false;
				
				LayerSpritesActive[LayerIndex].Visible = Mode==PlayerDisplayMode.PatternSelect;
				LayerSpritesSelected[LayerIndex].Visible = Mode==PlayerDisplayMode.Playing;
				
			}else{
				LayerSprites[LayerIndex].Visible = true;
				LayerSpritesActive[LayerIndex].Visible = false;
				LayerSpritesSelected[LayerIndex].Visible = false;
			}
		}
		
		void ProcessFunctionKeys(KeyboardEventArgs e){
			// Function keys are ignored while a layer key is held.
			if (Mode == PlayerDisplayMode.PatternSelect) return;
			int functionIndex = -1;
			switch (e.Key) {
				case Key.F1:
					functionIndex = 0;
					break;
				case Key.F2:
					functionIndex = 1;
					break;
				case Key.F3:
					functionIndex = 2;
					break;
				case Key.F4:
					functionIndex = 3;
					break;
				case Key.F5:
					functionIndex = 4;
					break;
			}
			if (functionIndex>=0){
				UpdateFunctionGlyph(functionIndex,e.Down);
				if (e.Down)
					Mode = (PlayerDisplayMode)functionIndex+2;
				else
					Mode = PlayerDisplayMode.Playing;
				if (functionIndex == 0) {
					// Holding F1 lights the row for the current volume (volume 15 lights row 0),
					// and releasing it clears that row.
					LightUpRow(15 - Layers[CurrentLayerIndex].Volume, e.Down);
				}
			}
		}
		
		void UpdateFunctionGlyph(int functionIndex, bool Down){
			if (functionIndex<0) return;
				FunctionSprites[functionIndex].Visible = !Down;
				FunctionSpritesActive[functionIndex].Visible = Down;
		}
		
		void ProcessLayerKeys(KeyboardEventArgs e){
			// While in PatternSelect, further key presses are ignored.
			if (Mode == PlayerDisplayMode.PatternSelect && e.Down){ 
				return;
			}
			int layerIndex = -1;
			switch (e.Key) {
				case Key.One:
					layerIndex = 0;
					break;
				case Key.Two:
					layerIndex = 1;
					break;
				case Key.Three:
					layerIndex = 2;
					break;
				case Key.Four:
					layerIndex = 3;
					break;
				case Key.Five:
					layerIndex = 4;
					break;
			}
			// Only releasing the held layer's own key leaves PatternSelect. Any other release,
			// including a non-number key giving -1, is ignored here.
			if (Mode == PlayerDisplayMode.PatternSelect && !e.Down && layerIndex != CurrentLayerIndex){
				return;
			}
			if (layerIndex >= 0){
				// Mode is set before the index so the setter's glyph update sees the new mode.
				// When the index does not change the setter does nothing, so UpdateLayerGlyph is
				// also called explicitly below.
				Mode = !e.Down?PlayerDisplayMode.Playing:PlayerDisplayMode.PatternSelect;
				CurrentLayerIndex = layerIndex;
				// Lights the current pattern's row on press and clears it on release.
				LightUpRow(Layers[CurrentLayerIndex].CurrentPatternIndex,e.Down);
				UpdateLayerGlyph(CurrentLayerIndex);
			}
		}
		
		void FlashColumn()
		{
			for (int i=0;i<Globals.LayerCount;i++){
				FlashColumn(flashingColumn,i);
			}
		}
		
		
		/// <summary>
		/// Sets LightUp on every cell of a row; callers pass rows 0-15 and the row is not
		/// range-checked.
		/// </summary>
		void LightUpRow(int rowToFlash, bool lightUp)
		{
			for (int i=0;i<Globals.GridSize;i++){
				cells[i,rowToFlash].LightUp = lightUp;
			}
		}
		
		/// <summary>
		/// For each row enabled in this layer's current pattern, plays the instrument sound at that
		/// row index and flashes a shape around the cell. Shape cells are clipped at the grid edges
		/// by FlashCell.
		/// </summary>
		void FlashColumn(int columToFlash, int layerIndex)
		{
			for (int i=0;i<Globals.GridSize;i++){
				if (Layers[layerIndex].CurrentPattern.Enabled[columToFlash, i]){
					int x = columToFlash;
					int y = i;
					Channel channel = Layers[layerIndex].Instrument.Sounds[i].Play();
					// Volume 15 becomes channel volume 120, and volume 0 becomes 0.
					channel.Volume = Layers[layerIndex].Volume*8;
					// Timing unit in seconds, passed to Cell.Flash together with each cell's delay
					// and flashDelay. It is declared inside the loop, so the Diamond case's change
					// lasts only for that row.
					float delayFactor = 0.07f;
					float delay;
					float flashDuration;
					float flashDelay;
					switch (Layers[layerIndex].LayerPattern) {
					// Rings at distance 0 to 3 along the axes. The delays are 0, 0, 0.07 and 0.14,
					// and flashDelay falls from 0.42 at the centre to 0.28, 0.14 and then 0.
					case PlayPattern.Plus:
						delay = 0;
						flashDuration = delayFactor;
						flashDelay = delayFactor*6;
						FlashCell(x,y,delay,flashDuration,flashDelay);
						
						delay = 0;
						flashDuration = delayFactor;
						flashDelay = delayFactor*4;
						FlashCell(x-1,y,delay,flashDuration,flashDelay);
						FlashCell(x+1,y,delay,flashDuration,flashDelay);
						FlashCell(x,y-1,delay,flashDuration,flashDelay);
						FlashCell(x,y+1,delay,flashDuration,flashDelay);
						
						delay = delayFactor;
						flashDuration = delayFactor;
						flashDelay = delayFactor*2;
						FlashCell(x-2,y,delay,flashDuration,flashDelay);
						FlashCell(x+2,y,delay,flashDuration,flashDelay);
						FlashCell(x,y-2,delay,flashDuration,flashDelay);
						FlashCell(x,y+2,delay,flashDuration,flashDelay);
						
						delay = delayFactor*2;
						flashDuration = delayFactor;
						flashDelay = 0;
						FlashCell(x-3,y,delay,flashDuration,flashDelay);
						FlashCell(x+3,y,delay,flashDuration,flashDelay);
						FlashCell(x,y-3,delay,flashDuration,flashDelay);
						FlashCell(x,y+3,delay,flashDuration,flashDelay);
						break;
					// The same cross rings and delays as Plus, but flashDelay is always 0.
					case PlayPattern.PlusExplode:
						delay = 0;
						flashDuration = delayFactor;
						flashDelay = 0;
						FlashCell(x,y,delay,flashDuration,flashDelay);
						
						FlashCell(x-1,y,delay,flashDuration,flashDelay);
						FlashCell(x+1,y,delay,flashDuration,flashDelay);
						FlashCell(x,y-1,delay,flashDuration,flashDelay);
						FlashCell(x,y+1,delay,flashDuration,flashDelay);
						
						delay = delayFactor;
						flashDuration = delayFactor;
						flashDelay = 0;
						FlashCell(x-2,y,delay,flashDuration,flashDelay);
						FlashCell(x+2,y,delay,flashDuration,flashDelay);
						FlashCell(x,y-2,delay,flashDuration,flashDelay);
						FlashCell(x,y+2,delay,flashDuration,flashDelay);
						
						delay = delayFactor*2;
						flashDuration = delayFactor;
						flashDelay = 0;
						FlashCell(x-3,y,delay,flashDuration,flashDelay);
						FlashCell(x+3,y,delay,flashDuration,flashDelay);
						FlashCell(x,y-3,delay,flashDuration,flashDelay);
						FlashCell(x,y+3,delay,flashDuration,flashDelay);
						break;
					// Each ring holds every cell at Manhattan distance 1, 2 or 3, diagonals and
					// (1,2)-style offsets included. At 0.06 the delays are 0, 0.03 and 0.06, and
					// flashDelay is 0.18, 0.09 and 0.
					case PlayPattern.Diamond:
						delayFactor = 0.06f;
						
						delay = 0;
						flashDelay = delayFactor*3;
						flashDuration = delayFactor;
						FlashCell(x,y,delay,flashDuration,flashDelay);
						
						FlashCell(x-1,y,delay,flashDuration,flashDelay);
						FlashCell(x+1,y,delay,flashDuration,flashDelay);
						FlashCell(x,y-1,delay,flashDuration,flashDelay);
						FlashCell(x,y+1,delay,flashDuration,flashDelay);
						
						delay = delayFactor/2f;
						flashDelay = delayFactor*1.5f;
						flashDuration = delayFactor;
						FlashCell(x-2,y,delay,flashDuration,flashDelay);
						FlashCell(x+2,y,delay,flashDuration,flashDelay);
						FlashCell(x,y-2,delay,flashDuration,flashDelay);
						FlashCell(x,y+2,delay,flashDuration,flashDelay);
						
						FlashCell(x+1,y+1,delay,flashDuration,flashDelay);
						FlashCell(x-1,y+1,delay,flashDuration,flashDelay);
						FlashCell(x+1,y-1,delay,flashDuration,flashDelay);
						FlashCell(x-1,y-1,delay,flashDuration,flashDelay);
						
						delay = delayFactor*1f;
						flashDelay = 0;
						flashDuration = delayFactor;
						FlashCell(x-3,y,delay,flashDuration,flashDelay);
						FlashCell(x+3,y,delay,flashDuration,flashDelay);
						FlashCell(x,y-3,delay,flashDuration,flashDelay);
						FlashCell(x,y+3,delay,flashDuration,flashDelay);
						
						FlashCell(x+1,y+2,delay,flashDuration,flashDelay);
						FlashCell(x+2,y+1,delay,flashDuration,flashDelay);
						FlashCell(x-1,y+2,delay,flashDuration,flashDelay);
						FlashCell(x-2,y+1,delay,flashDuration,flashDelay);
						FlashCell(x+1,y-2,delay,flashDuration,flashDelay);
						FlashCell(x+2,y-1,delay,flashDuration,flashDelay);
						FlashCell(x-1,y-2,delay,flashDuration,flashDelay);
						FlashCell(x-2,y-1,delay,flashDuration,flashDelay);
						break;
					// The same diamond cells at 0.07, with delays 0, 0.07 and 0.14 and no
					// flashDelay.
					case PlayPattern.DiamondExplode:
						delay = 0;
						flashDelay = 0;
						flashDuration = delayFactor;
						FlashCell(x,y,delay,flashDuration,flashDelay);
						
						FlashCell(x-1,y,delay,flashDuration,flashDelay);
						FlashCell(x+1,y,delay,flashDuration,flashDelay);
						FlashCell(x,y-1,delay,flashDuration,flashDelay);
						FlashCell(x,y+1,delay,flashDuration,flashDelay);
						
						delay = delayFactor;
						flashDuration = delayFactor;
						flashDelay = 0;
						FlashCell(x-2,y,delay,flashDuration,flashDelay);
						FlashCell(x+2,y,delay,flashDuration,flashDelay);
						FlashCell(x,y-2,delay,flashDuration,flashDelay);
						FlashCell(x,y+2,delay,flashDuration,flashDelay);
						
						FlashCell(x+1,y+1,delay,flashDuration,flashDelay);
						FlashCell(x-1,y+1,delay,flashDuration,flashDelay);
						FlashCell(x+1,y-1,delay,flashDuration,flashDelay);
						FlashCell(x-1,y-1,delay,flashDuration,flashDelay);
						
						delay = delayFactor*2;
						flashDuration = delayFactor;
						flashDelay = 0;
						FlashCell(x-3,y,delay,flashDuration,flashDelay);
						FlashCell(x+3,y,delay,flashDuration,flashDelay);
						FlashCell(x,y-3,delay,flashDuration,flashDelay);
						FlashCell(x,y+3,delay,flashDuration,flashDelay);
						
						FlashCell(x+1,y+2,delay,flashDuration,flashDelay);
						FlashCell(x+2,y+1,delay,flashDuration,flashDelay);
						FlashCell(x-1,y+2,delay,flashDuration,flashDelay);
						FlashCell(x-2,y+1,delay,flashDuration,flashDelay);
						FlashCell(x+1,y-2,delay,flashDuration,flashDelay);
						FlashCell(x+2,y-1,delay,flashDuration,flashDelay);
						FlashCell(x-1,y-2,delay,flashDuration,flashDelay);
						FlashCell(x-2,y-1,delay,flashDuration,flashDelay);
						break;
					case PlayPattern.Circle:
						
						// Plots 18 points 20 degrees apart at radius 3, truncated toward zero.
						// Index 0 gives (col, i+3); indices 1 and 2 both give (col+1, i+2), so
						// some cells are flashed twice.
						for( int circleIndex=0; circleIndex < 18;circleIndex++ )
						{
						   x = columToFlash + (int)(Globals.Radius*Math.Sin(2*Math.PI*(circleIndex/18f))); 
						   y = i + (int)(Globals.Radius*Math.Cos(2*Math.PI*(circleIndex/18f))); 
						   if (InGrid(x,y))
						   {
								cells[x, y].Flash();
						   }
						}
						
						break;
					}
				}
				// Playhead cursor: in Playing mode, rows 0, 5, 10 and 15 of the column flash for
				// one interval whether or not they are enabled, unless already flashing.
				if (Mode == PlayerDisplayMode.Playing && CursorVisible && (i%5==0 || i == 15)){
					if (!cells[columToFlash,i].Flashing){
						cells[columToFlash,i].Flash(playInterval);
					}
				}
			}
		}
		
		/// <summary>
		/// Silently skips coordinates outside the grid.
		/// </summary>
		public void FlashCell(int x, int y, float delay, float flashDuration, float flashDelay)
		{			
			if (InGrid(x,y)){
				cells[x,y].Flash(delay,flashDuration,flashDelay);
			}
		}
		
        public static void Main(string[] args)
        {
            MainClass map = new MainClass();
			map.Go();
			
		}
		
		/// <summary>
		/// Handlers must be registered before Run, which blocks until the application quits. At 50
		/// fps Tick fires about every 0.02 s.
		/// </summary>
		public void Go()
		{
			SdlDotNet.Core.Events.KeyboardDown += new EventHandler<KeyboardEventArgs>(KeyDown);
			SdlDotNet.Core.Events.KeyboardUp += new EventHandler<KeyboardEventArgs>(Events_KeyboardUp);
            SdlDotNet.Core.Events.MouseButtonUp += new EventHandler<MouseButtonEventArgs>(Events_MouseButtonUp);
            SdlDotNet.Core.Events.MouseButtonDown += new EventHandler<MouseButtonEventArgs>(Events_MouseButtonDown);
            SdlDotNet.Core.Events.Quit += new EventHandler<QuitEventArgs>(Quit);
            SdlDotNet.Core.Events.Tick += new EventHandler<TickEventArgs>(Tick);
			SdlDotNet.Core.Events.Fps = 50;
			FlashColumn();
			SdlDotNet.Core.Events.Run();
		}

        void Quit(object sender, QuitEventArgs e)
        {
            GridCells.DisableTickEvent();
            GridCells.DisableMouseButtonEvent();
            Events.QuitApplication();
        }
    }
}
