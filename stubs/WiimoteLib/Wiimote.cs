// A stand-in for the Wii Remote's library: it reaches no device. It keeps a remote at rest, with no
// IR point found and no button pressed, and reports that state as the real library would, so that
// the window's own handler and rendering run.
using System;
using System.Threading;

namespace WiimoteLib
{
    public class Wiimote
    {
        public enum InputReport { IRAccel }

        public event EventHandler<WiimoteChangedEventArgs> WiimoteChanged;

        // Lying flat at rest, the remote feels only gravity: 1 g along Z.
        private readonly WiimoteState state = new WiimoteState { AccelState = new AccelState { Z = 1f } };
        private Timer reportTimer;

        public void Connect()
        {
        }

        /// <summary>
        /// With continuous set, the state is reported about every 10 ms from a background thread.
        /// </summary>
        public void SetReportType(InputReport type, bool continuous)
        {
            if (continuous && reportTimer == null)
            {
                reportTimer = new Timer(_ => RaiseWiimoteChanged(), null, 0, 10);
            }
        }

        public void SetLEDs(bool led1, bool led2, bool led3, bool led4)
        {
        }

        public void SetRumble(bool on)
        {
        }

        private void RaiseWiimoteChanged()
        {
            WiimoteChanged?.Invoke(this, new WiimoteChangedEventArgs(state));
        }
    }

    public class WiimoteChangedEventArgs : EventArgs
    {
        public WiimoteState WiimoteState;

        public WiimoteChangedEventArgs(WiimoteState state)
        {
            WiimoteState = state;
        }
    }

    public class WiimoteState
    {
        public IRState IRState;
        public AccelState AccelState;
        public ButtonState ButtonState;
        /// <summary>A reading from 0 to 255.</summary>
        public byte Battery;
    }

    /// <summary>Raw X runs 0 to 1023, raw Y 0 to 767.</summary>
    public struct IRState
    {
        public bool Found1, Found2;
        public int RawX1, RawY1, RawX2, RawY2, RawMidX, RawMidY;
        public int Size1, Size2;
    }

    public struct AccelState
    {
        public float X, Y, Z;
    }

    public struct ButtonState
    {
        public bool Up, Down, Left, Right, A, B, Minus, Home, Plus, One, Two;
    }
}
