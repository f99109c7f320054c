/*
 * Contract that returns the field mapping (Mapa) for a schema type.
 */
using Common.Entities.Mapeo;

namespace Garreren.FEPE.PreSC.Interface
{
    public interface IMapManager
    {
        Mapa GetMap(Common.Constantes.ESQUEMAS mapType);
    }
}
