/*
 * Describes the EMI issuer segment as eleven elements at fixed positions 1 to 11, under tag EMI
 * with "|" as separator: the RUC, the document type, two names and the address parts. Every
 * property carries an Obsolete attribute whose second argument is false, so code that uses it
 * still builds and gets only a compiler warning. The constructor creates each element with its
 * position and a pattern that caps its length.
 */
namespace Garreren.FEPE.PreSC.Entities.PlanoStandard.Segments21
{
	/// <summary>
	/// Clase de segmento Emisor
	/// </summary>
	public class EMI : Elements.FEPE_Standard_Base
	{
        [System.Obsolete("En las 3 versiones va en el primer nivel", false)]
        public Elements.FEPE_IntElement RUCEmisor { get; set; }

        /// <summary>
        /// This property is get-only, so callers cannot replace this element; they can only change
        /// its Value, which the constructor presets.
        /// </summary>
        [System.Obsolete("Siempre va enviar 6 (En las 3 versiones)", false)]
        public Elements.FEPE_IntElement TipoDocumentoEmisor { get; }

        [System.Obsolete("En las 3 versiones va en el primer nivel", false)]
        public Elements.FEPE_StringElement NombreEmisor { get; set; }

        [System.Obsolete("Va enviar pero ignorar por qye va en el PreSC", false)]
        public Elements.FEPE_StringElement RazonSocialEmisor { get; set; }

        [System.Obsolete("PreSC puede ignorar pero va como origen", false)]
        public Elements.FEPE_StringElement CodigoUbigeoEmisor { get; set; }
        [System.Obsolete("PreSC puede ignorar pero va como origen", false)]
        public Elements.FEPE_StringElement DireccionEmisor { get; set; }
        [System.Obsolete("PreSC puede ignorar pero va como origen", false)]
        public Elements.FEPE_StringElement UrbanizacionEmisor { get; set; }
        [System.Obsolete("PreSC puede ignorar pero va como origen", false)]
        public Elements.FEPE_StringElement DepartamentoEmisor { get; set; }
        [System.Obsolete("PreSC puede ignorar pero va como origen", false)]
        public Elements.FEPE_StringElement ProvinciaEmisor { get; set; }
        [System.Obsolete("PreSC puede ignorar pero va como origen", false)]
        public Elements.FEPE_StringElement DistritoEmisor { get; set; }
        [System.Obsolete("PreSC puede ignorar pero va como origen", false)]
        public Elements.FEPE_StringElement CodigoPaisEmisor { get; set; }

        public EMI()
		{
			this.Identifier = "EMI";
			this.Separator = "|";

            // Zero to eleven digits pass this pattern, so an empty RUC also matches.
            RUCEmisor = new Elements.FEPE_IntElement(1, @"^[0-9]{0,11}$", true);
            TipoDocumentoEmisor = new Elements.FEPE_IntElement(2, @"^[0-9]{0,2}$", true);
            // The value is preset as the string "6" even though this is an int element, so a
            // caller that never sets it keeps 6.
            TipoDocumentoEmisor.Value = "6";
            NombreEmisor = new Elements.FEPE_StringElement(3, @"^.{0,1500}$", false);
            RazonSocialEmisor = new Elements.FEPE_StringElement(4, @"^.{0,1500}$", true);
            // Positions 5 to 11 hold the address parts. Their length caps are the same as those of
            // the matching DEL fields: 6, 200, 25, 30, 30, 30 and 2 characters.
            CodigoUbigeoEmisor = new Elements.FEPE_StringElement(5, @"^.{0,6}$", false);
            DireccionEmisor = new Elements.FEPE_StringElement(6, @"^.{0,200}$", false);
            UrbanizacionEmisor = new Elements.FEPE_StringElement(7, @"^.{0,25}$", false);
            DepartamentoEmisor = new Elements.FEPE_StringElement(8, @"^.{0,30}$", false);
            ProvinciaEmisor = new Elements.FEPE_StringElement(9, @"^.{0,30}$", false);
            DistritoEmisor = new Elements.FEPE_StringElement(10, @"^.{0,30}$", false);
            CodigoPaisEmisor = new Elements.FEPE_StringElement(11, @"^.{0,2}$", false);


		}
	}
}
