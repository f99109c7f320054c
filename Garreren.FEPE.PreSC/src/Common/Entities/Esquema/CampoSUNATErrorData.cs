/*
 * Holds one error message with the local time it was created, an error kind and an optional row
 * number, and formats it as a single line of text.
 */
using System;
using Common;

namespace Common.Entities.Esquema
{
    public class CampoSUNATErrorData
    {
        protected DateTime Fecha { get; set; }
        protected string Error { get; set; }
        protected Constantes.TIPO_ERROR_PARSING Tipo { get; set; }
        protected int Renglon { get; set; }
        public CampoSUNATErrorData()
        {
            // Each constructor stamps the current local time and sets the kind to ERROR; none of
            // them sets another kind.
            Fecha = DateTime.Now;
            Tipo = Constantes.TIPO_ERROR_PARSING.ERROR;
        }

        public CampoSUNATErrorData(string error)
        {
            Fecha = DateTime.Now;
            Error = error;
            Tipo = Constantes.TIPO_ERROR_PARSING.ERROR;
        }

        public CampoSUNATErrorData(string error, int renglon)
        {
            Fecha = DateTime.Now;
            Error = error;
            Renglon = renglon;
            Tipo = Constantes.TIPO_ERROR_PARSING.ERROR;
        }

        public override string ToString()
        {
            // A row of 0 counts as no row, so it prints without an item number; row 7 prints as
            // "Item #007".
            if (Renglon != default(int))
                return " " + Fecha.ToShortDateString() + " " + Fecha.ToLongTimeString() + " [" + Tipo.ToString() + "] Item #" + Renglon.ToString("D3") + ": " + Error
                            + Constantes.CSCRLF;
            return " " + Fecha.ToShortDateString() + " " + Fecha.ToLongTimeString() + " [" + Tipo.ToString() + "]: " + Error
                            + Constantes.CSCRLF;
        }
    }
}
