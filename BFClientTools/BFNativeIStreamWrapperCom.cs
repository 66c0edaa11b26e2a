/*
 * Exposes a .NET Stream to COM code as a write-only IStream. Write passes bytes to the wrapped
 * stream and reports the count. Every other member throws NotSupportedException, so a consumer
 * that reads, seeks or calls Stat fails. The wrapper neither flushes nor disposes the stream.
 */
using System;
using System.IO;
using Marshal = System.Runtime.InteropServices.Marshal;
using System.Runtime.InteropServices.ComTypes;

namespace BFClientTools
{
    public class BFNativeIStreamWrapperCom : IStream
    {
        private readonly Stream stream;

        public BFNativeIStreamWrapperCom(Stream stream) { this.stream = stream; }

        public void Write(byte[] pv, int cb, IntPtr pcbWritten)
        {
            stream.Write(pv, 0, cb);
            // pcbWritten is optional in IStream, so a null pointer means the caller wants no
            // count; cb is reported in full because Stream.Write either writes every byte or
            // throws.
            if (pcbWritten != IntPtr.Zero) { Marshal.WriteInt32(pcbWritten, cb); }
        }

        public void Read(byte[] pv, int cb, IntPtr pcbRead) => throw new NotSupportedException();
        public void Seek(long dlibMove, int dwOrigin, IntPtr plibNewPosition) => throw new NotSupportedException();
        public void SetSize(long libNewSize) => throw new NotSupportedException();
        public void CopyTo(IStream pstm, long cb, IntPtr pcbRead, IntPtr pcbWritten) => throw new NotSupportedException();
        public void Commit(int grfCommitFlags) => throw new NotSupportedException();
        public void Revert() => throw new NotSupportedException();
        public void LockRegion(long libOffset, long cb, int dwLockType) => throw new NotSupportedException();
        public void UnlockRegion(long libOffset, long cb, int dwLockType) => throw new NotSupportedException();
        public void Stat(out STATSTG pstatstg, int grfStatFlag) => throw new NotSupportedException();
        public void Clone(out IStream ppstm) => throw new NotSupportedException();
    }
}
