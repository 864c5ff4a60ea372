/*
 * Named set of inclusive integer ranges; Contains reports whether a value falls inside any of
 * them.
 */
namespace Raven.ScannerDiesel.Core.Model
{
    public class Grupo
    {
        private int[][] ranges;

        public string Key { get; private set; }

        public Grupo(int[][] Ranges, string Key)
        {
            ranges = Ranges;
            this.Key = Key;
        }

        public bool Contains(int Valor)
        {
            foreach (int[] c in ranges)
            {
                // Both bounds match. With the range {10, 20}, the values 10 and 20 both return
                // true.
                if (Valor >= c[0] && Valor <= c[1])
                    return true;
            }

            return false;
        }
    }
}
