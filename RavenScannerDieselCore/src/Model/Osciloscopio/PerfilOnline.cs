/*
 * Mutable data holder for a Serial, name, company and site, with the photo held either as bytes or
 * as a path.
 */
namespace Raven.ScannerDiesel.Core.Model.Osciloscopio
{  
    public class PerfilOnline
    {
        public int Serial { get; set; }
        public string Nome { get; set; }
        public string Empresa { get; set; }
        public string Site { get; set; }
        public byte[] Foto { get; set; }
        public string CaminhoFoto { get; set; }
    }
}
