using Garreren.FEPE.PreSC.Entities.PlanoStandard;
using Garreren.FEPE.PreSC.Entities.PlanoStandard.Elements;

namespace Common.Entities
{
    /// <summary>
    /// Discount or charge of the UBL 2.0 flat document, tagged "CYD" at document level; on an
    /// invoice item Item_Factura.AddDescuento tags it "IDE".
    /// </summary>
    public class Descuento : FEPE_Standard_Base
    {
        [FEPE_Element_Data(Name = "Indicador de cargo o descuento")]
        public FEPE_Tipo_CargoElement TipoCargo { get; set; }
        [FEPE_Element_Data(Name = "Código del tipo de descuento")]
        public FEPE_Tipos_DescuentosElement TipoDescuento { get; set; }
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
            this.TipoCargo = new FEPE_Tipo_CargoElement(1, "", true);
            this.TipoDescuento = new FEPE_Tipos_DescuentosElement(2, "", false);
            this.Motivo = new FEPE_StringElement(3, "^.{0,100}$", false);
            this.Importe = new FEPE_DecimalElement(4, "^\\d{0,12}([\\.]\\d{1,2})?$", true);
            this.Porcentaje = new FEPE_DecimalElement(5, "^\\d{0,3}([\\.]\\d{1,2})?$", false);
        }
    }
}
