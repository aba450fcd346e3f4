// Stand-in for zlib.NET's ZOutputStream (namespace zlib): a writer that deflates what is written to it
// into zlib data (RFC 1950) when made with a level, or inflates zlib data written to it when made without
// one; Close finishes the data and closes the wrapped stream. The work is done by System.IO.Compression.ZLibStream.
using System;
using System.IO;
using System.IO.Compression;

namespace zlib
{
    public class ZOutputStream : Stream
    {
        private Stream mOut;
        private ZLibStream mDeflater;
        private MemoryStream mPending;
        private bool mClosed;

        /// <summary>
        /// Inflating writer: the zlib data written is decoded to the wrapped stream on Close.
        /// </summary>
        public ZOutputStream(Stream out_Renamed)
        {
            mOut = out_Renamed;
            mPending = new MemoryStream();
        }

        /// <summary>
        /// Deflating writer at the zlib level 0..9 (-1 the default level).
        /// </summary>
        public ZOutputStream(Stream out_Renamed, int level)
        {
            mOut = out_Renamed;
            mDeflater = new ZLibStream(out_Renamed, ToCompressionLevel(level), true);
        }

        private static CompressionLevel ToCompressionLevel(int level)
        {
            if (level == zlibConst.Z_NO_COMPRESSION)
                return CompressionLevel.NoCompression;
            if (level == zlibConst.Z_DEFAULT_COMPRESSION)
                return CompressionLevel.Optimal;
            if (level < 0 || level > zlibConst.Z_BEST_COMPRESSION)
                throw new ZStreamException("bad compression level " + level);
            if (level <= 5)
                return CompressionLevel.Fastest;
            if (level < zlibConst.Z_BEST_COMPRESSION)
                return CompressionLevel.Optimal;
            return CompressionLevel.SmallestSize;
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            if (mClosed)
                throw new ObjectDisposedException("ZOutputStream");
            if (mDeflater != null)
                mDeflater.Write(buffer, offset, count);
            else
                mPending.Write(buffer, offset, count);
        }

        public override void Flush()
        {
            if (!mClosed)
                mOut.Flush();
        }

        /// <summary>
        /// Writes the end of the zlib data (deflating) or the decoded bytes (inflating) to the wrapped stream.
        /// </summary>
        private void Finish()
        {
            if (mDeflater != null)
            {
                mDeflater.Dispose();
                mDeflater = null;
            }
            else if (mPending != null)
            {
                mPending.Position = 0;
                try
                {
                    using (ZLibStream inflater = new ZLibStream(mPending, CompressionMode.Decompress, true))
                    {
                        inflater.CopyTo(mOut);
                    }
                }
                catch (InvalidDataException ex)
                {
                    throw new ZStreamException("inflating: " + ex.Message);
                }
                finally
                {
                    mPending = null;
                }
            }
            mOut.Flush();
        }

        public override void Close()
        {
            if (mClosed)
                return;
            try
            {
                Finish();
            }
            finally
            {
                mClosed = true;
                mOut.Close();
                base.Close();
            }
        }

        public override bool CanRead { get { return false; } }
        public override bool CanSeek { get { return false; } }
        public override bool CanWrite { get { return !mClosed; } }
        public override long Length { get { throw new NotSupportedException(); } }
        public override long Position { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        public override int Read(byte[] buffer, int offset, int count) { throw new NotSupportedException(); }
        public override long Seek(long offset, SeekOrigin origin) { throw new NotSupportedException(); }
        public override void SetLength(long value) { throw new NotSupportedException(); }
    }
}
