/*
 * Groups the error messages found for one schema field (CampoSUNAT) and renders them as a readable
 * report. Messages are wrapped as CampoSUNATErrorData entries, which may carry an item row number.
 * ToString writes a header naming the field's name, section and format, then appends each entry's
 * own line. When no field is set, the header reports a file structure error instead.
 */
using System.Collections.Generic;
using Common;

namespace Common.Entities.Esquema
{
    public class CampoSUNATError
    {
        public CampoSUNAT Campo { get; set; }
        public List<CampoSUNATErrorData> Errores { get; set; }
        public bool TieneErrores { get { return Errores.Count > 0; } }

        public CampoSUNATError()
        {
            Errores = new List<CampoSUNATErrorData>();
        }

        public CampoSUNATError(CampoSUNAT campoSUNAT)
        {
            Campo = campoSUNAT;
            Errores = new List<CampoSUNATErrorData>();
        }

        /// <summary>
        /// Blank or whitespace-only messages are dropped, so an all-blank list leaves TieneErrores
        /// false.
        /// </summary>
        public void AddErrores(List<string> errores)
        {
            foreach (var item in errores)
                if(!string.IsNullOrWhiteSpace(item))
                    Errores.Add(new CampoSUNATErrorData(item));
        }

        /// <summary>
        /// Filters the same way, but each entry keeps the row number, which the entry prints as an
        /// item number.
        /// </summary>
        internal void AddErrores(int renglon, List<string> errores)
        {
            foreach (var item in errores)
                if (!string.IsNullOrWhiteSpace(item))
                    Errores.Add(new CampoSUNATErrorData(item, renglon));
        }

        public override string ToString()
        {
            // With no entries this returns a fixed message rather than an empty string.
            if (TieneErrores)
            {
                string campo = string.Empty;
                if (Campo != null)
                {
                    // The SUNAT format is added as a second bracket only when it is not blank.
                    if(!string.IsNullOrWhiteSpace(Campo.SUNAT_format))
                        campo = string.Format("Error en campo {0} de la sección {1} con formato [{2}] - [{3}]", Campo.Campo, Campo.Seccion, Campo.Format, Campo.SUNAT_format) + Constantes.CSCRLF;
                    else
                        campo = string.Format("Error en campo {0} de la sección {1} con formato [{2}]", Campo.Campo, Campo.Seccion, Campo.Format) + Constantes.CSCRLF;
                }
                else
                    campo = "Error en la estructura del archivo" + Constantes.CSCRLF2;
                foreach (var item in Errores)
                    campo += item;
                return campo;
            }
            else
                return "No se detectaron errores";
        }
    }
}
