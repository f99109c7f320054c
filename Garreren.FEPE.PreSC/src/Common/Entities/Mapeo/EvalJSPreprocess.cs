using System;
using Common.Support;

namespace Common.Entities.Mapeo
{
    /// <summary>
    /// Runs the map's PreprocessJS over a whole input file before the file is parsed.
    /// </summary>
    public class EvalJSPreprocess : EvalJS
    {
        public EvalJSPreprocess()
        {
        }

        public string PreProcess(string JS, string origen)
        {
            if (string.IsNullOrEmpty(JS))
                return origen;
            else
            {
                // Lines may end in CRLF, CR or LF, as in Parse. Empty lines are dropped and each line
                // is trimmed. Every line is written back with "\r\n", so the script sees normalized
                // text in the variable origen.
                string[] lista = origen.Split(new string[] { Constantes.CSCRLF, Constantes.CSCR, Constantes.CSLF }, StringSplitOptions.RemoveEmptyEntries);
                string source = "var origen = '';" + Constantes.CSCRLF;
                foreach(string s in lista)
                {
                    // Only backslashes and single quotes are escaped here. The string is rebuilt
                    // from single-quoted literals, one per line.
                    source += "origen += '" + s.Replace(@"\", @"\\").Replace("'", @"\'").Trim() + @"\r\n';" + Constantes.CSCRLF;
                }
 
                  source += JS;

                  // The result is the value of the last expression in the user script, cast to
                  // string.
                  return (string)this.EvalJScript(source);
            }
        }
    }
}
