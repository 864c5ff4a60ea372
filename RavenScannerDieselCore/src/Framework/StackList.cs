using System.Collections.Generic;

namespace Raven.ScannerDiesel.Core
{
    /// <summary>
    /// Pilha que também permite remover um item do meio; Peek e Pop devolvem null se vazia.
    /// </summary>
    public class StackList<T> where T : class
    {
        private readonly List<T> itens = new List<T>();

        public int Count => itens.Count;

        public void Push(T item) => itens.Add(item);

        public T Peek() => itens.Count == 0 ? null : itens[itens.Count - 1];

        public T Pop()
        {
            var item = Peek();
            if (item != null)
                itens.RemoveAt(itens.Count - 1);
            return item;
        }

        public bool Remove(T item) => itens.Remove(item);
    }
}
