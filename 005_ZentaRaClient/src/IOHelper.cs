using System.Linq;
using System.IO;

namespace ZentaRa.Client
{
    /// <summary>
    /// Class IOHelper for reading and writing stream of data of any length using the logic in C#
    /// </summary>
    public static class IOHelper
    {
        //BasePath gives weird output on exe. But in every platform necessary it is empty. first time it captures so we can give it a static readonly
        public static readonly string BasePath = string.Empty;

        /// <summary>
        /// Method GetStream from string
        /// </summary>
        /// <param name="stringData">The string data to pass</param>
        /// <returns>System.IO.Stream</returns>
        public static Stream GetStream(string stringData)
        {
            // Written with the writer's default encoding; the writer is left undisposed on
            // purpose, since disposing it would also close the returned stream.
            MemoryStream stream = new MemoryStream();
            StreamWriter writer = new StreamWriter(stream);
            writer.Write(stringData);
            writer.Flush();
            // Rewind so the caller reads from the start; without it the stream would read as
            // empty.
            stream.Position = 0;
            return stream;
            }

        /// <summary>
        /// Reads data from a stream until the end is reached. The
        /// data is returned as a string
        /// </summary>
        /// <param name="inputStream">System.IO.Stream, the stream to get the string from</param>
        /// <returns>A System string converted from the System.IO.Stream</returns>
        public static string GetString (Stream inputStream) 
        {
            // Disposing the reader closes the input stream too, so the caller cannot use it
            // afterwards.
            using (StreamReader reader = new StreamReader(inputStream)) 
            {
                return reader.ReadToEnd();
            }
        }
        
        /// <summary>
        /// Method WriteStream calls the given stream to write into the stream the given data
        /// </summary>
        /// <param name="inputStream">System.IO.Stream, the stream to write</param>
        /// <param name="dataBytes">the data bytes to write on the stream</param>
        public static void WriteStream(Stream inputStream, ref byte[] dataBytes)
        {
            // The stream passed in is disposed after the write, so it cannot be written to again
            // by the caller.
            using(Stream streamWriter = inputStream) {
                streamWriter.Write (dataBytes, 0, dataBytes.Length);
            }
        }

    }
}
