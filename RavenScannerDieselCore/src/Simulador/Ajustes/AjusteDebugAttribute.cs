/*
 * Marks a class, through an attribute allowed only on classes, with a fixed name and an optional
 * settable string.
 */
using System;

namespace Raven.ScannerDiesel.Core.Simulador.Ajustes {

    [AttributeUsage(AttributeTargets.Class)]
    public class AjusteDebugAttribute : Attribute {

        public string Nome { get; private set; }

        public AjusteDebugAttribute(string Nome) {
            this.Nome = Nome;
        }

        public string EnumAjuste { get; set; }

    }
}
