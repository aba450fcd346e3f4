// Stand-in for zlib.NET's ZStream (namespace zlib): the inflate side of a zlib stream (RFC 1950),
// driven through next_in/avail_in and next_out/avail_out; the decoding is done by System.IO.Compression.ZLibStream.
using System;
using System.IO;
using System.IO.Compression;

namespace zlib
{
    public sealed class ZStream
    {
        public byte[] next_in;
        public int next_in_index;
        public int avail_in;
        public long total_in;

        public byte[] next_out;
        public int next_out_index;
        public int avail_out;
        public long total_out;

        public string msg;

        private ZLibStream mInflater;
        private bool mEnded;
        private bool mStarved;

        public int inflateInit()
        {
            mInflater = new ZLibStream(new InputReader(this), CompressionMode.Decompress);
            mEnded = false;
            mStarved = false;
            total_in = 0;
            total_out = 0;
            msg = null;
            return zlibConst.Z_OK;
        }

        /// <summary>
        /// Inflates into next_out until avail_out is used up or the input runs out (Z_OK, or Z_BUF_ERROR
        /// when nothing could be produced), the stream ends (Z_STREAM_END) or the data is damaged (Z_DATA_ERROR).
        /// </summary>
        public int inflate(int f)
        {
            if (mInflater == null || next_out == null)
            {
                msg = "stream not initialized";
                return zlibConst.Z_STREAM_ERROR;
            }
            if (mEnded)
            {
                return zlibConst.Z_STREAM_END;
            }
            int produced = 0;
            try
            {
                while (avail_out > 0)
                {
                    int n = mInflater.Read(next_out, next_out_index, avail_out);
                    if (n <= 0)
                    {
                        // The decoder stops either at the end of the zlib data or because next_in ran dry.
                        mEnded = !mStarved;
                        mStarved = false;
                        break;
                    }
                    next_out_index += n;
                    avail_out -= n;
                    total_out += n;
                    produced += n;
                }
            }
            catch (InvalidDataException ex)
            {
                msg = ex.Message;
                return zlibConst.Z_DATA_ERROR;
            }
            if (mEnded)
            {
                return zlibConst.Z_STREAM_END;
            }
            if (produced > 0)
            {
                return zlibConst.Z_OK;
            }
            msg = "buffer error";
            return zlibConst.Z_BUF_ERROR;
        }

        public int inflateEnd()
        {
            if (mInflater != null)
            {
                mInflater.Dispose();
                mInflater = null;
            }
            return zlibConst.Z_OK;
        }

        public void free()
        {
            next_in = null;
            next_out = null;
            msg = null;
        }

        /// <summary>
        /// Hands the compressed bytes from next_in/avail_in to the decoder and advances them.
        /// </summary>
        private sealed class InputReader : Stream
        {
            private readonly ZStream mOwner;

            public InputReader(ZStream owner)
            {
                mOwner = owner;
            }

            public override int Read(byte[] buffer, int offset, int count)
            {
                int n = Math.Min(count, mOwner.avail_in);
                if (n <= 0 || mOwner.next_in == null)
                {
                    mOwner.mStarved = true;
                    return 0;
                }
                Buffer.BlockCopy(mOwner.next_in, mOwner.next_in_index, buffer, offset, n);
                mOwner.next_in_index += n;
                mOwner.avail_in -= n;
                mOwner.total_in += n;
                return n;
            }

            public override bool CanRead { get { return true; } }
            public override bool CanSeek { get { return false; } }
            public override bool CanWrite { get { return false; } }
            public override long Length { get { throw new NotSupportedException(); } }
            public override long Position { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
            public override void Flush() { }
            public override long Seek(long offset, SeekOrigin origin) { throw new NotSupportedException(); }
            public override void SetLength(long value) { throw new NotSupportedException(); }
            public override void Write(byte[] buffer, int offset, int count) { throw new NotSupportedException(); }
        }
    }
}
