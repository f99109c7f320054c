using Garreren.FEPE.PreSC.Entities.PlanoStandard.Elements;

namespace Garreren.FEPE.PreSC.Entities.PlanoStandard.Segments21
{
    /// <summary>
    /// Reference document record, identifier REF; number and type are required, and date, time and
    /// description are optional.
    /// </summary>
    public class REF : FEPE_Standard_Base
    {
        /// <summary>
        /// Número de Documento de Referencia(*)
        /// </summary>
        public FEPE_StringElement NumeroDocumento { get; set; }

        /// <summary>
        /// Tipo de Documento de Referencia
        /// </summary>
        public FEPE_StringElement TipoDocumento { get; set; }

        /// <summary>
        /// Fecha de Emisión del Documento
        /// </summary>
        public FEPE_DateTimeElement FechaEmision { get; set; }

        /// <summary>
        /// Hora de Emisión del Comprobante de Venta
        /// </summary>
        public FEPE_StringElement HoraEmision { get; set; }

        /// <summary>
        /// Numero de Documento o Id Único del Documento a Relacionar
        /// </summary>
        public FEPE_StringElement DescripcionDocumento { get; set; }


        public REF():base()
        {
            this.Identifier = "REF";
            this.Separator = "|";

            NumeroDocumento = new FEPE_StringElement(1, @"^.{0,30}$", true);

            TipoDocumento = new FEPE_StringElement(2, @"^.{0,2}$", true);
            
            FechaEmision = new FEPE_DateTimeElement(3, "", false);

            // The time must be in 24-hour HH:mm:ss form, for example 23:59:59; 24:00:00 and values
            // without seconds do not match, and neither does an empty value.
            HoraEmision = new FEPE_StringElement(4, @"^([0-1][0-9]|2[0-3])(:)([0-5][0-9])(:)([0-5][0-9])$", false);

            // The description is capped at 50 characters, well below the 30-character reference
            // number plus any free text.
            DescripcionDocumento = new FEPE_StringElement(5, @"^.{0,50}$", false);


        }

    }
}
