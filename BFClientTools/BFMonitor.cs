/*
 * Holds one monitor's fixed description: its desktop bounds, colour depth, current refresh rate
 * and whether it is attached, all set once by the constructor.
 */
using System.Drawing;

namespace BFClientTools
{
    public class BFMonitor
    {
        public BFMonitor(Rectangle bounds, int colourDepth, BFMonitorRefreshRate refreshRate, bool isAttached)
        {
            Bounds = bounds;
            ColourDepth = colourDepth;
            RefreshRate = refreshRate;
            IsAttached = isAttached;
        }

        public Rectangle Bounds { get; }
        public int ColourDepth { get; }
        public BFMonitorRefreshRate RefreshRate { get; }
        public bool IsAttached { get; }
    }
}
