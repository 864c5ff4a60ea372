/*
 * Keyboard alphabet choices with explicit values 1, 2, 3 and 16.
 */
using System;


namespace Raven.ScannerDiesel.Core.ViewsXF.Testes.Avancado.Telas
{
    public enum AlfabetoTeclado
    {
        Decimal = 1,
        Hexadecimal = 2,
        AlfaNumerico = 3,
        Especifico16 = 16
    }

}
