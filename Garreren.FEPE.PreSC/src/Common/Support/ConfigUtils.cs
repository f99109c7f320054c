using System.Configuration;

namespace Common.Support
{
    public class ConfigUtils
    {
        /// <summary>
        /// Retorna el valor de la llave segun indique el config
        /// </summary>
        /// <param name="key">llave del valor a consultar</param>
        /// <returns>valor de la llave</returns>
        public static string GetConfigKeyValue(string key)
        {
            // A missing key throws instead of returning null. A key present with an empty value
            // returns an empty string.
            if (ConfigurationManager.AppSettings[key] == null)
                throw new ConfigurationErrorsException(string.Format("No se encontró la llave en el archivo de configuración: {0}", key));

            return ConfigurationManager.AppSettings[key];
        }
    }
}
