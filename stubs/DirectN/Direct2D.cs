// Stand-in for the renderer behind Direct2D and DirectWrite: draws on the window with System.Drawing.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace DirectN
{
    public enum D2D1_FACTORY_TYPE { D2D1_FACTORY_TYPE_SINGLE_THREADED }

    public enum DWRITE_FACTORY_TYPE { DWRITE_FACTORY_TYPE_SHARED }

    public enum DWRITE_TEXT_ALIGNMENT { DWRITE_TEXT_ALIGNMENT_LEADING, DWRITE_TEXT_ALIGNMENT_CENTER = 2 }

    public enum DWRITE_PARAGRAPH_ALIGNMENT { DWRITE_PARAGRAPH_ALIGNMENT_NEAR, DWRITE_PARAGRAPH_ALIGNMENT_CENTER = 2 }

    public struct D2D1_RENDER_TARGET_PROPERTIES { }

    public struct D2D_SIZE_U
    {
        public uint width, height;
    }

    public struct D2D1_HWND_RENDER_TARGET_PROPERTIES
    {
        public IntPtr hwnd;
        public D2D_SIZE_U pixelSize;
    }

    public struct D2D_MATRIX_3X2_F
    {
        public float _11, _12, _21, _22, _31, _32;

        public static D2D_MATRIX_3X2_F Identity() => new D2D_MATRIX_3X2_F { _11 = 1, _22 = 1 };
    }

    public struct _D3DCOLORVALUE
    {
        public float r, g, b, a;

        public static _D3DCOLORVALUE Red => new _D3DCOLORVALUE { r = 1, a = 1 };
    }

    public struct D2D_RECT_F
    {
        public float left, top, right, bottom;

        public D2D_RECT_F(float left, float top, float right, float bottom) { this.left = left; this.top = top; this.right = right; this.bottom = bottom; }
    }

    public interface ID2D1Brush { }

    public interface ID2D1SolidColorBrush : ID2D1Brush { }

    public interface IDWriteFactory { }

    public interface IDWriteTextFormat
    {
        HRESULT SetTextAlignment(DWRITE_TEXT_ALIGNMENT textAlignment);
        HRESULT SetParagraphAlignment(DWRITE_PARAGRAPH_ALIGNMENT paragraphAlignment);
    }

    public interface ID2D1Factory
    {
        HRESULT CreateHwndRenderTarget(ref D2D1_RENDER_TARGET_PROPERTIES renderTargetProperties, ref D2D1_HWND_RENDER_TARGET_PROPERTIES hwndRenderTargetProperties, out ID2D1HwndRenderTarget hwndRenderTarget);
    }

    public interface ID2D1HwndRenderTarget
    {
        void BeginDraw();
        void SetTransform(ref D2D_MATRIX_3X2_F transform);
        IComObject<T> CreateSolidColorBrush<T>(_D3DCOLORVALUE color);
        void DrawText(string text, IDWriteTextFormat textFormat, D2D_RECT_F layoutRect, ID2D1Brush defaultFillBrush);
        HRESULT EndDraw();
    }

    public static class D2D1Functions
    {
        public static IComObject<T> D2D1CreateFactory<T>(D2D1_FACTORY_TYPE factoryType) => new ComObject<T>(new D2D1RenderTarget());
    }

    public static class DWriteFunctions
    {
        public static IComObject<T> DWriteCreateFactory<T>(DWRITE_FACTORY_TYPE factoryType) => new ComObject<T>(new DWriteTextFormat());

        public static IComObject<T> CreateTextFormat<T>(this IComObject<IDWriteFactory> factory, string fontFamilyName, float fontSize) => new ComObject<T>(new DWriteTextFormat { fontFamilyName = fontFamilyName, fontSize = fontSize });
    }

    internal class DWriteTextFormat : IDWriteFactory, IDWriteTextFormat
    {
        internal string fontFamilyName;
        internal float fontSize;
        internal StringFormat format = new StringFormat();

        public HRESULT SetTextAlignment(DWRITE_TEXT_ALIGNMENT textAlignment)
        {
            // Any alignment other than centre is drawn as leading here, whereas DirectWrite also
            // offers trailing and justified text alignment.
            format.Alignment = textAlignment == DWRITE_TEXT_ALIGNMENT.DWRITE_TEXT_ALIGNMENT_CENTER ? StringAlignment.Center : StringAlignment.Near;
            return HRESULT.S_OK;
        }

        public HRESULT SetParagraphAlignment(DWRITE_PARAGRAPH_ALIGNMENT paragraphAlignment)
        {
            // Any paragraph alignment other than centre is drawn as near here, whereas DirectWrite
            // also offers far alignment.
            format.LineAlignment = paragraphAlignment == DWRITE_PARAGRAPH_ALIGNMENT.DWRITE_PARAGRAPH_ALIGNMENT_CENTER ? StringAlignment.Center : StringAlignment.Near;
            return HRESULT.S_OK;
        }
    }

    internal class D2D1SolidColorBrush : ID2D1SolidColorBrush
    {
        internal Color color;
    }

    internal class D2D1RenderTarget : ID2D1Factory, ID2D1HwndRenderTarget
    {
        private D2D1_HWND_RENDER_TARGET_PROPERTIES properties;
        private Graphics graphics;

        public HRESULT CreateHwndRenderTarget(ref D2D1_RENDER_TARGET_PROPERTIES renderTargetProperties, ref D2D1_HWND_RENDER_TARGET_PROPERTIES hwndRenderTargetProperties, out ID2D1HwndRenderTarget hwndRenderTarget)
        {
            hwndRenderTarget = new D2D1RenderTarget { properties = hwndRenderTargetProperties };
            return HRESULT.S_OK;
        }

        public void BeginDraw()
        {
            // Drawing goes straight onto the window through GDI+ here; a Direct2D window render
            // target draws into its own surface and presents it at EndDraw.
            graphics = Graphics.FromHwnd(properties.hwnd);
            graphics.SetClip(new Rectangle(0, 0, (int)properties.pixelSize.width, (int)properties.pixelSize.height));
        }

        public void SetTransform(ref D2D_MATRIX_3X2_F transform) => graphics.Transform = new Matrix(transform._11, transform._12, transform._21, transform._22, transform._31, transform._32);

        public IComObject<T> CreateSolidColorBrush<T>(_D3DCOLORVALUE color) => new ComObject<T>(new D2D1SolidColorBrush { color = Color.FromArgb((int)(color.a * 255), (int)(color.r * 255), (int)(color.g * 255), (int)(color.b * 255)) });

        public void DrawText(string text, IDWriteTextFormat textFormat, D2D_RECT_F layoutRect, ID2D1Brush defaultFillBrush)
        {
            DWriteTextFormat format = (DWriteTextFormat)textFormat;
            using (Font font = new Font(format.fontFamilyName, format.fontSize, GraphicsUnit.Pixel))
            using (SolidBrush brush = new SolidBrush(((D2D1SolidColorBrush)defaultFillBrush).color))
            {
                graphics.DrawString(text, font, brush, RectangleF.FromLTRB(layoutRect.left, layoutRect.top, layoutRect.right, layoutRect.bottom), format.format);
            }
        }

        public HRESULT EndDraw()
        {
            // EndDraw always succeeds here; in Direct2D it can return D2DERR_RECREATE_TARGET when
            // the device is lost.
            graphics.Dispose();
            return HRESULT.S_OK;
        }
    }
}
