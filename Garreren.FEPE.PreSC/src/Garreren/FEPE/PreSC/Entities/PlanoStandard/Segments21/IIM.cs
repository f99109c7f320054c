using System;

namespace Garreren.FEPE.PreSC.Entities.PlanoStandard.Segments21
{
	/// <summary>
	/// Clase de segmento IIM
	/// </summary>
	public class IIM : Elements.FEPE_Standard_Base
	{
		
		/// <summary>
		/// Importe total del tributo
		/// </summary>
		public Elements.FEPE_DecimalElement ImporteTotalTributo { get; set; }

		/// <summary>
		/// Base imponible del tributo
		/// </summary>
		public Elements.FEPE_DecimalElement BaseImponible { get; set; }

		/// <summary>
		/// Importe explicito a tributar
		/// </summary>
		public Elements.FEPE_DecimalElement ImporteExplicitoTributar { get; set; }

		/// <summary>
		/// Porcentaje aplicado a la base imponible
		/// </summary>
		public Elements.FEPE_DecimalElement PorcentajeAplicadoBaseImponible { get; set; }

		/// <summary>
		/// Tipo de afectación del IGV
		/// </summary>
		public Elements.FEPE_StringElement TipoAfectacionIGV { get; set; }

		/// <summary>
		/// Sistema ISC
		/// </summary>
		public Elements.FEPE_StringElement SistemaISC { get; set; }

		/// <summary>
		/// Categoria de tributo SUNAT
		/// </summary>
		public Elements.FEPE_StringElement CategoriaTributoSUNAT { get; set; }

        [Obsolete("Usar CategoriaTributoSUNAT", false)]
        public Elements.FEPE_StringElement NombreTributo { get; set; }
        
        [Obsolete("No se va usar", false)]
        public Elements.FEPE_StringElement CodigoTipoTributo { get; set; }
        public IIM()
		{
			this.Identifier = "IIM";
			this.Separator = "|";

            // The first three amounts are required and each allows 12 integer digits with up to 2
            // decimals.
            this.ImporteTotalTributo				 = new Elements.FEPE_DecimalElement(1,@"^\d{0,12}([\.]\d{1,2})?$",true);
			this.BaseImponible						 = new Elements.FEPE_DecimalElement(2,@"^\d{0,12}([\.]\d{1,2})?$",true);
			this.ImporteExplicitoTributar			 = new Elements.FEPE_DecimalElement(3,@"^\d{0,12}([\.]\d{1,2})?$",true);
			// The percentage allows up to 3 integer digits and 5 decimals. For example, "18.00000"
			// passes, and "100" passes as well.
			this.PorcentajeAplicadoBaseImponible	 = new Elements.FEPE_DecimalElement(4,@"^\d{0,3}([\.]\d{1,5})?$",false);
			// The affectation type and the category need at least one character. An empty value
			// fails these patterns, while the other fields accept zero characters.
			this.TipoAfectacionIGV					 = new Elements.FEPE_StringElement(5,@"^.{1,2}$",true);
			this.SistemaISC							 = new Elements.FEPE_StringElement(6,@"^.{0,2}$",false);
			this.CategoriaTributoSUNAT				 = new Elements.FEPE_StringElement(7,@"^.{1,4}$",true);
			// This obsolete name field is still required and needs 1 to 6 characters, so leaving
			// it empty fails validation even though CategoriaTributoSUNAT replaces it.
			this.NombreTributo						 = new Elements.FEPE_StringElement(8,@"^.{1,6}$",true);
            this.CodigoTipoTributo                   = new Elements.FEPE_StringElement(9, @"^.{0,3}$", false);
        }
	}
}
