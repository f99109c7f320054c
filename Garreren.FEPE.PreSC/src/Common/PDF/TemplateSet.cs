/*
 * Holds the template parts for one document type and turns them into filled HTML.
 * CreateTemplateSet loads the parts from a client folder or the default folder, then runs the
 * ClientPath, Logo and RootPath setters, each of which rewrites placeholder comments inside the
 * stored part snippets. The Hash and PDF417Path setters rewrite the stored snippets in the same
 * way. GetCamposReemplazo lists the fields found in every part, ReplaceValues fills them into
 * per-section rows, and FinalReplacement splices those rows into a snippet. The parts must be
 * loaded before any setter runs, because a setter finds no placeholder to replace in a part that
 * is not there yet.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.Serialization;
using System.Text;
using System.Text.RegularExpressions;

namespace Common.PDF
{
    [DataContract]
    public class TemplateSet
    {
        private string clientPath;

        [IgnoreDataMember]
        public string ClientPath
        {
            get { return this.clientPath; }
            // Resolves the images-path placeholder in HTML, HEADER and FOOTER. This works only
            // once, because the placeholder is gone after the first replace.
            set
            {
                this.clientPath = value;
                if (string.IsNullOrWhiteSpace(value))
                {
                    this.SetSnippetOfPart(Constantes.SECCIONES_SUNAT.HTML, this.GetSnippetOfPart(Constantes.SECCIONES_SUNAT.HTML).Replace("<!--##IMAGES.PATH##-->", string.Empty));
                    this.SetSnippetOfPart(Constantes.SECCIONES_SUNAT.HEADER, this.GetSnippetOfPart(Constantes.SECCIONES_SUNAT.HEADER).Replace("<!--##IMAGES.PATH##-->", string.Empty));
                    this.SetSnippetOfPart(Constantes.SECCIONES_SUNAT.FOOTER, this.GetSnippetOfPart(Constantes.SECCIONES_SUNAT.FOOTER).Replace("<!--##IMAGES.PATH##-->", string.Empty));
                }
                else
                {
                    this.SetSnippetOfPart(Constantes.SECCIONES_SUNAT.HTML, this.GetSnippetOfPart(Constantes.SECCIONES_SUNAT.HTML).Replace("<!--##IMAGES.PATH##-->", "file:///" + value));
                    this.SetSnippetOfPart(Constantes.SECCIONES_SUNAT.HEADER, this.GetSnippetOfPart(Constantes.SECCIONES_SUNAT.HEADER).Replace("<!--##IMAGES.PATH##-->", "file:///" + value));
                    this.SetSnippetOfPart(Constantes.SECCIONES_SUNAT.FOOTER, this.GetSnippetOfPart(Constantes.SECCIONES_SUNAT.FOOTER).Replace("<!--##IMAGES.PATH##-->", "file:///" + value));
                }
            }
        }

        /// <summary>
        /// Lookups by section stop at the first part with that section, so if two parts share a
        /// section, only the first is read or written.
        /// </summary>
        [DataMember]
        public List<TemplatePart> Partes { get; set; }

        private string rootPath;

        [IgnoreDataMember]
        public string RootPath
        {
            get { return this.rootPath; }
            set
            {
                this.rootPath = value;
                // With a root path, the JS library placeholder becomes a script tag pointing to
                // PDF_JS_LIB_FILENAME under the root.
                if (string.IsNullOrWhiteSpace(value))
                    this.SetSnippetOfPart(Constantes.SECCIONES_SUNAT.HTML, this.GetSnippetOfPart(Constantes.SECCIONES_SUNAT.HTML).Replace("<!--##HTML.JSLib##-->", string.Empty));
                else
                    this.SetSnippetOfPart(Constantes.SECCIONES_SUNAT.HTML, this.GetSnippetOfPart(Constantes.SECCIONES_SUNAT.HTML).Replace("<!--##HTML.JSLib##-->", "<script src=\"file:///" + value + "/" + Constantes.PDF_JS_LIB_FILENAME + "\" type=\"text/javascript\"></script>"));
            }
        }

        private string logo = string.Empty;
        [DataMember]
        public string Logo
        {
            get { return logo; }
            set 
            {
                // Without a logo file, a heading holding the issuer name tag takes its place; that
                // tag is filled later like any other field.
                if (string.IsNullOrWhiteSpace(value))
                    logo = "<h1><!--##HEADER.EMISOR_RAZON_SOCIAL##--></h1>";
                else
                    logo = "<img border=\"0\" src=\"file:///" + value + "\" />";
                // Only the HEADER part receives the logo; without a HEADER part the Get returns
                // empty and the Set does nothing.
                this.SetSnippetOfPart(Constantes.SECCIONES_SUNAT.HEADER, this.GetSnippetOfPart(Constantes.SECCIONES_SUNAT.HEADER).Replace("<!--##HEADER.LOGO##-->", logo));
            }
        }
        private string hash;

        [IgnoreDataMember]
        public string Hash
        {
            get { return this.hash; }
            set
            {
                this.hash = value;
                // The same hash text goes into both FOOTER and HEADER, wherever either carries the
                // placeholder.
                this.SetSnippetOfPart(Constantes.SECCIONES_SUNAT.FOOTER, this.GetSnippetOfPart(Constantes.SECCIONES_SUNAT.FOOTER).Replace("<!--##CODIGO_BARRAS.HASH##-->", this.hash));
                this.SetSnippetOfPart(Constantes.SECCIONES_SUNAT.HEADER, this.GetSnippetOfPart(Constantes.SECCIONES_SUNAT.HEADER).Replace("<!--##CODIGO_BARRAS.HASH##-->", this.hash));
            }
        }

        private string _PDF417Path;

        [IgnoreDataMember]
        public string PDF417Path
        {
            get { return this._PDF417Path; }
            set
            {
                // Expects base64 PNG data, not a path, and builds a data URI from it; an empty
                // value erases the placeholder.
                this._PDF417Path = string.IsNullOrWhiteSpace(value) ? string.Empty : "data:image/png;base64," + value;
                this.SetSnippetOfPart(Constantes.SECCIONES_SUNAT.FOOTER, this.GetSnippetOfPart(Constantes.SECCIONES_SUNAT.FOOTER).Replace("<!--##CODIGO_BARRAS.CODIGO_BARRAS##-->", this._PDF417Path));
                this.SetSnippetOfPart(Constantes.SECCIONES_SUNAT.HEADER, this.GetSnippetOfPart(Constantes.SECCIONES_SUNAT.HEADER).Replace("<!--##CODIGO_BARRAS.CODIGO_BARRAS##-->", this._PDF417Path));
            }
        }

        public TemplateSet() 
        {
            this.Partes = new List<TemplatePart>();
        }

        /// <summary>
        /// Enum.Parse is case-sensitive and also accepts numeric strings, so "3" returns true even
        /// without a matching named section; null or unknown names land in the catch and give
        /// false.
        /// </summary>
        public bool IsTemplatePart(string partName)
        {
            try
            {
                Constantes.SECCIONES_SUNAT s = (Constantes.SECCIONES_SUNAT)Enum.Parse(typeof(Constantes.SECCIONES_SUNAT), partName);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// idTipoComprobante must parse as an int, or int.Parse throws; a value with no enum name
        /// turns into its digits, which then become the file prefix.
        /// </summary>
        public static TemplateSet CreateTemplateSet(string TEMPLATES_PATH, string RUC, string idTipoComprobante)
        {
            TemplateSet element = new TemplateSet();

            string prefijoTemplates = ((Constantes.PDF_CDP_SHORT_NAME)int.Parse(idTipoComprobante)).ToString();

            string pathDefRUC = Path.Combine(TEMPLATES_PATH, Constantes.PDF_TEMPLATES_DEFAULT_RUC);
            string pathClientRUC = Path.Combine(TEMPLATES_PATH, RUC);
            List<string> filesInDir = new List<string>();
            // The client folder is used only if it holds at least one .html file; otherwise every
            // part comes from the default folder, which must exist or GetFiles throws.
            if (Directory.Exists(pathClientRUC))
                filesInDir = Directory.GetFiles(pathClientRUC, "*.html").ToList<string>();
            if (filesInDir.Count == 0)
                filesInDir = Directory.GetFiles(pathDefRUC, "*.html").ToList<string>();
            // Keeps the files whose name after the last directory separator starts with the document-type
            // prefix. The match is case-sensitive on the prefix but case-insensitive on the file
            // name.
            List<string> fileMatches = filesInDir.Where(file => file.Substring(file.LastIndexOf(Path.DirectorySeparatorChar + prefijoTemplates) + 1).ToUpper().StartsWith(prefijoTemplates)).ToList<string>();

            // "AL" files are shared sections. Each one is added only if no type-specific file ends
            // with the same "_suffix", so type-specific files override shared ones.
            List<string> sharedParts = filesInDir.Where(file => file.Substring(file.LastIndexOf(Path.DirectorySeparatorChar + "AL") + 1).ToUpper().StartsWith("AL")).ToList<string>();
            // Collects the shared files that no type-specific file overrides, so they can be
            // appended after the type-specific ones.
            List<string> sharedPartsToAdd = new List<string>();

            foreach (string sharedPart in sharedParts)
            {
                bool notOverridden = true;
                // The suffix is everything after the last underscore in the full path; for
                // example, a shared file ending "_HEADER.html" is dropped when any type file ends
                // with "HEADER.html". EndsWith is case-sensitive.
                string sectionSuffix = sharedPart.Substring(sharedPart.LastIndexOf('_') + 1);
                foreach (string typePart in fileMatches)
                    if (typePart.EndsWith(sectionSuffix))
                    {
                        notOverridden = false;
                        break;
                    }
                if (notOverridden)
                    sharedPartsToAdd.Add(sharedPart);
            }
            fileMatches.AddRange(sharedPartsToAdd);
            
            
            foreach (string file in fileMatches)
            {
                // Each listed file already carries its folder, so default-folder files load as
                // well. Encoding.Default is the system ANSI code page.
                string fileContent = File.ReadAllText(file, Encoding.Default);
                TemplatePart part = new TemplatePart();
                // The section is taken from the file name alone, so a client file and a default
                // file with the same name give the same section.
                part.SetSeccionFromFileName(Path.GetFileName(file));
                part.SnippetOriginal = fileContent;
                element.Partes.Add(part);
            }

            // Parts must be loaded before these setters run, because each setter rewrites the part
            // snippets.
            if (Directory.Exists(pathClientRUC))
            {
                // ClientPath runs before Logo, so the images path is resolved first; Logo then
                // inserts either an image tag or the issuer-name heading.
                element.ClientPath = pathClientRUC;
                // Takes the first file GetFiles returns whose name starts with "logo", whatever
                // its extension.
                filesInDir = Directory.GetFiles(pathClientRUC, "logo*.*").ToList<string>();
                if (filesInDir.Count > 0)
                    element.Logo = filesInDir[0];
                else
                    element.Logo = string.Empty;
            }
            else
                element.ClientPath = element.Logo = string.Empty;

            // RootPath is the templates root itself, where the script tag expects the PDF JS
            // library file.
            if (Directory.Exists(TEMPLATES_PATH))
                element.RootPath = TEMPLATES_PATH;
            else
                element.RootPath = string.Empty;

            return element;
        }

        /// <summary>
        /// Returns null when no part has the section; ReplaceValues checks for this, and
        /// GetRenglonesSubpart depends on its catch.
        /// </summary>
        public TemplatePart GetPart(Constantes.SECCIONES_SUNAT seccion)
        {
            foreach (TemplatePart t in this.Partes)
                if (t.Seccion == seccion)
                    return t;
            return null;
        }

        public string GetHTMLSnippet()
        {
            return GetSnippetOfPart(Constantes.SECCIONES_SUNAT.HTML);
        }

        /// <summary>
        /// The returned snippet already includes every setter substitution made so far, not the raw
        /// file text.
        /// </summary>
        public string GetSnippetOfPart(Constantes.SECCIONES_SUNAT parteBuscada)
        {
            if (this.Partes == null)
                return string.Empty;
            foreach (TemplatePart tp in this.Partes)
                if (tp.Seccion == parteBuscada)
                    return tp.SnippetOriginal;
            return string.Empty;
        }

        public void SetHTMLSnippet(string value)
        {
            this.SetSnippetOfPart(Constantes.SECCIONES_SUNAT.HTML, value);
        }

        /// <summary>
        /// Does nothing when no part has the section, so setters are harmless for sections a
        /// template lacks.
        /// </summary>
        public void SetSnippetOfPart(Constantes.SECCIONES_SUNAT seccion, string partValue)
        {
            if (this.Partes == null)
                return;
            foreach (TemplatePart tp in this.Partes)
                if (tp.Seccion == seccion)
                {
                    tp.SnippetOriginal = partValue;
                    break;
                }
        }

        /// <summary>
        /// Fields come part by part in Partes order, and TextUtils gets the whole set as well as
        /// the part.
        /// </summary>
        public List<ReplaceTag> GetCamposReemplazo()
        {
            List<ReplaceTag> result = new List<ReplaceTag>();

            foreach (TemplatePart tp in this.Partes)
                result.AddRange(TextUtils.GetListaDeCamposAReemplazar(tp, this));

            return result;
        }

        /// <summary>
        /// Grows the part to one row per value, copying row 0 so its filled values carry over, then
        /// fills row i with value i. Non-J values are HTML-encoded.
        /// </summary>
        public void ReplaceValues(ReplaceTag campo)
        {
            TemplatePart part = GetPart(campo.Seccion);
            if (part != null)
            {
                // For example, a part with 1 row and a field with 3 values gains rows 1 and 2 as
                // copies of row 0, which keep the fields already filled there; a part with no rows
                // starts from its snippet. A field with no values adds nothing.
                if (part.Renglones.Count < campo.Valores.Count)
                {
                    for (int x = part.Renglones.Count; x < campo.Valores.Count; x++)
                        if (part.Renglones.Count == 0)
                            part.Renglones.Add(new StringBuilder(part.SnippetOriginal));
                        else
                            part.Renglones.Add(new StringBuilder(part.Renglones[0].ToString()));
                }
                for (int i = 0; i < campo.Valores.Count; i++)
                {
                    // Passing the value count as topeRenglones makes GetValorFormateado pick value
                    // i rather than repeating value 0.
                    string tmpValor = campo.GetValorFormateado(i, campo.Valores.Count);
                    if (campo.Tipo != "J")
                        tmpValor = WebUtility.HtmlEncode(tmpValor);
                    // For function tags Nombre is "*" plus orden, so the text searched for is that
                    // generated name, not the original template name.
                    TextUtils.ReemplazarValores(part.Renglones[i], campo.Nombre, tmpValor);
                }
            }
        }

        /// <summary>
        /// Keeps the largest value count seen for the section across calls; only the first part
        /// with that section is updated.
        /// </summary>
        public void SetCantidadRenglones(ReplaceTag campo)
        {
            foreach (TemplatePart tp in this.Partes)
                if (tp.Seccion == campo.Seccion)
                {
                    if (tp.CantidadRenglones < campo.Valores.Count)
                        tp.CantidadRenglones = campo.Valores.Count;
                    break;
                }
        }

        /// <summary>
        /// Replaces each section tag with the concatenated rows of that section. ITEMS and FOOTER
        /// tags are left for separate handling.
        /// </summary>
        public string FinalReplacement(string snippetAReemplazar)
        {
            // Each tag found by PDF_TAG_PATTERN is reduced to its bare name by removing the open
            // and close markers.
            MatchCollection matches = Regex.Matches(snippetAReemplazar, Constantes.PDF_TAG_PATTERN);
            foreach (Match mat in matches)
            {
                //remplazo en la seccion html
                string tagName = mat.Value.Replace(Constantes.PDF_TAG_OPEN, "").Replace(Constantes.PDF_TAG_CLOSE, "");
                // ITEMS and FOOTER tags stay in the text, so the caller's later steps can still
                // find them.
                if (tagName == Constantes.SECCIONES_SUNAT.ITEMS.ToString() || tagName == Constantes.SECCIONES_SUNAT.FOOTER.ToString())
                    continue;
                else
                    snippetAReemplazar = snippetAReemplazar.Replace(mat.Value, GetRenglonesSubpart(tagName));
            }
            return snippetAReemplazar;
        }

        /// <summary>
        /// Concatenates the section's rows in order; an unparsable name or a missing part throws
        /// inside the try and yields the empty string.
        /// </summary>
        private string GetRenglonesSubpart(string subParte)
        {
            string final = string.Empty;
            
            try
            {
                // Enum.Parse is case-sensitive, so the tag name must match the section name
                // exactly.
                Constantes.SECCIONES_SUNAT tipoSub = (Constantes.SECCIONES_SUNAT)Enum.Parse(typeof(Constantes.SECCIONES_SUNAT), subParte);
                TemplatePart altaParte = GetPart(tipoSub);
                // A part with no rows yields an empty string, so its tag disappears from the
                // output.
                foreach (StringBuilder sb in altaParte.Renglones)
                    final += sb.ToString();
                return final;
            }
            catch(Exception)
            {
                return final;
            }
        }
    }
}
