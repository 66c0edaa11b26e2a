// Stand-in for the display device behind DXGI: one adapter, with an output for each screen of
// System.Windows.Forms.Screen.AllScreens; each lists its size at 60/1 (scanline order unspecified), and at 60000/1001 interlaced when asked.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace DirectN
{
    public enum DXGI_FORMAT { DXGI_FORMAT_R8G8B8A8_UNORM = 28, DXGI_FORMAT_B8G8R8A8_UNORM = 87 }

    [Flags]
    public enum DXGI_ENUM_MODES { DXGI_ENUM_MODES_INTERLACED = 1, DXGI_ENUM_MODES_SCALING = 2 }

    public enum DXGI_MODE_SCANLINE_ORDER { DXGI_MODE_SCANLINE_ORDER_UNSPECIFIED, DXGI_MODE_SCANLINE_ORDER_PROGRESSIVE = 1, DXGI_MODE_SCANLINE_ORDER_UPPER_FIELD_FIRST = 2 }

    public struct tagRECT
    {
        public int left, top, right, bottom;
    }

    public struct DXGI_OUTPUT_DESC
    {
        public tagRECT DesktopCoordinates;
    }

    public struct DXGI_RATIONAL
    {
        public uint Numerator, Denominator;
    }

    public struct DXGI_MODE_DESC
    {
        public uint Width, Height;
        public DXGI_RATIONAL RefreshRate;
        public DXGI_MODE_SCANLINE_ORDER ScanlineOrdering;
    }

    public interface IDXGIFactory1 { }

    public interface IDXGIAdapter1 { }

    public interface IDXGIOutput
    {
        DXGI_OUTPUT_DESC GetDesc();
    }

    public static class DXGIFunctions
    {
        public static IComObject<T> CreateDXGIFactory1<T>() => new ComObject<T>(new DxgiDevice());

        public static IEnumerable<IComObject<T>> EnumAdapters1<T>(this IDXGIFactory1 factory) => new[] { new ComObject<T>(factory) };

        public static IEnumerable<IComObject<T>> EnumOutputs<T>(this IDXGIAdapter1 adapter) => Screen.AllScreens.Select(screen => new ComObject<T>(new DxgiDevice { screen = screen }));

        /// <summary>
        /// The format argument is ignored here, and so is DXGI_ENUM_MODES_SCALING; DXGI lists only
        /// modes in the requested format and adds stretched modes when that flag is set.
        /// </summary>
        public static IEnumerable<DXGI_MODE_DESC> GetDisplayModeList(this IComObject<IDXGIOutput> output, DXGI_FORMAT format, DXGI_ENUM_MODES flags)
        {
            tagRECT rect = output.Object.GetDesc().DesktopCoordinates;
            DXGI_MODE_DESC mode = new DXGI_MODE_DESC { Width = (uint)(rect.right - rect.left), Height = (uint)(rect.bottom - rect.top) };
            mode.RefreshRate = new DXGI_RATIONAL { Numerator = 60, Denominator = 1 };
            mode.ScanlineOrdering = DXGI_MODE_SCANLINE_ORDER.DXGI_MODE_SCANLINE_ORDER_UNSPECIFIED;
            yield return mode;
            if (!flags.HasFlag(DXGI_ENUM_MODES.DXGI_ENUM_MODES_INTERLACED)) { yield break; }
            mode.RefreshRate = new DXGI_RATIONAL { Numerator = 60000, Denominator = 1001 };
            mode.ScanlineOrdering = DXGI_MODE_SCANLINE_ORDER.DXGI_MODE_SCANLINE_ORDER_UPPER_FIELD_FIRST;
            yield return mode;
        }
    }

    internal class DxgiDevice : IDXGIFactory1, IDXGIAdapter1, IDXGIOutput
    {
        internal Screen screen;

        public DXGI_OUTPUT_DESC GetDesc()
        {
            tagRECT rect = new tagRECT { left = screen.Bounds.Left, top = screen.Bounds.Top, right = screen.Bounds.Right, bottom = screen.Bounds.Bottom };
            return new DXGI_OUTPUT_DESC { DesktopCoordinates = rect };
        }
    }
}
