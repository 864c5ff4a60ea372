/*
 * Marker interface: an IXFView type that adds no members of its own.
 */
namespace Raven.ScannerDiesel.Core.ViewsXF.AtualizacaoLiberacao
{
    public interface IMenuAtualizacaoLiberacaoView : IXFView
    {
    }
}
