/*
 * Draws the word "What" in red Arial at size 15, centred in a 500x500 area, onto the window behind
 * windowHandle. Direct2D provides the render target and DirectWrite provides the text format. The
 * Direct2D factory, DirectWrite factory, text format and brush are each disposed by nested using
 * blocks, and all drawing happens between BeginDraw and EndDraw on the render target.
 */
using BFClientTools;
using DirectN;
using System;

namespace BFDirectX
{
    public static class BFDXText
    {
        public static void DirectWriteTextTEST(IntPtr windowHandle)
        {
            using (IComObject<ID2D1Factory> comID2D1Factory = D2D1Functions.D2D1CreateFactory<ID2D1Factory>(D2D1_FACTORY_TYPE.D2D1_FACTORY_TYPE_SINGLE_THREADED))
            {
                // Each null check throws before any drawing is done; a throw after BeginDraw
                // leaves EndDraw uncalled.
                if (comID2D1Factory.Object is null) { throw new Exception("comID2D1Factory is NULL."); }

                D2D1_RENDER_TARGET_PROPERTIES renderTargetProperties = default;

                D2D1_HWND_RENDER_TARGET_PROPERTIES hwndRenderTargetProperties = default;
                hwndRenderTargetProperties.hwnd = windowHandle;
                // The target's pixel size is fixed at 500x500 whatever the window's actual client
                // size is.
                hwndRenderTargetProperties.pixelSize = new D2D_SIZE_U { width = 500, height = 500 };

                comID2D1Factory.Object.CreateHwndRenderTarget(ref renderTargetProperties, ref hwndRenderTargetProperties, out ID2D1HwndRenderTarget id2D1HwndRenderTarget).ThrowOnError(true);

                id2D1HwndRenderTarget.BeginDraw();

                D2D_MATRIX_3X2_F matrix = D2D_MATRIX_3X2_F.Identity();
                // With the identity transform, the coordinates used below are applied without
                // offset, scale or rotation.
                id2D1HwndRenderTarget.SetTransform(ref matrix);

                using (IComObject<IDWriteFactory> comIDWriteFactory = DWriteFunctions.DWriteCreateFactory<IDWriteFactory>(DWRITE_FACTORY_TYPE.DWRITE_FACTORY_TYPE_SHARED))
                {
                    if (comIDWriteFactory.Object is null) { throw new Exception("comIDWriteFactory is NULL."); }

                    using (IComObject<IDWriteTextFormat> comIDWriteTextFormat = comIDWriteFactory.CreateTextFormat<IDWriteTextFormat>("Arial", 15.0f))
                    {
                        if (comIDWriteTextFormat.Object is null) { throw new Exception("comIDWriteTextFormat is NULL."); }

                        using (IComObject<ID2D1SolidColorBrush> comID2D1SolidColorBrush = id2D1HwndRenderTarget.CreateSolidColorBrush<ID2D1SolidColorBrush>(_D3DCOLORVALUE.Red))
                        {
                            if (comID2D1SolidColorBrush.Object is null) { throw new Exception("comID2D1SolidColorBrush is NULL."); }

                            // Both alignments are set before DrawText, so the text is centred
                            // horizontally and vertically within rect.
                            comIDWriteTextFormat.Object.SetTextAlignment(DWRITE_TEXT_ALIGNMENT.DWRITE_TEXT_ALIGNMENT_CENTER).ThrowOnError(true);
                            comIDWriteTextFormat.Object.SetParagraphAlignment(DWRITE_PARAGRAPH_ALIGNMENT.DWRITE_PARAGRAPH_ALIGNMENT_CENTER).ThrowOnError(true);

                            // The layout rectangle covers the same 500x500 as the target's pixel
                            // size.
                            D2D_RECT_F rect = new D2D_RECT_F(0.0f, 0.0f, 500.0f, 500.0f);
                            id2D1HwndRenderTarget.DrawText("What", comIDWriteTextFormat.Object, rect, comID2D1SolidColorBrush.Object);

                            id2D1HwndRenderTarget.EndDraw();
                        }
                    }
                }
            }
        }
    }
}
