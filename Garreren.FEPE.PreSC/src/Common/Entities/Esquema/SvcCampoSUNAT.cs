/*
 * Service that loads the field list for a schema type by creating a new SchemeManager on each call
 * and asking it for the scheme.
 */
using Common;
using Common.Entities;
using System.Xml.XPath;
using Common.Entities.Esquema;
using Garreren.FEPE.PreSC.Core;

namespace Common.Entities.Esquema
{
    public class SvcCampoSUNAT
    {
        public CamposSUNAT GetEsquema(Constantes.ESQUEMAS tipoEsquema)
        {
            SchemeManager manager = new SchemeManager();
            return manager.GetScheme(tipoEsquema);
        }
        /// <summary>
        /// Same steps as GetEsquema; the schema type alone selects the field list.
        /// </summary>
        public CamposSUNAT GetEsquema21(Constantes.ESQUEMAS tipoEsquema)
        {
            SchemeManager manager = new SchemeManager();
            return manager.GetScheme(tipoEsquema);
        }
    }
}
