// Stand-in for zlib.NET's ZStreamException (namespace zlib): the error a failed zlib call raises.
using System.IO;

namespace zlib
{
    public class ZStreamException : IOException
    {
        public ZStreamException()
        {
        }

        public ZStreamException(string s) : base(s)
        {
        }
    }
}
