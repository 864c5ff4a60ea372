using System.Buffers;

namespace Java.Nio
{
    /// <summary>
    /// A binary payload received from the scanner (OSC_Bin*). Buffers taken with Allocate come
    /// from a shared pool; Free hands them back once the handler has copied what it needs.
    /// </summary>
    public class ByteBuffer
    {
        private bool pooled;

        public byte[] Buffer { get; private set; }

        public ByteBuffer(byte[] Buffer)
        {
            this.Buffer = Buffer;
        }

        public static ByteBuffer Allocate(int Tamanho)
        {
            return new ByteBuffer(ArrayPool<byte>.Shared.Rent(Tamanho)) { pooled = true };
        }

        public void Free()
        {
            if (pooled && Buffer != null)
                ArrayPool<byte>.Shared.Return(Buffer);
            Buffer = null;
        }
    }
}
