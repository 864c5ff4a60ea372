/*
 * Marks a class with command strings; it can be applied several times, each use storing one string
 * in Comando.
 */
using System;

namespace Raven.ScannerDiesel.Core.Presenter.Testes.Avancado
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple =true)]
    public class ComandoAjusteAttribute : Attribute
    {
        public string Comando { get; private set; }

        public ComandoAjusteAttribute(string Comando)
        {
            this.Comando = Comando;
        }
    }
}
