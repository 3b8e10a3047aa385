// Stand-in for the QuickLZ compressor: hands on to DeflateStream; NOT the real QuickLZ format, only round trips with itself.
using System.IO;
using System.IO.Compression;

public static class QuickLZ
{
    public static byte[] compress(byte[] source, int level)
    {
        using (MemoryStream output = new MemoryStream())
        {
            using (DeflateStream deflate = new DeflateStream(output, level <= 1 ? CompressionLevel.Fastest : CompressionLevel.Optimal))
            {
                deflate.Write(source, 0, source.Length);
            }
            return output.ToArray();
        }
    }

    public static byte[] decompress(byte[] source)
    {
        using (DeflateStream inflate = new DeflateStream(new MemoryStream(source), CompressionMode.Decompress))
        using (MemoryStream output = new MemoryStream())
        {
            inflate.CopyTo(output);
            return output.ToArray();
        }
    }
}
