using System.Text;
using Newtonsoft.Json;

namespace NetSystem
{
    /// <summary>
    /// Base of the records the client posts. Checksum is Utils.SuperFastHash of the record's JSON
    /// (Newtonsoft) taken while Checksum is 0, so the receiver can check it the same way.
    /// </summary>
    public class NetRecord
    {
        public uint Checksum { get; set; }

        /// <summary>
        /// Call after the last field change and before the record is serialised for sending.
        /// </summary>
        public void UpdateChecksum()
        {
            Checksum = 0;
            Checksum = Utils.SuperFastHash(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(this)));
        }
    }
}
