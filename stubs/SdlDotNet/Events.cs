// Stand-in for the SDL.NET library (see Native.cs): the event loop and the keyboard and mouse events that
// TrixPlayer handles, read from SDL2's event queue.
using System;
using System.Diagnostics;
using System.Drawing;
using System.Threading;
using SdlDotNet.Input;

namespace SdlDotNet.Core
{
	public class TickEventArgs : EventArgs
	{
		public TickEventArgs(float secondsElapsed)
		{
			SecondsElapsed = secondsElapsed;
		}

		/// <summary>Seconds since the previous tick.</summary>
		public float SecondsElapsed { get; private set; }
	}

	public class QuitEventArgs : EventArgs
	{
	}

	public static class Events
	{
		static bool quitting;

		public static event EventHandler<KeyboardEventArgs> KeyboardDown;
		public static event EventHandler<KeyboardEventArgs> KeyboardUp;
		public static event EventHandler<MouseButtonEventArgs> MouseButtonDown;
		public static event EventHandler<MouseButtonEventArgs> MouseButtonUp;
		public static event EventHandler<QuitEventArgs> Quit;
		public static event EventHandler<TickEventArgs> Tick;

		/// <summary>Ticks a second that Run aims for.</summary>
		public static int Fps { get; set; } = 60;

		/// <summary>Raises SDL's waiting events, then a tick, at Fps a second, until QuitApplication is called.</summary>
		public static void Run()
		{
			quitting = false;
			Stopwatch clock = Stopwatch.StartNew();
			TimeSpan lastTick = clock.Elapsed;
			while (!quitting) {
				SdlEvent e;
				while (Native.SDL_PollEvent(out e) != 0) {
					Raise(e);
				}
				TimeSpan now = clock.Elapsed;
				Tick?.Invoke(null, new TickEventArgs((float)(now - lastTick).TotalSeconds));
				lastTick = now;
				TimeSpan left = now + TimeSpan.FromSeconds(1.0 / Fps) - clock.Elapsed;
				if (left > TimeSpan.Zero) Thread.Sleep(left);
			}
		}

		static void Raise(SdlEvent e)
		{
			switch (e.Type) {
				case Native.EventQuit:
					Quit?.Invoke(null, new QuitEventArgs());
					break;
				case Native.EventKeyDown:
					// A held key gives one down: SDL's repeats are dropped.
					if (e.Repeat == 0) KeyboardDown?.Invoke(null, new KeyboardEventArgs((Key)e.Sym, true));
					break;
				case Native.EventKeyUp:
					KeyboardUp?.Invoke(null, new KeyboardEventArgs((Key)e.Sym, false));
					break;
				case Native.EventMouseButtonDown:
					MouseButtonDown?.Invoke(null, new MouseButtonEventArgs((MouseButton)e.Button, e.X, e.Y));
					break;
				case Native.EventMouseButtonUp:
					MouseButtonUp?.Invoke(null, new MouseButtonEventArgs((MouseButton)e.Button, e.X, e.Y));
					break;
			}
		}

		public static void QuitApplication()
		{
			quitting = true;
		}
	}
}

namespace SdlDotNet.Input
{
	/// <summary>The keys TrixPlayer reads, by their SDL keycodes.</summary>
	public enum Key
	{
		Escape = 27,
		Space = 32,
		One = '1',
		Two = '2',
		Three = '3',
		Four = '4',
		Five = '5',
		Q = 'q',
		F1 = 0x4000003A,
		F2,
		F3,
		F4,
		F5
	}

	/// <summary>SDL's button numbers.</summary>
	public enum MouseButton
	{
		PrimaryButton = 1,
		SecondaryButton = 3
	}

	public class KeyboardEventArgs : EventArgs
	{
		public KeyboardEventArgs(Key key, bool down)
		{
			Key = key;
			Down = down;
		}

		public Key Key { get; private set; }
		public bool Down { get; private set; }
	}

	public class MouseButtonEventArgs : EventArgs
	{
		public MouseButtonEventArgs(MouseButton button, int x, int y)
		{
			Button = button;
			X = x;
			Y = y;
		}

		public MouseButton Button { get; private set; }
		/// <summary>In window pixels.</summary>
		public int X { get; private set; }
		public int Y { get; private set; }
		public Point Position { get { return new Point(X, Y); } }
	}
}
