using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Common.Entities.Parser
{
    /// <summary>
    /// Counts how many times a section appears; XML uses the short names S and Q.
    /// </summary>
    [Serializable()]
    public class ERPRecordSummary
    {
        public ERPRecordSummary()
        {
            Seccion = String.Empty;
            Ocurrencias = 0;
        }

        /// <summary>
        /// Obtiene o emite la sección a la que pertenece el resumen del registro.
        /// </summary>
        [XmlAttribute("S")]
        public String Seccion { get; set; }

        /// <summary>
        /// Obtiene o emite las veces que el registro ha ocurrido.
        /// </summary>
        [XmlAttribute("Q")]
        public Int32 Ocurrencias { get; set; }


        /// <summary>
        /// Starts at 1 because it is created when the first occurrence is seen.
        /// </summary>
        public ERPRecordSummary(String seccion)
        {
            Seccion = seccion;
            Ocurrencias = 1;
        }
    }

    /// <summary>
    /// Representa el resumen de registros procesados.
    /// </summary>
    [Serializable()]
    public class ERPRecordsSummary : List<ERPRecordSummary>
    {
        /// <summary>
        /// Hides List.Add: increments the count of an existing section, with a case-sensitive
        /// match, or adds the section with a count of 1. This keeps one entry per section.
        /// </summary>
        internal void Add(String seccion)
        {
            Boolean e = false;
            foreach (ERPRecordSummary reg in this)
                if (reg.Seccion == seccion)
                {
                    reg.Ocurrencias++;
                    e = true;
                    break;
                }
            if (!e)
                base.Add(new ERPRecordSummary(seccion));
        }

    }
}
