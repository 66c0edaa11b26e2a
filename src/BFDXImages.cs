/*
 * Converts encoded image bytes into a System.Drawing Bitmap by letting WIC do the decoding. The
 * bytes are wrapped in a WIC memory stream and the first frame is decoded. That frame is
 * re-encoded with the encoder picked by pngGuid into a MemoryStream, which WIC reaches through
 * BFNativeIStreamWrapperCom, and the stream is then passed to BFImage.LoadBitmapTHROWS. The input
 * array stays pinned for the whole call and is unpinned in finally.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Drawing;
using System.IO;
using DirectN;
using BFClientTools;
using static BFClientTools.BFPublicEnums;

namespace BFDirectX
{
    public static class BFDXImages
    {
        /// <summary>
        /// Throws on any failure, including null or empty input. The cause is logged under this
        /// method's name and replaced by a generic exception, so the original exception type and
        /// message appear only in the log.
        /// </summary>
        public static Bitmap LoadImageWithWicTHROWS(byte[] dataIn)
        {
            // Starts unallocated so the finally block can tell whether pinning happened before a
            // failure.
            GCHandle dataInPin = default;
            try
            {
                if (dataIn is null || dataIn.Length == 0) { throw new Exception("DataIn is NULL."); }

                IWICImagingFactory comIWICImagingFactory = (IWICImagingFactory)new WicImagingFactory();

                comIWICImagingFactory.CreateStream(out IWICStream comIWICStreamIn).ThrowOnError(true);
                // The WIC stream reads straight from dataIn, so the array stays pinned until
                // decoding is done.
                dataInPin = GCHandle.Alloc(dataIn, GCHandleType.Pinned);
                comIWICStreamIn.InitializeFromMemory(dataIn, dataIn.Length);

                comIWICImagingFactory.CreateDecoderFromStream(comIWICStreamIn, IntPtr.Zero, WICDecodeOptions.WICDecodeMetadataCacheOnDemand, out IWICBitmapDecoder comIWICBitmapDecoderIn).ThrowOnError(true);
                // Only frame 0 is read; any further frames of a multi-frame image are ignored.
                comIWICBitmapDecoderIn.GetFrame(0, out IWICBitmapFrameDecode comIWICBitmapFrameDecode).ThrowOnError(true);
                comIWICBitmapFrameDecode.GetSize(out uint width, out uint height).ThrowOnError(true);

                using (MemoryStream memoryStreamOut = new MemoryStream())
                {
                    BFNativeIStreamWrapperCom comIStreamWrapperOut = new BFNativeIStreamWrapperCom(memoryStreamOut);

                    comIWICImagingFactory.CreateStream(out IWICStream comIWICStreamOut).ThrowOnError(true);
                    comIWICStreamOut.InitializeFromIStream(comIStreamWrapperOut);

                    Guid pngGuid = new Guid("{1B7CFAF4-713F-473C-BBCD-6137425FAEAF}");

                    comIWICImagingFactory.CreateEncoder(pngGuid, IntPtr.Zero, out IWICBitmapEncoder comIWICBitmapEncoderOut).ThrowOnError(true);
                    comIWICBitmapEncoderOut.Initialize(comIWICStreamOut, WICBitmapEncoderCacheOption.WICBitmapEncoderNoCache).ThrowOnError(true);

                    comIWICBitmapEncoderOut.CreateNewFrame(out IWICBitmapFrameEncode comIWICBitmapFrameEncodeOut, out IPropertyBag2 comPropertyBag2Out).ThrowOnError(true);

                    Guid pixelFormatBGRA = new Guid("{6fddc324-4e03-4bfe-b185-3d77768dc900}");
                    comIWICBitmapFrameEncodeOut.Initialize(comPropertyBag2Out);
                    // The encoder frame takes the decoded frame's size, so the output keeps the
                    // input's width and height.
                    comIWICBitmapFrameEncodeOut.SetSize(width, height).ThrowOnError(true);
                    comIWICBitmapFrameEncodeOut.SetPixelFormat(ref pixelFormatBGRA).ThrowOnError(true);
                    comIWICBitmapFrameEncodeOut.WriteSource(comIWICBitmapFrameDecode, IntPtr.Zero).ThrowOnError(true);

                    // Both commits complete the encoded output in memoryStreamOut. The frame is
                    // committed before the encoder, and only after both does the stream hold the
                    // whole image that is loaded below.
                    comIWICBitmapFrameEncodeOut.Commit().ThrowOnError(true);
                    comIWICBitmapEncoderOut.Commit().ThrowOnError(true);

                    return BFImage.LoadBitmapTHROWS(memoryStreamOut, true);
                }
            }
            catch (Exception ex)
            {
                BFLog.Write(ex, BFLogModeEnum.WriteAll, BFLogLevelEnum.Error, nameof(LoadImageWithWicTHROWS));
                throw new Exception("Failed to call LoadImageFallbackTHROWS.");
            }
            finally
            {
                if (dataInPin.IsAllocated) { dataInPin.Free(); }
            }
        }
    }
}
