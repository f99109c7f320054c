/*
 * Holds one script for a field and evaluates it in one of two ways. The parameterless EvalJS
 * answers the built-in miscellaneous functions without running JavaScript. EvalJS(dato) inserts a
 * data value into the script and runs it through Common.Support.EvalJS.
 */
using System;
using System.Xml.Serialization;

namespace Common.Entities.Mapeo
{
    [Serializable]
    public class EvalJSFunction
    {
        private string js;
        private bool esMiscelanea = false;

        public string JS
        {
            get { return js; }
            set { js = value; }
        }

        [XmlIgnore]
        public bool EsMiscelanea
        {
            // The result is derived from js alone, from whether it starts with the
            // miscellaneous-function prefix.
            get
            {
                return !string.IsNullOrWhiteSpace(js) && js.StartsWith(Constantes.REGISTRO_USUARIO_FUNCION_MISCELANEA);
            }
            set { esMiscelanea = value; }
        }

        public string EvalJS()
        {
            // This returns a single space, the local date in Constantes.DATE_YYYY_MM_DD format, or
            // the 24-hour time such as "14:05:09". Any other script yields an empty string.
            if (EsMiscelanea)
            {
                if (js == Constantes.FUNCIONES_MISCELANEAS._ESPACIO.ToString())
                    return " ";
                else if (js == Constantes.FUNCIONES_MISCELANEAS._FECHA.ToString())
                    return DateTime.Now.ToString(Constantes.DATE_YYYY_MM_DD);
                else if (js == Constantes.FUNCIONES_MISCELANEAS._HORA.ToString())
                    return DateTime.Now.ToString("HH:mm:ss");
            }
            return string.Empty;
        }

        /// <summary>
        /// Evalua la función de Campo.Funcion.JS
        /// </summary>
        /// <returns>Valor de Campo.Funcion.JS valorada al momento</returns>
        internal string EvalJS(string dato)
        {
            // A blank script passes the data through unchanged.
            if (string.IsNullOrWhiteSpace(js))
                return dato;
            else
            {
                Common.Support.EvalJS oEvalJS = new Common.Support.EvalJS();
                // Every "?" in the script is a placeholder for the escaped data.
                string script = js.Replace("?", EscapeLiteral(dato));
                // The cast requires the script's result to be a string or null.
                return (string)oEvalJS.EvalJScript(script);
            }
        }

        private static string EscapeLiteral(string dato)
        {
            if (dato == null)
                return dato;
            // Backslashes are doubled first, so the backslashes added by later escapes are not
            // doubled again. For example, it's becomes it\'s. U+2028 and U+2029 are escaped
            // because they end a line inside a JavaScript string literal.
            return dato.Replace(@"\", @"\\").Replace("'", @"\'").Replace("\"", "\\\"")
                       .Replace("\r", @"\r").Replace("\n", @"\n")
                       .Replace("\u2028", @"\u2028").Replace("\u2029", @"\u2029");
        }

    }
}
