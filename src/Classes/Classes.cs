/*
 * Layer pairs an Instrument with sixteen 16x16 on/off grids, and CurrentPatternIndex picks which
 * grid CurrentPattern returns. Instrument takes its name from a folder and loads up to sixteen of
 * that folder's files as sounds.
 */
using System;
using System.IO;
using SdlDotNet;
using SdlDotNet.Graphics;
using SdlDotNet.Audio;


namespace TrixPlayer.Classes
{
	public class Layer
	{
		public Instrument Instrument = null;
		public PlayPattern? LayerPattern = null;
		public Pattern[] Patterns = new Pattern[16];
		public int CurrentPatternIndex = 0;
		public int Volume = 15;

		public Layer()
		{
			for (int i = 0; i < 16; i++) {
				Patterns[i] = new Pattern();
			}
		}

		public Pattern CurrentPattern {
			get {
				return Patterns[CurrentPatternIndex];
			}
		}
	}

	public class Pattern
	{
		public bool[,] Enabled = new bool[16, 16];
	}

	public class Instrument
	{
		public Sound[] Sounds = new Sound[16];
		public string Name = "";
		public Instrument(string FolderName)
		{
			// Read Instrument Data
			Load(FolderName);
		}

		public void Load(string FolderName)
		{
			string[] WavFiles = Directory.GetFiles(FolderName, "*.*");
			System.Array.Sort(WavFiles);

			Name = System.IO.Path.GetFileName(FolderName);

			// Files are sorted by path and filled in from slot 15 downward, so the first file
			// lands in slot 15. A folder with more than sixteen files keeps only the first
			// sixteen, and a folder with fewer leaves the low slots null.
			int i = 15;
			foreach (string FileName in WavFiles) {
				Sounds[i] = new Sound(FileName);
				i -= 1;
				if (i == -1)
					break;
			}
		}
	}
}
