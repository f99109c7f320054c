using Garreren.FEPE.PreSC.Entities.PlanoStandard;
using Garreren.FEPE.PreSC.Entities.PlanoStandard.Elements;

namespace Common.Entities
{
    /// <summary>
    /// Discount or charge of the UBL 2.0 flat document, tagged "CYD" at document level; on an
    /// invoice item Item_Factura.AddDescuento tags it "IDE". The indicator is "true" for a charge
    /// and "false" for a discount.
    /// </summary>
    public class Descuento : FEPE_Standard_Base
    {
        [FEPE_Element_Data(Name = "Indicador de cargo")]
        public FEPE_StringElement EsCargo { get; set; }
        [FEPE_Element_Data(Name = "Código del motivo del cargo o descuento")]
        public FEPE_StringElement Codigo { get; set; }
        [FEPE_Element_Data(Name = "Motivo")]
        public FEPE_StringElement Motivo { get; set; }
        [FEPE_Element_Data(Name = "Importe")]
        public FEPE_DecimalElement Importe { get; set; }
        [FEPE_Element_Data(Name = "Porcentaje")]
        public FEPE_DecimalElement Porcentaje { get; set; }

        public Descuento()
        {
            this.Identifier = "CYD";
            this.Separator = ",";
            this.EsCargo = new FEPE_StringElement(1, "^([Tt][Rr][Uu][Ee]|[Ff][Aa][Ll][Ss][Ee])$", true);
            this.Codigo = new FEPE_StringElement(2, "^.{0,2}$", false);
            this.Motivo = new FEPE_StringElement(3, "^.{0,100}$", false);
            this.Importe = new FEPE_DecimalElement(4, "^\\d{0,12}([\\.]\\d{1,2})?$", true);
            this.Porcentaje = new FEPE_DecimalElement(5, "^\\d{0,3}([\\.]\\d{1,2})?$", false);
        }
    }
}
