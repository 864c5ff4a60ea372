/*
 * Declares vehicle-group enums, two [Flags] bit sets, and an interface that exposes a read-only
 * integer Oid.
 */
using System;
using Xpo = DevExpress.Xpo;


namespace Raven.ScannerDiesel.Dados
{
    public enum TipoGrupo { Otto, Diesel }

    [Flags]
    public enum Enumeracao
    {
        Otto = 1,
        Diesel = 2
    }

    /// <summary>
    /// Each value is a distinct power of two, so values combine: Otto|DieselLeve is 3, and all five
    /// together make 31.
    /// </summary>
    [Flags]
    public enum MegaBloco
    {
        Otto = 1,
        DieselLeve = 2,
        DieselPesado = 4,
        Agricola = 8,
        Osciloscopio = 16
    }

    public interface IPrimaryKey
    {
        int Oid { get; }
    }
}
