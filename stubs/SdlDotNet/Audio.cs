// Stand-in for the SDL.NET library (see Native.cs): sounds and their channels, over SDL2_mixer.
using System;

namespace SdlDotNet.Audio
{
	public static class Mixer
	{
		static bool opened;

		public static int ChannelsAllocated {
			set {
				Open();
				Native.Mix_AllocateChannels(value);
			}
		}

		/// <summary>Opens the audio device on first use: the instruments load before anything else touches Mixer.</summary>
		internal static void Open()
		{
			if (opened) return;
			Native.Check(Native.SDL_InitSubSystem(Native.InitAudio));
			// 44.1 kHz, signed 16-bit little-endian (AUDIO_S16LSB), stereo.
			Native.Check(Native.Mix_OpenAudio(44100, 0x8010, 2, 1024));
			opened = true;
		}
	}

	public class Sound
	{
		IntPtr chunk;

		/// <summary>Loads a WAV file.</summary>
		public Sound(string fileName)
		{
			Mixer.Open();
			chunk = Native.Check(Native.Mix_LoadWAV(fileName));
		}

		/// <summary>Plays the sound once on a free channel.</summary>
		public Channel Play()
		{
			return new Channel(Native.Mix_PlayChannel(-1, chunk, 0));
		}
	}

	public class Channel
	{
		int index;

		internal Channel(int index)
		{
			this.index = index;
		}

		/// <summary>0 to 128.</summary>
		public int Volume {
			set { Native.Mix_Volume(index, value); }
		}
	}
}
