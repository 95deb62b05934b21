using System.IO;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using CraftNative.Core.Services;

namespace CraftNative.Mac.Services
{
    // Settings files: objects written to and read from XML by their data contracts.
    public class XmlSerializeService : IXmlSerializeService
    {
        public async Task SerializeAsync<T>(string path, T value)
        {
            using (var stream = new MemoryStream())
            {
                new DataContractSerializer(typeof(T)).WriteObject(stream, value);
                await File.WriteAllBytesAsync(path, stream.ToArray());
            }
        }

        public async Task<T> DeserializeAsync<T>(string path)
        {
            using (var stream = new MemoryStream(await File.ReadAllBytesAsync(path)))
            {
                return (T)new DataContractSerializer(typeof(T)).ReadObject(stream);
            }
        }
    }
}
