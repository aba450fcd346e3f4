/*
 * Inflates a zlib-compressed slice of a byte array into a new array of exactly the decompressed
 * length. The output buffer starts at len rounded up to a multiple of 256 and grows by that amount
 * after each inflate pass until the stream ends.
 */
using System;

using zlib;

public static class zlibUtils
{
    private const int Z_NO_FLUSH = 0;
    /// <summary>
    /// Z_NO_FLUSH is also compared with inflate's return code, where 0 means progress without
    /// reaching the end.
    /// </summary>
    private const int Z_STREAM_END = 1;

    public static byte[] DeCompress(byte[] b1, int off, int len)
    {
        if (len <= 0)
        {
            // An empty or negative length returns null, not an empty array.
            return null;
        }

        // Rounds up to a multiple of 256: len 300 gives (300+255) & ~255 = 512, and len 256 stays
        // 256.
        int n = (len + 0xff) & (~0xff);
        int size = n;
        byte[] outbuf = new byte[size];
        zlib.ZStream inflator = new zlib.ZStream();
        inflator.inflateInit();
        try
        {
            inflator.next_in = b1;
            inflator.next_in_index = off;
            inflator.avail_in = len;
            while (true)
            {
                inflator.next_out = outbuf;
                // Each pass writes after the bytes already produced, and the buffer was grown by
                // n, so n bytes are free.
                inflator.next_out_index = (int)inflator.total_out;
                inflator.avail_out = n;

                int ereturn = inflator.inflate(Z_NO_FLUSH);
                switch (ereturn)
                {
                    case Z_NO_FLUSH:
                    case Z_STREAM_END:
                        break;
                    default:
                        throw new zlib.ZStreamException("inflating: " + inflator.msg);
                }
                if (ereturn == Z_STREAM_END)
                {
                    break;
                }
                size += n;
                Array.Resize(ref(outbuf), size);
            } // while

            // Trims the buffer to the bytes actually produced.
            Array.Resize(ref(outbuf), (int)inflator.total_out);
            return outbuf;
        }
        finally
        {
            // Runs on both return and throw, so the inflater state is always released.
            inflator.inflateEnd();
            inflator.free();
        }
    }
}
