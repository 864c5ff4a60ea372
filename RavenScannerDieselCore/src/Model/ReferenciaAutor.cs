/*
 * A plain data holder with an int Serial and ten auto-implemented string properties. They have no
 * validation and no change notification, and each string is null until it is set.
 */
namespace Raven.ScannerDiesel.Core.Model
{
    public class ReferenciaAutor
    {
        public int Serial { get; set; }

        public string Nome { get; set; }

        public string Empresa { get; set; }

        public string Site { get; set; }

        public string Foto { get; set; }

        public string Marca { get; set; }

        public string Modelo { get; set; }

        public string Ano { get; set; }

        public string Descricao { get; set; }

        public string Sensor { get; set; }

        public string Outros { get; set; }
    }
}
