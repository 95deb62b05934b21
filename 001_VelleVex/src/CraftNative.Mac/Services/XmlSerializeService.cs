using System.IO;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using CraftNative.Core.Services;

namespace CraftNative.Mac.Services
{
    // Settings files: objects written to and read from XML by their data contracts. The file work does not come back
    // to the caller's thread, so a caller on the main thread may wait for it. A file is replaced whole, so a write cut
    // short when the program ends leaves the last one.
    public class XmlSerializeService : IXmlSerializeService
    {
        public async Task SerializeAsync<T>(string path, T value)
        {
            using (var stream = new MemoryStream())
            {
                new DataContractSerializer(typeof(T)).WriteObject(stream, value);
                var written = path + ".new";
                await File.WriteAllBytesAsync(written, stream.ToArray()).ConfigureAwait(false);
                File.Move(written, path, true);
            }
        }

        public async Task<T> DeserializeAsync<T>(string path)
        {
            using (var stream = new MemoryStream(await File.ReadAllBytesAsync(path).ConfigureAwait(false)))
            {
                return (T)new DataContractSerializer(typeof(T)).ReadObject(stream);
            }
        }
    }
}
