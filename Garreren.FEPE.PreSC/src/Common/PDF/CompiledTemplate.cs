/*
 * Loads a compiled PDF template from an XML file on disk and rebuilds it with the Deserialize
 * extension. GetCompiledTemplate builds the file name from the document type id, cast to the
 * PDF_CDP_SHORT_NAME enum and rendered as its name, with an optional template code in front. The
 * folder depends on that code: with a code it is a subfolder named after the RUC, and without one
 * it is the default folder from Constantes. LoadTemplate reads the text, and any read failure
 * surfaces as PdfTemplateNotFoundException. SerializeMe writes an instance back out with the
 * matching Serialize extension.
 */
using Common.Support;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;

namespace Common.PDF
{
    [DataContract]
    public class CompiledTemplate
    {
        [DataMember]
        public TemplateSet TemplateSet;

        [DataMember]
        public List<ReplaceTag> CamposAReemplazar;

        [DataMember]
        public int LINEAS_DETALLES;

        [DataMember]
        public int LINEAS_SUMARIO;

        [DataMember]
        public bool DATA_EXTRA_EN_DETALLES;

        [DataMember]
        public string[] EMBED_FONT_LIST = new string[]{};

        [DataMember]
        public string FIN_DETALLES;
        
        /// <summary>
        /// Starts the font list and the end-of-details marker as empty rather than null.
        /// </summary>
        public CompiledTemplate() 
        {
            this.EMBED_FONT_LIST = new string[] { };
            this.FIN_DETALLES = string.Empty;
        }

        public CompiledTemplate(TemplateSet ts, List<ReplaceTag> cr)
        {
            this.TemplateSet = ts;
            this.CamposAReemplazar = cr;
        }
        
        public string SerializeMe()
        {
            return this.Serialize<CompiledTemplate>();
        }

        /// <summary>
        /// Example: with codPlantillaPDF "A1" and idTipoComprobante "1", the file is
        /// TEMPLATES_PATH/RUC/A1_&lt;enum name of 1&gt;.xml. Without a code, the file is
        /// TEMPLATES_PATH/&lt;default RUC&gt;/&lt;enum name of 1&gt;.xml. A non-numeric
        /// idTipoComprobante throws FormatException from int.Parse. A number not defined in the
        /// enum is rendered as its digits.
        /// </summary>
        public static CompiledTemplate GetCompiledTemplate(string TEMPLATES_PATH, string RUC, string idTipoComprobante, string codPlantillaPDF)
        {
            CompiledTemplate result = new CompiledTemplate();

            string xmlPlantillaCT = string.Empty;
            if (!string.IsNullOrWhiteSpace(codPlantillaPDF))
            {
                string prefijo = ((Constantes.PDF_CDP_SHORT_NAME)int.Parse(idTipoComprobante)).ToString();
                xmlPlantillaCT = string.Format("{0}_{1}.xml", codPlantillaPDF, prefijo);
            }
            else
                xmlPlantillaCT = string.Format("{0}.xml", ((Constantes.PDF_CDP_SHORT_NAME)int.Parse(idTipoComprobante)).ToString());
                        
            string carpetaEmisor;
            if (!string.IsNullOrWhiteSpace(codPlantillaPDF))
                carpetaEmisor = Path.Combine(TEMPLATES_PATH,  RUC);
            else
                carpetaEmisor = Path.Combine(TEMPLATES_PATH, Constantes.PDF_TEMPLATES_DEFAULT_RUC);      

            string ctxPath = Path.Combine(carpetaEmisor, xmlPlantillaCT);
            string txtCompiledTemplate = LoadTemplate(ctxPath);

            // The object built here replaces the empty one created at the start of the method.
            result = txtCompiledTemplate.Deserialize<CompiledTemplate>();

            return result;
        }

        /// <summary>
        /// Every exception from reading the file, whether a missing file, a bad path or denied
        /// access, is swapped for PdfTemplateNotFoundException naming the path, and the original
        /// exception is dropped.
        /// </summary>
        private static string LoadTemplate(string tmplPath)
        {
            try
            {
                return File.ReadAllText(tmplPath);
            }
            catch
            {
                throw new PdfTemplateNotFoundException("No existe la plantilla " + tmplPath);
            }
        }

    }
}
