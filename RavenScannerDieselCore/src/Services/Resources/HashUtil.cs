using System;

namespace Raven.ScannerDiesel.Core
{
    /// <summary>
    /// Stand-in: the hash that hides resource names inside the expansion files is not part of
    /// this code, and no working hash is written for it. Names only ever reach it when an
    /// expansion file is open.
    /// </summary>
    public static class HashUtil
    {
        public static string HashFileName(string Nome)
        {
            throw new NotSupportedException("Os nomes dos recursos dos arquivos de expansão não podem ser calculados aqui.");
        }
    }
}
