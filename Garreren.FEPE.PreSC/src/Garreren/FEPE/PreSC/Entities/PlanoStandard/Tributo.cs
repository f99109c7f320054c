/*
 * Defines the tax record tagged "TRI" with six positioned elements: a code of up to four
 * characters, a concept amount, a total amount, a perception taxable base, a detraction percentage
 * and a perception regime code.
 */
using Garreren.FEPE.PreSC.Entities.PlanoStandard.Elements;

namespace Garreren.FEPE.PreSC.Entities.PlanoStandard
{
    public class Tributo : FEPE_Standard_Base 
    {

        [FEPE_Element_Data(Name = "Codigo impuesto")]
        public FEPE_StringElement Codigo       { get; set; }
        [FEPE_Element_Data(Name = "Monto de conceptos")]
        public FEPE_DecimalElement MontoConcepto  { get; set; }
        //PARA PERCEPCIONES
        [FEPE_Element_Data(Name = "Importe total")]
        public FEPE_DecimalElement MontoTotal     { get; set; }
        [FEPE_Element_Data(Name = "Base imponible para la percepción")]
        public FEPE_DecimalElement BaseImponiblePercepcion  { get; set; }
        [FEPE_Element_Data(Name = "Porcentaje de detracción")]
        public FEPE_DecimalElement PorcentajeDetraccion     { get; set; }
        [FEPE_Element_Data(Name = "Codigo de regimen de percepción")]
        public FEPE_IntElement CodigoRegimenPercepcion      { get; set; }

        /// <summary>
        /// Codigo and MontoConcepto get true as third argument. The remaining four are built with
        /// two arguments and take the element's default.
        /// </summary>
        public Tributo()
        {
            this.Identifier = "TRI";
            Codigo = new FEPE_StringElement(
                                1,
                                "^.{0,4}$",
                                true
                                );
            // MontoConcepto allows 15 integer digits, three more than MontoTotal and
            // BaseImponiblePercepcion. All three take at most two decimals.
            MontoConcepto = new FEPE_DecimalElement(
                                2,
                                "^\\d{0,15}([\\.]\\d{1,2})?$",
                                true
                                );
            //PARA PERCEPCIONES
            MontoTotal = new FEPE_DecimalElement(
                                3,
                                "^\\d{0,12}([\\.]\\d{1,2})?$"
                                );

            BaseImponiblePercepcion = new FEPE_DecimalElement(
                                4,
                                "^\\d{0,12}([\\.]\\d{1,2})?$"
                                );

            // At most three integer digits and two decimals: "100", "12.5" and "4.00" match,
            // "1000" does not.
            PorcentajeDetraccion = new FEPE_DecimalElement(
                                5,
                                "^\\d{0,3}([\\.]\\d{1,2})?$"
                                );
            // Needs 1 or 2 digits, so "1" and "02" match and "" does not.
            CodigoRegimenPercepcion = new FEPE_IntElement(
                               6,
                               "^[0-9]{1,2}$"
                               );

        }


    }
}
