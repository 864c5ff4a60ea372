/*
 * Plain list of Leitura items tagged with a group name, unlike the observable GrupoLeitura.
 */
using System.Collections.Generic;

namespace Raven.ScannerDiesel.Core.Model
{
    public class GrupoLeiturasFF : List<Leitura>
    {
        public string Grupo { get; set; }

        public GrupoLeiturasFF(string Grupo, IEnumerable<Leitura> Items)
            : base(Items)
        {
            this.Grupo = Grupo;
        }
    }
}
