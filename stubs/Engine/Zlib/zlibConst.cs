// Stand-in for zlib.NET's zlibConst (namespace zlib): the zlib return, flush and level codes.
namespace zlib
{
    public sealed class zlibConst
    {
        public const int Z_NO_COMPRESSION = 0;
        public const int Z_BEST_COMPRESSION = 9;
        public const int Z_DEFAULT_COMPRESSION = -1;

        public const int Z_NO_FLUSH = 0;

        public const int Z_OK = 0;
        public const int Z_STREAM_END = 1;
        public const int Z_STREAM_ERROR = -2;
        public const int Z_DATA_ERROR = -3;
        public const int Z_BUF_ERROR = -5;
    }
}
