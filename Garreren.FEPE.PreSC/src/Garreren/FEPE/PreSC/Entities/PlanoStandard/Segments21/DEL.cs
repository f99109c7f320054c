namespace Garreren.FEPE.PreSC.Entities.PlanoStandard.Segments21
{
    /// <summary>
    /// Clase de segmento Detalle de la Logistica
    /// </summary>
    public class DEL : Elements.FEPE_Standard_Base
    {
        /// <summary>
        /// codigo de ubigeo del punto de partida/emisor
        /// </summary>
        public Elements.FEPE_StringElement CodigoUbigeoEmisor { get; set; }

        /// <summary>
        /// Direccion del punto de partida/emisor
        /// </summary>
        public Elements.FEPE_StringElement DireccionEmisor { get; set; }

        /// <summary>
        /// Urbanizacion del punto de partida/emisor
        /// </summary>
        public Elements.FEPE_StringElement UrbanizacionEmisor { get; set; }

        /// <summary>
        /// Departamento de punto de partida/emisor
        /// </summary>
        public Elements.FEPE_StringElement DepartamentoEmisor { get; set; }

        /// <summary>
        /// Provincia de punto de partida/emisor
        /// </summary>
        public Elements.FEPE_StringElement ProvinciaEmisor { get; set; }

        /// <summary>
        /// Distrito de punto de partida/emisor
        /// </summary>
        public Elements.FEPE_StringElement DistritoEmisor { get; set; }

        /// <summary>
        /// Codigo del pais del punto de partida/emisor
        /// </summary>
        public Elements.FEPE_StringElement CodigoPaisEmisor { get; set; }

        /// <summary>
        /// Codigo de estable de SUNAT del punto de partida/emisor
        /// </summary>
        public Elements.FEPE_StringElement CodigoSUNAT { get; set; }
        /// <summary>
        /// Builds the DEL record with a "DEL" identifier and "|" separators. Each element gets a
        /// field position from 1 to 8, a length pattern and a required flag.
        /// </summary>
        public DEL()
        {
            this.Identifier = "DEL";
            this.Separator = "|";

            // Every address pattern takes zero characters, so an empty value passes validation.
            // The ubigeo field allows at most 6 characters and the country code at most 2.
            this.CodigoUbigeoEmisor		 		      = new Elements.FEPE_StringElement(1,@"^.{0,6}$",false);
            this.DireccionEmisor                      = new Elements.FEPE_StringElement(2,@"^.{0,200}$",false);
            this.UrbanizacionEmisor		 		      = new Elements.FEPE_StringElement(3,@"^.{0,25}$",false);
            this.DepartamentoEmisor			 		  = new Elements.FEPE_StringElement(4,@"^.{0,30}$",false);
            this.ProvinciaEmisor		 		      = new Elements.FEPE_StringElement(5,@"^.{0,30}$",false);
            this.DistritoEmisor             		  = new Elements.FEPE_StringElement(6,@"^.{0,30}$",false);
            this.CodigoPaisEmisor             		  = new Elements.FEPE_StringElement(7,@"^.{0,2}$",false);
            // Of the eight DEL fields, only the SUNAT establishment code at position 8 is
            // required. The origin address fields before it may be left empty.
            this.CodigoSUNAT			 		  = new Elements.FEPE_StringElement(8,@"^.{0,4}$",true);
        }
    }
}
