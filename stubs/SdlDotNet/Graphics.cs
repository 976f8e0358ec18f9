// Stand-in for the SDL.NET library (see Native.cs): the window, surfaces, fonts, primitives and sprites
// that TrixPlayer draws with, over SDL2, SDL2_image and SDL2_ttf.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using SdlDotNet.Core;
using SdlDotNet.Graphics.Primitives;
using SdlDotNet.Graphics.Sprites;

namespace SdlDotNet.Graphics
{
	public static class Video
	{
		internal static IntPtr Window;

		public static string WindowCaption { get; set; }

		/// <summary>Keeps SDL's own window icon: the stand-in brings no icon of its own.</summary>
		public static void WindowIcon()
		{
		}

		public static Surface SetVideoMode(int width, int height)
		{
			Native.Check(Native.SDL_InitSubSystem(Native.InitVideo));
			const int Centered = 0x2FFF0000, Shown = 0x4;
			Window = Native.Check(Native.SDL_CreateWindow(WindowCaption ?? "", Centered, Centered, width, height, Shown));
			return new Surface(Native.SDL_GetWindowSurface(Window));
		}
	}

	public class Surface
	{
		internal IntPtr Handle;

		internal Surface(IntPtr handle)
		{
			Handle = Native.Check(handle);
		}

		/// <summary>A 32-bit ARGB surface (SDL_PIXELFORMAT_ARGB8888).</summary>
		public Surface(int width, int height) : this(Native.SDL_CreateRGBSurfaceWithFormat(0, width, height, 32, 0x16362004))
		{
		}

		// SDL_Surface on a 64-bit machine: format at 8, w at 16, h at 20.
		public int Width { get { return Marshal.ReadInt32(Handle, 16); } }
		public int Height { get { return Marshal.ReadInt32(Handle, 20); } }

		/// <summary>Only recorded: a colour key takes effect once Transparent is set, which TrixPlayer never does.</summary>
		public Color TransparentColor { get; set; }

		public bool AlphaBlending {
			set { Native.SDL_SetSurfaceBlendMode(Handle, value ? 1 : 0); }
		}

		/// <summary>The surface's own alpha, applied when it is blitted.</summary>
		public byte Alpha {
			get {
				byte alpha;
				Native.SDL_GetSurfaceAlphaMod(Handle, out alpha);
				return alpha;
			}
			set { Native.SDL_SetSurfaceAlphaMod(Handle, value); }
		}

		public void Fill(Color color)
		{
			FillRectangle(0, 0, Width, Height, color);
		}

		internal void FillRectangle(int x, int y, int width, int height, Color color)
		{
			SdlRect rect = new SdlRect(x, y, width, height);
			Native.SDL_FillRect(Handle, ref rect, Native.SDL_MapRGBA(Marshal.ReadIntPtr(Handle, 8), color.R, color.G, color.B, color.A));
		}

		public void Draw(IPrimitive primitive, Color color, bool antiAlias, bool fill)
		{
			primitive.Draw(this, color);
		}

		public void Blit(SpriteCollection sprites)
		{
			foreach (Sprite sprite in sprites) {
				if (sprite.Visible) {
					SdlRect at = new SdlRect(sprite.X, sprite.Y, 0, 0);
					Native.SDL_UpperBlit(sprite.Surface.Handle, IntPtr.Zero, Handle, ref at);
				}
			}
		}

		/// <summary>Shows the window's surface.</summary>
		public void Update()
		{
			Native.SDL_UpdateWindowSurface(Video.Window);
		}
	}

	public class Font
	{
		internal IntPtr Handle;

		public Font(string fileName, int pointSize)
		{
			Native.Check(Native.TTF_Init());
			Handle = Native.Check(Native.TTF_OpenFont(fileName, pointSize));
		}
	}
}

namespace SdlDotNet.Graphics.Primitives
{
	public interface IPrimitive
	{
		/// <summary>Draws the shape filled: TrixPlayer draws no outlines.</summary>
		void Draw(Surface surface, Color color);
	}

	public class Circle : IPrimitive
	{
		short x, y, radius;

		public Circle(short x, short y, short radius)
		{
			this.x = x;
			this.y = y;
			this.radius = radius;
		}

		public void Draw(Surface surface, Color color)
		{
			for (int dy = -radius; dy <= radius; dy++) {
				int half = (int)Math.Sqrt(radius * radius - dy * dy);
				surface.FillRectangle(x - half, y + dy, 2 * half + 1, 1, color);
			}
		}
	}
}

namespace SdlDotNet.Graphics.Sprites
{
	public class Sprite
	{
		public Surface Surface { get; protected set; }
		public Point Position { get; set; }
		public bool Visible { get; set; } = true;

		public Sprite()
		{
		}

		public Sprite(Surface surface)
		{
			Surface = surface;
		}

		/// <summary>Loads an image file (PNG).</summary>
		public Sprite(string imageFile) : this(new Surface(Native.IMG_Load(imageFile)))
		{
		}

		public int X { get { return Position.X; } set { Position = new Point(value, Position.Y); } }
		public int Y { get { return Position.Y; } set { Position = new Point(Position.X, value); } }

		// A sprite's size is its surface's.
		public int Width { get { return Surface.Width; } }
		public int Height { get { return Surface.Height; } }

		/// <summary>Setting it places the sprite at the rectangle's location; the size stays the surface's.</summary>
		public Rectangle Rectangle {
			get { return new Rectangle(X, Y, Width, Height); }
			set { Position = value.Location; }
		}

		public bool IntersectsWith(Point point)
		{
			return Rectangle.Contains(point);
		}

		public virtual void Update(TickEventArgs e)
		{
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing && Surface != null) {
				Native.SDL_FreeSurface(Surface.Handle);
				Surface = null;
			}
		}
	}

	public class SpriteCollection : List<Sprite>
	{
		public void EnableTickEvent()
		{
			Events.Tick += Tick;
		}

		public void DisableTickEvent()
		{
			Events.Tick -= Tick;
		}

		/// <summary>Nothing to undo: the collection never passes mouse buttons to its sprites.</summary>
		public void DisableMouseButtonEvent()
		{
		}

		void Tick(object sender, TickEventArgs e)
		{
			foreach (Sprite sprite in this) {
				sprite.Update(e);
			}
		}
	}

	public class TextSprite : Sprite
	{
		string text;
		Font font;
		Color color;

		public TextSprite(string text, Font font, Color color)
		{
			this.font = font;
			this.color = color;
			Text = text;
		}

		/// <summary>Setting it renders the text anew.</summary>
		public string Text {
			get { return text; }
			set {
				text = value;
				Dispose(true);
				// SDL_Color passed by value, packed as it lies in memory.
				uint sdlColor = (uint)(color.R | color.G << 8 | color.B << 16 | color.A << 24);
				Surface = new Surface(Native.TTF_RenderUTF8_Blended(font.Handle, text, sdlColor));
			}
		}
	}
}
