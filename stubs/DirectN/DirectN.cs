// Stand-in for the DirectN package and Windows' imaging component (WIC): System.Drawing decodes the
// image and encodes the PNG.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace DirectN
{
    public struct HRESULT
    {
        public static readonly HRESULT S_OK = new HRESULT(0), E_FAIL = new HRESULT(unchecked((int)0x80004005));

        public HRESULT(int value) { Value = value; }

        public int Value { get; }

        public void ThrowOnError(bool throwOnError)
        {
            if (throwOnError && Value < 0) { throw new COMException($"HRESULT 0x{Value:X8}", Value); }
        }
    }

    public interface IComObject<out T> : IDisposable
    {
        T Object { get; }
    }

    public class ComObject<T> : IComObject<T>
    {
        public ComObject(object instance) { Object = (T)instance; }

        public T Object { get; }

        /// <summary>
        /// Dispose does nothing here, whereas DirectN's ComObject releases the wrapped COM object.
        /// </summary>
        public void Dispose() { }
    }

    public enum WICDecodeOptions { WICDecodeMetadataCacheOnDemand }

    public enum WICBitmapEncoderCacheOption { WICBitmapEncoderNoCache = 2 }

    public interface IPropertyBag2 { }

    public interface IWICImagingFactory
    {
        HRESULT CreateStream(out IWICStream ppIWICStream);
        HRESULT CreateDecoderFromStream(IWICStream pIStream, IntPtr pguidVendor, WICDecodeOptions metadataOptions, out IWICBitmapDecoder ppIDecoder);
        HRESULT CreateEncoder(Guid guidContainerFormat, IntPtr pguidVendor, out IWICBitmapEncoder ppIEncoder);
    }

    public interface IWICStream
    {
        HRESULT InitializeFromMemory(byte[] pbBuffer, int cbBufferSize);
        HRESULT InitializeFromIStream(IStream pIStream);
    }

    public interface IWICBitmapDecoder
    {
        HRESULT GetFrame(uint index, out IWICBitmapFrameDecode ppIBitmapFrame);
    }

    public interface IWICBitmapFrameDecode
    {
        HRESULT GetSize(out uint puiWidth, out uint puiHeight);
    }

    public interface IWICBitmapEncoder
    {
        HRESULT Initialize(IWICStream pIStream, WICBitmapEncoderCacheOption cacheOption);
        HRESULT CreateNewFrame(out IWICBitmapFrameEncode ppIFrameEncode, out IPropertyBag2 ppIEncoderOptions);
        HRESULT Commit();
    }

    public interface IWICBitmapFrameEncode
    {
        HRESULT Initialize(IPropertyBag2 pIEncoderOptions);
        HRESULT SetSize(uint uiWidth, uint uiHeight);
        HRESULT SetPixelFormat(ref Guid pPixelFormat);
        HRESULT WriteSource(IWICBitmapFrameDecode pIBitmapSource, IntPtr prc);
        HRESULT Commit();
    }

    public class WicImagingFactory : IWICImagingFactory
    {
        public HRESULT CreateStream(out IWICStream ppIWICStream)
        {
            ppIWICStream = new WicObject();
            return HRESULT.S_OK;
        }

        public HRESULT CreateDecoderFromStream(IWICStream pIStream, IntPtr pguidVendor, WICDecodeOptions metadataOptions, out IWICBitmapDecoder ppIDecoder)
        {
            ppIDecoder = null;
            try
            {
                // GDI+ reads from the stream for as long as the bitmap lives, so it stays open.
                ppIDecoder = new WicObject { bitmap = new Bitmap(new MemoryStream(((WicObject)pIStream).data)) };
                return HRESULT.S_OK;
            }
            catch (ArgumentException)
            {
                return HRESULT.E_FAIL;
            }
        }

        public HRESULT CreateEncoder(Guid guidContainerFormat, IntPtr pguidVendor, out IWICBitmapEncoder ppIEncoder)
        {
            ppIEncoder = guidContainerFormat == new Guid("1B7CFAF4-713F-473C-BBCD-6137425FAEAF") ? new WicObject() : null;
            return ppIEncoder is null ? HRESULT.E_FAIL : HRESULT.S_OK;
        }
    }

    /// <summary>
    /// A stream, a decoder and its frame, an encoder or a frame to encode, after what made it.
    /// </summary>
    internal class WicObject : IWICStream, IWICBitmapDecoder, IWICBitmapFrameDecode, IWICBitmapEncoder, IWICBitmapFrameEncode
    {
        internal byte[] data;
        internal Bitmap bitmap;
        private IStream target;
        private WicObject encoder;
        private Size size;

        public HRESULT InitializeFromMemory(byte[] pbBuffer, int cbBufferSize)
        {
            // cbBufferSize is ignored and the whole array is decoded; WIC limits the stream to
            // that many bytes.
            data = pbBuffer;
            return HRESULT.S_OK;
        }

        public HRESULT InitializeFromIStream(IStream pIStream)
        {
            target = pIStream;
            return HRESULT.S_OK;
        }

        public HRESULT GetFrame(uint index, out IWICBitmapFrameDecode ppIBitmapFrame)
        {
            // index is ignored, so every index returns the same frame; WIC fails for an index past
            // the last frame.
            ppIBitmapFrame = this;
            return HRESULT.S_OK;
        }

        public HRESULT GetSize(out uint puiWidth, out uint puiHeight)
        {
            puiWidth = (uint)bitmap.Width;
            puiHeight = (uint)bitmap.Height;
            return HRESULT.S_OK;
        }

        public HRESULT Initialize(IWICStream pIStream, WICBitmapEncoderCacheOption cacheOption)
        {
            target = ((WicObject)pIStream).target;
            return HRESULT.S_OK;
        }

        public HRESULT CreateNewFrame(out IWICBitmapFrameEncode ppIFrameEncode, out IPropertyBag2 ppIEncoderOptions)
        {
            ppIFrameEncode = new WicObject { encoder = this };
            ppIEncoderOptions = null;
            return HRESULT.S_OK;
        }

        public HRESULT Initialize(IPropertyBag2 pIEncoderOptions) => HRESULT.S_OK;

        public HRESULT SetSize(uint uiWidth, uint uiHeight)
        {
            size = new Size((int)uiWidth, (int)uiHeight);
            return HRESULT.S_OK;
        }

        /// <summary>
        /// Any other pixel format fails here; WIC's frame encoder instead writes the closest format
        /// it supports back into the ref argument and succeeds.
        /// </summary>
        public HRESULT SetPixelFormat(ref Guid pPixelFormat) => pPixelFormat == new Guid("6fddc324-4e03-4bfe-b185-3d77768dc900") ? HRESULT.S_OK : HRESULT.E_FAIL;

        public HRESULT WriteSource(IWICBitmapFrameDecode pIBitmapSource, IntPtr prc)
        {
            // prc is ignored here; WIC copies only that rectangle of the source when prc is not
            // null.
            bitmap = new Bitmap(((WicObject)pIBitmapSource).bitmap, size);
            return HRESULT.S_OK;
        }

        /// <summary>
        /// A frame hands its pixels to its encoder; the encoder writes them as PNG to its stream.
        /// </summary>
        public HRESULT Commit()
        {
            if (encoder != null)
            {
                encoder.bitmap = bitmap;
                return HRESULT.S_OK;
            }
            if (bitmap is null) { return HRESULT.E_FAIL; }
            using (MemoryStream png = new MemoryStream())
            {
                bitmap.Save(png, ImageFormat.Png);
                target.Write(png.ToArray(), (int)png.Length, IntPtr.Zero);
            }
            return HRESULT.S_OK;
        }
    }
}
