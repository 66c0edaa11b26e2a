/*
 * Lists the display modes DXGI reports for one monitor and formats them for debug output.
 * GetDisplayModesDirectX walks every adapter and output and keeps only outputs whose desktop
 * rectangle equals the monitor's bounds. For those it collects the modes of each DXGI_FORMAT value
 * it iterates, appends the monitor's current mode if DXGI did not report it, and sorts the result.
 * BuildDebugInfoSectionDirectX calls it and writes the list as one line.
 */
using System;
using System.Collections.Generic;
using BFClientTools;
using DirectN;
using static BFClientTools.BFPublicEnums;

namespace BFDirectX
{
    public static class BFDXMonitors
    {
        /// <summary>
        /// Returns null when the monitor is not attached (without a log entry) and when anything
        /// fails, including finding no modes at all. A returned list therefore always has at least
        /// one entry.
        /// </summary>
        public static List<BFMonitorDisplayMode> GetDisplayModesDirectX(this BFMonitor monitor)
        {
            try
            {
                if (!monitor.IsAttached) { return null; }
                List<BFMonitorDisplayMode> modesDirectX = new List<BFMonitorDisplayMode>();

                using (IComObject<IDXGIFactory1> comIDXGIFactory1 = DXGIFunctions.CreateDXGIFactory1<IDXGIFactory1>())
                {
                    foreach (IComObject<IDXGIAdapter1> comIDXGIAdapter1 in comIDXGIFactory1.Object.EnumAdapters1<IDXGIAdapter1>())
                    {
                        foreach (IComObject<IDXGIOutput> comIDXGIOutput in comIDXGIAdapter1.Object.EnumOutputs<IDXGIOutput>())
                        {
                            DXGI_OUTPUT_DESC outputDesc = comIDXGIOutput.Object.GetDesc();

                            // All four edges must match exactly; an output offset by even one
                            // pixel from the monitor's bounds contributes no modes.
                            if (outputDesc.DesktopCoordinates.left == monitor.Bounds.Left && outputDesc.DesktopCoordinates.right == monitor.Bounds.Right &&
                                outputDesc.DesktopCoordinates.top == monitor.Bounds.Top && outputDesc.DesktopCoordinates.bottom == monitor.Bounds.Bottom)
                            {
                                // Each format adds its own modes and nothing removes repeats, so a
                                // resolution listed under several formats appears once per format.
                                foreach (DXGI_FORMAT format in BFEnums<DXGI_FORMAT>.GetNamesSortedByName())
                                {
                                    foreach (DXGI_MODE_DESC curDisplayModeDXGI in comIDXGIOutput.GetDisplayModeList(format, DXGI_ENUM_MODES.DXGI_ENUM_MODES_INTERLACED | DXGI_ENUM_MODES.DXGI_ENUM_MODES_SCALING))
                                    {
                                        uint numerator = curDisplayModeDXGI.RefreshRate.Numerator;
                                        uint denominator = curDisplayModeDXGI.RefreshRate.Denominator;
                                        // Scanline orderings above progressive (upper or lower
                                        // field first) count as interlaced; unspecified and
                                        // progressive do not.
                                        bool isInterlaced = (curDisplayModeDXGI.ScanlineOrdering > DXGI_MODE_SCANLINE_ORDER.DXGI_MODE_SCANLINE_ORDER_PROGRESSIVE);

                                        // Interlaced rates are halved by integer division of the
                                        // numerator: 60000/1001 becomes 30000/1001, and an odd
                                        // numerator such as 59/1 becomes 29/1.
                                        if (isInterlaced)
                                        {
                                            numerator /= 2;
                                        }

                                        // Bits per pixel is fixed at 32 whatever the format, so
                                        // the current-mode check below can only find a match when
                                        // the monitor's ColourDepth is also 32.
                                        BFMonitorDisplayMode displayMode = new BFMonitorDisplayMode(
                                            (int)curDisplayModeDXGI.Width,
                                            (int)curDisplayModeDXGI.Height,
                                            32,
                                            new BFMonitorRefreshRate((int)numerator, (int)denominator, isInterlaced));

                                        modesDirectX.Add(displayMode);
                                    }
                                }
                            }

                            comIDXGIOutput.Dispose();
                        }

                        comIDXGIAdapter1.Dispose();
                    }
                }

                // Throwing here lands in the catch below, so an empty result reaches the caller as
                // null.
                if (modesDirectX.Count == 0) { throw new Exception("Modes is EMPTY."); }

                // Adding the Current Mode.
                if (monitor.Bounds.Width > 0 && monitor.Bounds.Height > 0 && monitor.ColourDepth > 0 && monitor.RefreshRate.VFrequencyDEC > 0)
                {
                    // Width, height, bits per pixel, VFrequencyDEC and interlacing must all match;
                    // a difference in any one of them causes the current mode to be appended.
                    bool foundCurrentMode = false;
                    foreach (BFMonitorDisplayMode item in modesDirectX)
                    {
                        if (item.Width == monitor.Bounds.Width && item.Height == monitor.Bounds.Height && item.BitsPerPixel == monitor.ColourDepth &&
                            item.RefreshRate.VFrequencyDEC == monitor.RefreshRate.VFrequencyDEC && item.RefreshRate.IsInterlaced == monitor.RefreshRate.IsInterlaced)
                        {
                            foundCurrentMode = true;
                            break;
                        }
                    }

                    if (!foundCurrentMode)
                    {
                        BFLog.Write($"Adding Current Mode: {monitor.Bounds.Width.ToStringInvariant()}x{monitor.Bounds.Height.ToStringInvariant()}, {monitor.ColourDepth.ToString()}bpp, {monitor.RefreshRate.ToString()}hz");
                        modesDirectX.Add(new BFMonitorDisplayMode(monitor.Bounds.Width, monitor.Bounds.Height, monitor.ColourDepth, monitor.RefreshRate));
                    }
                }

                // No comparer is passed, so the order comes from BFMonitorDisplayMode's own
                // comparison.
                modesDirectX.Sort();

                return modesDirectX;
            }
            catch (Exception ex)
            {
                BFLog.Write(ex, BFLogModeEnum.WriteAll, BFLogLevelEnum.Error, nameof(GetDisplayModesDirectX));
                return null;
            }
        }

        public static void BuildDebugInfoSectionDirectX(this BFMonitor monitor, BFDebugInfoSection debugInfoSection)
        {
            List<BFMonitorDisplayMode> list = GetDisplayModesDirectX(monitor);

            if (list is null) { debugInfoSection.AddLine("Modes (DX)", "NULL"); return; }

            if (list.Count == 0) { debugInfoSection.AddLine("Modes (DX)", "EMPTY"); return; }

            string str = "";
            // Each mode's ToString() is added to str by reference, with ", " as the separator.
            foreach (BFMonitorDisplayMode item in list) { BFStrings.AppendWithSeparator(ref str, ", ", item.ToString()); }
            debugInfoSection.AddLine("Modes (DX)", str);
        }
    }
}
