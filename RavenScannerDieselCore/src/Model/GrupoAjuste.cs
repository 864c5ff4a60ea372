/*
 * List of Ajuste items that carries the name of the group they were gathered under.
 */
using System.Collections.Generic;

namespace Raven.ScannerDiesel.Core.Model
{
    public class GrupoAjuste : List<Ajuste>
    {
        public string Grupo { get; set; }

        public GrupoAjuste(string Grupo, IEnumerable<Ajuste> Items)
            : base(Items)
        {
            this.Grupo = Grupo;
        }
    }
}
