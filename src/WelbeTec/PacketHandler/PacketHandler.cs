namespace WelbeTec.PacketHandler
{
	public static class PacketHandler
	{
		/// <summary>
		/// Inflates length bytes of zlib data (RFC 1950) from offset; done by zlibUtils.DeCompress, so
		/// an empty input gives null.
		/// </summary>
		public static byte[] DeCompress(byte[] data, int offset, int length)
		{
			return zlibUtils.DeCompress(data, offset, length);
		}
	}
}
