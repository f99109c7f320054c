/*
 * Loads the field schema (CamposSUNAT) for a document type from an XML file, following the same
 * steps as MapManager but with schema config keys. GetSchemeContent resolves the directory key and
 * picks the file-name key by type. It verifies that both paths exist and reads the file, and
 * GetScheme deserializes the text. Nothing is cached, so every call rereads configuration and
 * disk.
 */
using System;
using System.Configuration;
using System.IO;
using Common;
using static Common.Constantes;
using Common.Entities.Esquema;
using Common.Support;
using Garreren.FEPE.PreSC.Exceptions;
using Garreren.FEPE.PreSC.Interface;

namespace Garreren.FEPE.PreSC.Core
{
    public class SchemeManager: ISchemeManager
    {
        public CamposSUNAT GetScheme(ESQUEMAS schemeType)
        {
            return (CamposSUNAT) ClassSerializer.UnSerialize(GetSchemeContent(schemeType), typeof (CamposSUNAT) );
        }

        private string GetSchemeContent(ESQUEMAS schemeType)
        {
            var path = GetDirectoryPath();

            var nameFile = GetFileName(schemeType);

            // Path.Combine joins the directory with the configured name; a rooted file name would
            // replace the directory entirely.
            var pathFile = Path.Combine(path, nameFile);

            if(!File.Exists(pathFile))
                throw new ConfigurationErrorsException(string.Format("No se encontró el archivo en la ruta configurada ({0}) ", pathFile));

            return UtilsStrings.ReadFileContent(pathFile);
        }

        private string GetFileName(ESQUEMAS schemeType)
        {
            string fileName;
            // These are the SCHEMA_NAME keys rather than MapManager's MAP_NAME keys, so the map
            // and schema files for one type are configured separately.
            switch (schemeType)
            {
                case ESQUEMAS.FACTURA_BOLETA:
                    fileName = ConfigUtils.GetConfigKeyValue(Constantes.PRESC_KEY_SCHEMA_NAME_INVOICE);
                    break;
                case ESQUEMAS.NOTAS:
                    fileName = ConfigUtils.GetConfigKeyValue(Constantes.PRESC_KEY_SCHEMA_NAME_NOTES);
                    break;
                case ESQUEMAS.COMPROBANTE_RETENCION:
                    fileName = ConfigUtils.GetConfigKeyValue(Constantes.PRESC_KEY_SCHEMA_NAME_RETENTIONS);
                    break;
                case ESQUEMAS.COMPROBANTE_PERCEPCION:
                    fileName = ConfigUtils.GetConfigKeyValue(Constantes.PRESC_KEY_SCHEMA_NAME_PERCEPTIONS);
                    break;
                case ESQUEMAS.GUIA_DE_REMISION:
                    fileName = ConfigUtils.GetConfigKeyValue(Constantes.PRESC_KEY_SCHEMA_NAME_DESPATCHADVICE);
                    break;
                default:
                    throw new ArgumentOutOfRangeException("Tipo de esquema para el comprobante no determinado");
            }

            return fileName;
        }

        private string GetDirectoryPath()
        {
            var path = ConfigUtils.GetConfigKeyValue(Constantes.PRESC_KEY_DIRECTORY_SCHEMA);

            // The directory is checked before any file-name lookup, so an unknown type combined
            // with a bad directory reports the directory first.
            if (!Directory.Exists(path))
                throw new ConfigurationErrorsException(string.Format("No se encontró la ruta para  llave configurada ({0}) ", path));

            return path;
        }
    }
}
