// Stand-in for the host layout library: reads a stream to its end.
using System.IO;

namespace iText.IO.Util {
    public static class StreamUtil {
        public static byte[] InputStreamToArray(Stream stream) {
            MemoryStream output = new MemoryStream();
            stream.CopyTo(output);
            return output.ToArray();
        }
    }
}
