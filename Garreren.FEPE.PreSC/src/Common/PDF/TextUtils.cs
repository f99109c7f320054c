/*
 * Text helpers for PDF templates. They extract replaceable tags from a part's HTML and turn them
 * into ReplaceTag objects, rewriting the HTML to the normalized names. They replace label comments
 * with translations picked by a language column, look up titles the same way, and substitute
 * values into row builders.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

namespace Common.PDF
{
    public class TextUtils
    {
        /// <summary>
        /// Order numbers start at the snippet length and rise by one per accepted tag. Tags that
        /// name another template part are skipped, and so are "&lt;!--@@" comments.
        /// </summary>
        public static List<ReplaceTag> GetListaDeCamposAReemplazar(TemplatePart parte, TemplateSet partes)
        {
            string template = parte.SnippetOriginal;
            int orden = template.Length;
            
            List<ReplaceTag> final = new List<ReplaceTag>();
            MatchCollection matches = Regex.Matches(template, Constantes.PDF_TAG_PATTERN);
            bool modificarTagsPlantilla = false;
            foreach (Match m in matches)
            {
                string tipoDato = "S";
                string nombreTag = m.Value.Replace(Constantes.PDF_TAG_OPEN, "").Replace(Constantes.PDF_TAG_CLOSE, "");
                if (partes.IsTemplatePart(nombreTag))
                    continue;
                if (nombreTag.StartsWith("<!--@@"))
                {
                    // es un comentario no lo proceso
                    continue;
                }

                modificarTagsPlantilla = true;
                // A trailing type suffix like "NAME[$]" gives type "$" (the character before the
                // last) and name "NAME" (the last three characters dropped). The HTML is rewritten
                // without the suffix.
                if (nombreTag.EndsWith("]"))
                {// asigno el tipo de dato
                    tipoDato = nombreTag.Substring(nombreTag.Length - 2, 1);
                    nombreTag = nombreTag.Substring(0, nombreTag.Length - 3);
                    template = template.Replace(m.Value, TextUtils.PonerTags(nombreTag));
                    modificarTagsPlantilla = true;
                }

                ReplaceTag indice = new ReplaceTag(nombreTag, parte.Seccion, tipoDato, orden++);
                final.Add(indice);
                // Function tags get a "*" plus order name, and the HTML tag is renamed to match so
                // later substitution finds it.
                if (nombreTag != indice.Nombre)
                    template = template.Replace(m.Value, Constantes.PDF_TAG_OPEN + indice.Nombre + Constantes.PDF_TAG_CLOSE);
            }
            // The part's HTML is replaced only when at least one tag was processed.
            if (modificarTagsPlantilla)
                parte.SnippetOriginal = template;
            return final;
        }
        
        public static string PonerTags(string variable)
        {
            return Constantes.PDF_TAG_OPEN + variable + Constantes.PDF_TAG_CLOSE;
        }

        public static string PonerTags(Constantes.SECCIONES_SUNAT seccion)
        {
            return Constantes.PDF_TAG_OPEN + seccion.ToString() + Constantes.PDF_TAG_CLOSE;
        }

        /// <summary>
        /// Matches that do not open with PDF_TAG_OPEN are labels written as "&lt;!--label--&gt;".
        /// Each translation row is "label,text0,text1,…". The first row starting with the label
        /// wins, and codIdioma indexes the split row, where index 0 is the label itself. Example:
        /// row "TOTAL,Total,Total amount" with codIdioma 2 gives "Total amount".
        /// </summary>
        public static void ReemplazarLabels(ref string template, List<string> tablaTraduccion, int codIdioma)
        {
            MatchCollection matches = Regex.Matches(template, Constantes.PDF_TAG_PATTERN);

            foreach (Match m in matches)
            {
                if (m.Value.StartsWith(Constantes.PDF_TAG_OPEN))
                    // es un tag, no un label
                    continue;

                string label = m.Value.Replace("<!--", string.Empty).Replace("-->", string.Empty);
                foreach (string trad in tablaTraduccion)
                    if (trad.StartsWith(label))
                    {
                        string[] etiquetas = trad.Split(new char[] {','});
                        template = template.Replace(m.Value, etiquetas[codIdioma]);
                        break;
                    }
            }
        }

        /// <summary>
        /// Uses the same row format and indexing as ReemplazarLabels, keyed by the document code.
        /// Returns empty when no row starts with it.
        /// </summary>
        public static string GetTituloByTipo(List<string> diccionarioTraductor, string codComp, int codIdioma)
        {
            foreach (string diccionario in diccionarioTraductor)
            {
                if (diccionario.StartsWith(codComp))
                {
                    string[] etiquetas = diccionario.Split(new char[] {','});
                    return etiquetas[codIdioma];
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Replaces every occurrence of the wrapped field name in the builder.
        /// </summary>
        internal static void ReemplazarValores(StringBuilder snippet, string nombreCampo, string valor)
        {
            snippet.Replace(PonerTags(nombreCampo), valor);
        }
    }
}
