using System;

namespace Raven.ScannerDiesel.Core
{
    /// <summary>
    /// A first-in first-out queue of bytes that collects the pages of an oscilloscope capture.
    /// </summary>
    public class ByteQueue
    {
        private byte[] dados = new byte[4096];
        private int inicio;

        public int Length { get; private set; }

        public void Enqueue(byte[] Origem, int Offset, int Count)
        {
            if (inicio + Length + Count > dados.Length)
            {
                var novo = new byte[Math.Max(dados.Length, (Length + Count) * 2)];
                Array.Copy(dados, inicio, novo, 0, Length);
                dados = novo;
                inicio = 0;
            }

            Array.Copy(Origem, Offset, dados, inicio + Length, Count);
            Length += Count;
        }

        /// <summary>
        /// Returns how many bytes were copied: Count, or fewer when the queue holds less.
        /// </summary>
        public int Dequeue(byte[] Destino, int Offset, int Count)
        {
            Count = Math.Min(Count, Length);
            Array.Copy(dados, inicio, Destino, Offset, Count);
            inicio += Count;
            Length -= Count;
            if (Length == 0)
                inicio = 0;
            return Count;
        }

        public void Clear()
        {
            inicio = 0;
            Length = 0;
        }
    }
}
