using System.Drawing;
using System.IO;

namespace BFClientTools
{
    public static class BFImage
    {
        /// <summary>
        /// Returns a copy that no longer needs the stream; throws when the stream holds no image.
        /// </summary>
        public static Bitmap LoadBitmapTHROWS(Stream stream, bool rewind)
        {
            if (rewind) { stream.Seek(0, SeekOrigin.Begin); }
            using (Bitmap bitmap = new Bitmap(stream)) { return new Bitmap(bitmap); }
        }
    }
}
