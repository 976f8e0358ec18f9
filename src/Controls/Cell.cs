/*
 * Cell is a square sprite with a circle drawn in its transparent colour. Each tick, Update sets
 * its alpha in one of three ways: full while LightUp is set, stepped through a timed flash while
 * Flashing is set, and otherwise a fixed enabled or disabled level. Calling a Flash overload sets
 * the timings and starts the flash sequence.
 */
using System;
using System.Drawing;
using SdlDotNet.Audio;
using SdlDotNet.Core;
using SdlDotNet.Graphics;
using SdlDotNet.Graphics.Primitives;
using SdlDotNet.Graphics.Sprites;
using SdlDotNet.Input;
using TrixPlayer.Classes;
namespace TrixPlayer.Controls{
    public class Cell : Sprite
    {

        public Cell(int CellSize) : base(new Surface(CellSize, CellSize))
        {
            Surface.Fill(Color.Black);
            Surface.TransparentColor = Color.FromArgb(255, 255, 255);
            this.Rectangle = new Rectangle(0, 0, this.Surface.Width, this.Surface.Height);

            // The circle is centred with radius CellSize/2-1 so it fits inside the surface: a
            // CellSize of 20 gives centre (10,10) and radius 9.
            IPrimitive primitive = new Circle (Convert.ToInt16(CellSize/2), Convert.ToInt16(CellSize/2), Convert.ToInt16(CellSize/2-1));
            this.Surface.Draw(primitive, Color.FromArgb(255,255,255), false, true);
            Surface.AlphaBlending = true;
            
        }



        private const byte EnabledAlpha = 128;
        private const byte DisabledAlpha = 64;
        private float FlashDuration;
        private float Delay;
        private float FlashDelay;
        private float timeElapsed;
        public bool Flashing = false;
        public CellStatus Status;

        private bool _Enabled = false;
        public bool LightUp = false;

        public bool Enabled {
            get {
                return _Enabled;
            }
            set {
                _Enabled = value;
            }
        }

        private byte FinalAlpha {
            get {
                if (Enabled == false) {
                    return DisabledAlpha;
                } else {
                    return EnabledAlpha;
                }
            }
        }



        /// <summary>
        /// LightUp is checked first and returns early, so it overrides any flash and stops
        /// timeElapsed from advancing while it is set.
        /// </summary>
        public override void Update(TickEventArgs e)
        {
            if (LightUp == true) {
                this.Surface.Alpha = 255;
                return;
            }

            if (Flashing == true) {
                timeElapsed += e.SecondsElapsed;

                // The flash runs WaitingToFlash for Delay seconds, then Flashing at full alpha for
                // FlashDelay seconds, then Fading over FlashDuration seconds, and finally Idle.
                switch (Status) {
                    case CellStatus.WaitingToFlash:
                        if (timeElapsed >= Delay) {
                            Status = CellStatus.Flashing;
                            timeElapsed = 0;
                            Surface.Alpha = 255;
                        }
                        break;
                    case CellStatus.Flashing:
                        if (timeElapsed >= FlashDelay) {
                            Status = CellStatus.Fading;
                            timeElapsed = 0;
                        }
                        break;
                    case CellStatus.Fading:
                        if (timeElapsed > FlashDuration) {
                            Flashing = false;
                            Status = CellStatus.Idle;
                            Surface.Alpha = FinalAlpha;
                        } else {
                            // Alpha falls linearly from 255 to FinalAlpha. With Enabled true (128)
                            // and FlashDuration 0.25, a timeElapsed of 0.125 gives 255 - 127*0.5 =
                            // 191.5, which Convert.ToByte rounds to 192.
                            Surface.Alpha = Convert.ToByte(255 - ((255 - FinalAlpha) * timeElapsed / FlashDuration));
                        }
                        break;
                }
            } else if (Enabled == true) {
                Surface.Alpha = EnabledAlpha;
            } else {
                Surface.Alpha = DisabledAlpha;
            }
        }

        public void Flash()
        {
            Flash(0.25f);
        }

        public void Flash(float flashDuration)
        {
            // With no delay and no hold at full alpha, the cell starts fading on the next tick.
            Flash(0, flashDuration, 0);
        }

        public void Flash(float delay, float flashDuration, float flashDelay)
        {
            Delay = delay;
            FlashDuration = flashDuration;
            FlashDelay = flashDelay;

            timeElapsed = 0;
            Flashing = true;

            // A zero delay skips the waiting state and sets full alpha at once, so the flash is
            // visible before the next Update.
            if (Delay == 0) {
                Status = CellStatus.Flashing;
                Surface.Alpha = 255;
            } else {
                Status = CellStatus.WaitingToFlash;
            }
        }

        private bool disposed;
        /// <summary>
        /// The disposed flag is set only once, and the finally block passes every call on to the
        /// base class.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try {
                if (!this.disposed) {
                    if (disposing) {
                    }
                    this.disposed = true;
                }
            } finally {
                base.Dispose(disposing);
            }
        }
    }
}
