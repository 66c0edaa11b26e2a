/*
 * Describes one display mode and gives it a total order and a short invariant-culture label, so
 * lists of modes can be sorted and printed.
 */
using System;
using System.Linq;

namespace BFClientTools
{
    public class BFMonitorDisplayMode : IComparable<BFMonitorDisplayMode>
    {
        public BFMonitorDisplayMode(int width, int height, int bitsPerPixel, BFMonitorRefreshRate refreshRate)
        {
            Width = width;
            Height = height;
            BitsPerPixel = bitsPerPixel;
            RefreshRate = refreshRate;
        }

        public int Width { get; }
        public int Height { get; }
        public int BitsPerPixel { get; }
        public BFMonitorRefreshRate RefreshRate { get; }

        /// <summary>
        /// Orders by width, height, bits per pixel, then frequency, progressive before interlaced.
        /// </summary>
        public int CompareTo(BFMonitorDisplayMode other)
        {
            // Fields are compared in priority order, and FirstOrDefault takes the first nonzero
            // result, or 0 when every field ties. bool.CompareTo ranks false before true, so at an
            // equal frequency a progressive mode sorts before an interlaced one. All five
            // comparisons run even when the first already decides.
            int[] comparisons = { Width.CompareTo(other.Width), Height.CompareTo(other.Height), BitsPerPixel.CompareTo(other.BitsPerPixel),
                RefreshRate.VFrequencyDEC.CompareTo(other.RefreshRate.VFrequencyDEC), RefreshRate.IsInterlaced.CompareTo(other.RefreshRate.IsInterlaced) };
            return comparisons.FirstOrDefault(comparison => comparison != 0);
        }

        public override string ToString() => $"{Width.ToStringInvariant()}x{Height.ToStringInvariant()} {BitsPerPixel.ToStringInvariant()}bpp {RefreshRate}hz";
    }
}
