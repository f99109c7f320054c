/*
 * Contract that returns the list of SUNAT fields for a schema type.
 */
using Common.Entities.Esquema;

namespace Garreren.FEPE.PreSC.Interface
{
    public interface ISchemeManager
    {
        CamposSUNAT GetScheme(Common.Constantes.ESQUEMAS schemeType);
    }
}
