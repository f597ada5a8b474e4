namespace SeldeLor
{
    /// <summary>
    /// One biometric template read from the chip: its header and its data, both copied out of the
    /// native library.
    /// </summary>
    public class BiometricTemplate
    {
        public byte[] Header { get; private set; }

        public byte[] Data { get; private set; }

        public BiometricTemplate(byte[] header, byte[] data)
        {
            Header = header;
            Data = data;
        }
    }
}
