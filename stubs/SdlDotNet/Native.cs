// Stand-in for the SDL.NET library: not SDL.NET itself, but a small replacement written from what
// TrixPlayer calls, doing the work through Debian's SDL2 libraries (libsdl2-2.0-0, libsdl2-image-2.0-0,
// libsdl2-ttf-2.0-0, libsdl2-mixer-2.0-0). This file holds the native calls, as SDL2's headers declare them.
using System;
using System.Runtime.InteropServices;

namespace SdlDotNet
{
	[StructLayout(LayoutKind.Sequential)]
	struct SdlRect
	{
		public int X, Y, W, H;
		public SdlRect(int x, int y, int w, int h) { X = x; Y = y; W = w; H = h; }
	}

	/// <summary>SDL_Event (56 bytes): the fields of SDL_KeyboardEvent and SDL_MouseButtonEvent that are read.</summary>
	[StructLayout(LayoutKind.Explicit, Size = 56)]
	struct SdlEvent
	{
		[FieldOffset(0)] public uint Type;
		[FieldOffset(13)] public byte Repeat;
		[FieldOffset(20)] public int Sym;
		[FieldOffset(16)] public byte Button;
		[FieldOffset(20)] public int X;
		[FieldOffset(24)] public int Y;
	}

	static class Native
	{
		const string Sdl = "libSDL2-2.0.so.0";
		const string Image = "libSDL2_image-2.0.so.0";
		const string Ttf = "libSDL2_ttf-2.0.so.0";
		const string Mix = "libSDL2_mixer-2.0.so.0";

		public const uint InitAudio = 0x10, InitVideo = 0x20;
		public const uint EventQuit = 0x100, EventKeyDown = 0x300, EventKeyUp = 0x301;
		public const uint EventMouseButtonDown = 0x401, EventMouseButtonUp = 0x402;

		[DllImport(Sdl)] public static extern int SDL_InitSubSystem(uint flags);
		[DllImport(Sdl)] static extern IntPtr SDL_GetError();
		[DllImport(Sdl)] public static extern IntPtr SDL_CreateWindow(string title, int x, int y, int w, int h, uint flags);
		[DllImport(Sdl)] public static extern IntPtr SDL_GetWindowSurface(IntPtr window);
		[DllImport(Sdl)] public static extern int SDL_UpdateWindowSurface(IntPtr window);
		[DllImport(Sdl)] public static extern IntPtr SDL_CreateRGBSurfaceWithFormat(uint flags, int w, int h, int depth, uint format);
		[DllImport(Sdl)] public static extern void SDL_FreeSurface(IntPtr surface);
		[DllImport(Sdl)] public static extern uint SDL_MapRGBA(IntPtr format, byte r, byte g, byte b, byte a);
		[DllImport(Sdl)] public static extern int SDL_FillRect(IntPtr surface, ref SdlRect rect, uint color);
		[DllImport(Sdl)] public static extern int SDL_UpperBlit(IntPtr src, IntPtr srcRect, IntPtr dst, ref SdlRect dstRect);
		[DllImport(Sdl)] public static extern int SDL_SetSurfaceBlendMode(IntPtr surface, int mode);
		[DllImport(Sdl)] public static extern int SDL_SetSurfaceAlphaMod(IntPtr surface, byte alpha);
		[DllImport(Sdl)] public static extern int SDL_GetSurfaceAlphaMod(IntPtr surface, out byte alpha);
		[DllImport(Sdl)] public static extern int SDL_PollEvent(out SdlEvent e);
		[DllImport(Image)] public static extern IntPtr IMG_Load(string file);
		[DllImport(Ttf)] public static extern int TTF_Init();
		[DllImport(Ttf)] public static extern IntPtr TTF_OpenFont(string file, int size);
		[DllImport(Ttf)] public static extern IntPtr TTF_RenderUTF8_Blended(IntPtr font, string text, uint color);
		[DllImport(Mix)] public static extern int Mix_OpenAudio(int frequency, ushort format, int channels, int chunkSize);
		[DllImport(Mix)] public static extern int Mix_AllocateChannels(int count);
		[DllImport(Mix)] public static extern IntPtr Mix_LoadWAV(string file);
		[DllImport(Mix)] public static extern int Mix_PlayChannel(int channel, IntPtr chunk, int loops);
		[DllImport(Mix)] public static extern int Mix_Volume(int channel, int volume);

		/// <summary>Passes on a handle that SDL returned, or throws SDL's error when it returned none.</summary>
		public static IntPtr Check(IntPtr handle)
		{
			if (handle == IntPtr.Zero) throw new InvalidOperationException(Marshal.PtrToStringUTF8(SDL_GetError()));
			return handle;
		}

		public static void Check(int result)
		{
			if (result < 0) Check(IntPtr.Zero);
		}
	}
}
