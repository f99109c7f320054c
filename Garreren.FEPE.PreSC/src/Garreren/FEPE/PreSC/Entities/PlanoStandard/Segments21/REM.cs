using Garreren.FEPE.PreSC.Entities.PlanoStandard.Elements;

namespace Garreren.FEPE.PreSC.Entities.PlanoStandard.Segments21
{
        /// <summary>
        /// Sender guide reference record, identifier REM, laid out the same way as REF with the
        /// guide number in place of the document number.
        /// </summary>
        public class REM : FEPE_Standard_Base
        {
            /// <summary>
            /// Número de Guía Remitente(*)
            /// </summary>
            public FEPE_StringElement NumeroGuia { get; set; }

            /// <summary>
            /// Tipo de Documento de Referencia
            /// </summary>
            public FEPE_StringElement TipoDocumentoReferencia { get; set; }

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


            public REM() 
            : base()
            {
                this.Identifier = "REM";
                this.Separator = "|";

                // Guide number and reference document type are the required fields here.
                NumeroGuia = new FEPE_StringElement(1, @"^.{0,30}$", true);

                TipoDocumentoReferencia = new FEPE_StringElement(2, @"^.{0,2}$", true);
                
                FechaEmision = new FEPE_DateTimeElement(3, "", false);

                // The same 24-hour pattern as REF is used, so a change to one should be matched in
                // the other.
                HoraEmision = new FEPE_StringElement(4, @"^([0-1][0-9]|2[0-3])(:)([0-5][0-9])(:)([0-5][0-9])$", false);

                DescripcionDocumento = new FEPE_StringElement(5, @"^.{0,50}$", false);

        }
    }
}
