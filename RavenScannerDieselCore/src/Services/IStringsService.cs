/*
 * Declares text lookup by identifier, optionally with an unknown-identifier flag or format
 * arguments, plus a call that supplies replacement strings.
 */
using System.Collections.Generic;

namespace Raven.ScannerDiesel.Core.Services
{
    public interface IStringsService : IService
    {
        string GetString(string Identificador);

        string GetString(string Identificador, out bool Desconhecido);

        string GetString(string Identificador, params object[] Argumentos);

        void SetOverride(Dictionary<string, string> newStrings);
    }
}
