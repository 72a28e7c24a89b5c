/*
 * Holds a named byte payload: a name string paired with raw bytes.
 */
namespace JalneTia
{
    public class FileData
    {
        public string Name { get; set; }
        public byte[] Data { get; set; }
    }
}
