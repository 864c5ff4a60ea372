/*
 * Marker interface: an IXFView type that adds no members of its own.
 */
namespace Raven.ScannerDiesel.Core.ViewsXF.Conectar
{
    public interface IConectarView : IXFView
    {
    }
}
