/*
 * Declares the DOC segment with three document fields (series, type and date) at positions 1 to 3,
 * under tag DOC with "|" as separator. All three are marked Obsolete with false, so using them
 * gives a compiler warning rather than an error.
 */
using System;

namespace Garreren.FEPE.PreSC.Entities.PlanoStandard.Segments21
{
	/// <summary>
	/// Clase de segmento Documento
	/// </summary>
	public class DOC : Elements.FEPE_Standard_Base
	{
        [Obsolete("Debe ser enviado en la cabecera", false)]
        public Elements.FEPE_StringElement SerieDocumento { get; set; }
        
        [Obsolete("Debe ser enviado en la cabecera", false)]
        public Elements.FEPE_StringElement TipoDocumento { get; set; }

        [Obsolete("Debe ser enviado en la cabecera", false)]
        public Elements.FEPE_DateTimeElement FechaDocumento { get; set; }
		public DOC()
		{
			this.Identifier = "DOC";
			this.Separator = "|";

            // The pattern accepts 0 to 13 characters, so an empty series also matches.
            this.SerieDocumento                     = new Elements.FEPE_StringElement(1,@"^.{0,13}$",true);
            this.TipoDocumento			            = new Elements.FEPE_StringElement(2,@"^.{0,2}$",true);
			this.FechaDocumento				        = new Elements.FEPE_DateTimeElement(3,"",false);
			
		}
	}
}
