/*
 * Models the IMP totals segment: three amounts and three tribute codes at positions 1 to 6, under
 * tag IMP with "|" as separator.
 */
namespace Garreren.FEPE.PreSC.Entities.PlanoStandard.Segments21
{
	/// <summary>
	/// Clase de segmento IMP
	/// </summary>
	public class IMP : Elements.FEPE_Standard_Base
	{
        /// <summary>
        /// ImporteTotal
        /// </summary>
        public Elements.FEPE_DecimalElement ImporteTotal { get; set; }

        /// <summary>
        /// Total de Venta
        /// </summary>
        public Elements.FEPE_DecimalElement TotalVenta { get; set; }
        
        /// <summary>
        /// Importe explicito
        /// </summary>
        public Elements.FEPE_DecimalElement ImporteExplicito { get; set; }
        
        /// <summary>
        /// Catalogo SUNAT
        /// </summary>
        public Elements.FEPE_StringElement CatalogoSunat { get; set; }
        
        /// <summary>
        /// NombreTributo
        /// </summary>
        public Elements.FEPE_StringElement NombreTributo { get; set; }
        
        /// <summary>
        /// CodigoTipoTributo
        /// </summary>
        public Elements.FEPE_StringElement CodigoTipoTributo { get; set; }


        public IMP()
        {
            this.Identifier = "IMP";
			this.Separator = "|";
            // Amounts accept up to 12 integer digits plus an optional dot and one or two decimals,
            // so "1500.5" passes and "1500.555" fails. ImporteTotal is the only element here built
            // with false as its third argument; the other five get true.
            this.ImporteTotal = new Elements.FEPE_DecimalElement(1, "^\\d{0,12}([\\.]\\d{1,2})?$", false);
            this.TotalVenta = new Elements.FEPE_DecimalElement(2, "^\\d{0,12}([\\.]\\d{1,2})?$", true);
            this.ImporteExplicito = new Elements.FEPE_DecimalElement(3, "^\\d{0,12}([\\.]\\d{1,2})?$", true);
            // The three code elements are capped at 4, 6 and 3 characters.
            this.CatalogoSunat = new Elements.FEPE_StringElement(4, "^.{0,4}$", true);
            this.NombreTributo = new Elements.FEPE_StringElement(5, "^.{0,6}$", true);
            this.CodigoTipoTributo = new Elements.FEPE_StringElement(6, "^.{0,3}$", true);
        }
	}
}
