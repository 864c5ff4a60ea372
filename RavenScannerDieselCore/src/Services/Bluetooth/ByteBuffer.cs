namespace Java.Nio
{
    /// <summary>
    /// A binary payload received from the scanner (OSC_Bin*). The handler copies what it needs and
    /// then calls Free, which lets the buffer go.
    /// </summary>
    public class ByteBuffer
    {
        public byte[] Buffer { get; private set; }

        public ByteBuffer(byte[] Buffer)
        {
            this.Buffer = Buffer;
        }

        public void Free()
        {
            Buffer = null;
        }
    }
}
