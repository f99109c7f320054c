/*
 * Holds one section of a template: its section id, its original HTML (serialized under the name
 * "html") and the rows built from it. The row count is not serialized.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text;

namespace Common.PDF
{
    [DataContract]
    public class TemplatePart
    {
        [DataMember]
        public Constantes.SECCIONES_SUNAT Seccion { get; set; }
        [DataMember(Name = "html")]
        public string SnippetOriginal { get; set; }

        [IgnoreDataMember]
        public int CantidadRenglones { get; set; }
        [DataMember]
        public List<StringBuilder> Renglones { get; set; }

        public TemplatePart() 
        {
            this.Renglones = new List<StringBuilder>();
        }

        /// <summary>
        /// Drops ".html" and then the first five characters, so "xxxx_NAME.html" is parsed as the
        /// enum member NAME. Any name Enum.Parse rejects sets the section to DESCONOCIDA.
        /// </summary>
        internal void SetSeccionFromFileName(string fileName)
        {
            string partName = fileName.Replace(".html", string.Empty).Substring(5); // quito el prefijo q_proveedor_etc
            try
            {
                this.Seccion = (Constantes.SECCIONES_SUNAT)Enum.Parse(typeof(Constantes.SECCIONES_SUNAT), partName);
            }
            catch
            {
                this.Seccion = Constantes.SECCIONES_SUNAT.DESCONOCIDA;
            }
        }
    }
}
