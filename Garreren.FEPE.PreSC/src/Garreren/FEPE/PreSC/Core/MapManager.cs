/*
 * Loads a field-mapping definition (Mapa) for a document type from an XML file on disk.
 * GetMapContent joins the directory from one config key with a file name that GetFileName picks
 * from a per-type config key. It checks that both exist and reads the file, and GetMap
 * deserializes the text. Each call reads configuration and disk anew, since nothing is cached.
 */
using System.Configuration;
using System.IO;
using Common;
using static Common.Constantes;
using Common.Entities.Esquema;
using Common.Entities.Mapeo;
using Common.Support;
using Garreren.FEPE.PreSC.Exceptions;
using Garreren.FEPE.PreSC.Interface;

namespace Garreren.FEPE.PreSC.Core
{
    public class MapManager:IMapManager
    {
      public Mapa GetMap(ESQUEMAS mapType)
      {
          return (Mapa)ClassSerializer.UnSerialize(GetMapContent(mapType), typeof(Mapa));
      }
   
      protected string GetMapContent(ESQUEMAS mapType)
      {
          var path = GetDirectoryPath();

          var nameFile = GetFileName(mapType);

          var pathFile = Path.Combine(path, nameFile);

          // A directory that exists but lacks the named file fails here, and the message gives the
          // full combined path.
          if(!File.Exists(pathFile))
              throw new ConfigurationErrorsException(string.Format("No se encontró el archivo en la ruta configurada ({0}) ", pathFile));

          return UtilsStrings.ReadFileContent(pathFile);
      }

        protected string GetFileName(ESQUEMAS mapType)
        {
            string fileName;
            // Each of the five supported ESQUEMAS values maps to its own config key holding a file
            // name; any other value throws.
            switch (mapType)
            {
                case ESQUEMAS.FACTURA_BOLETA:
                    fileName = ConfigUtils.GetConfigKeyValue(Constantes.PRESC_KEY_MAP_NAME_INVOICE);
                    break;
                case ESQUEMAS.NOTAS:
                    fileName = ConfigUtils.GetConfigKeyValue(Constantes.PRESC_KEY_MAP_NAME_NOTES);
                    break;
                case ESQUEMAS.COMPROBANTE_RETENCION:
                    fileName = ConfigUtils.GetConfigKeyValue(Constantes.PRESC_KEY_MAP_NAME_RETENTIONS);
                    break;
                case ESQUEMAS.COMPROBANTE_PERCEPCION:
                    fileName = ConfigUtils.GetConfigKeyValue(Constantes.PRESC_KEY_MAP_NAME_PERCEPTIONS);
                    break;
                case ESQUEMAS.GUIA_DE_REMISION:
                    fileName = ConfigUtils.GetConfigKeyValue(Constantes.PRESC_KEY_MAP_NAME_DESPATCHADVICE);
                    break;
                default:
                    throw new System.ArgumentOutOfRangeException("Tipo de mapa para el comprobante no determinado");
            }

            return fileName;
        }

        protected string GetDirectoryPath()
        {
          var path = ConfigUtils.GetConfigKeyValue(Constantes.PRESC_KEY_DIRECTORY_MAP);

          // This runs before the file name is resolved, so a bad directory setting is reported
          // even when the type is valid.
          if(!Directory.Exists(path))
              throw new ConfigurationErrorsException(string.Format("No se encontró la ruta para  llave configurada ({0}) " , path));

          return path;
        }
    }
}
