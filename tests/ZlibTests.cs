using System.IO;
using System.Text;
using Xunit;

public class ZlibTests
{
    [Fact]
    public void CompressFile_output_inflates_back_through_zlibUtils()
    {
        string dir = Path.Combine(Path.GetTempPath(), "zlibtests-" + Path.GetRandomFileName());
        Directory.CreateDirectory(dir);
        try
        {
            StringBuilder text = new StringBuilder();
            for (int i = 0; i < 400; i++)
                text.Append("{\"" + i + "\":\"文字 " + (i * 7919 % 1000) + "\"},");
            byte[] plain = Encoding.UTF8.GetBytes(text.ToString());
            string inFile = Path.Combine(dir, "in.json");
            string outFile = Path.Combine(dir, "out.jnz");
            File.WriteAllBytes(inFile, plain);

            GFunction.CompressFile(inFile, outFile);
            byte[] packed = File.ReadAllBytes(outFile);

            Assert.Equal(0x78, packed[0]);
            Assert.True(packed.Length < plain.Length);
            Assert.Equal(plain, zlibUtils.DeCompress(packed, 0, packed.Length));
            Assert.Throws<zlib.ZStreamException>(() => zlibUtils.DeCompress(packed, 0, packed.Length / 2));
        }
        finally
        {
            Directory.Delete(dir, true);
        }
    }
}
