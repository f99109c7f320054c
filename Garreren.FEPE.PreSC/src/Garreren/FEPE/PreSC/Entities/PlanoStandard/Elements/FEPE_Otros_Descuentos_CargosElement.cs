
/*
 * Holds an enum value for other discounts or charges and writes its numeric code padded to at
 * least two digits.
 */
namespace Garreren.FEPE.PreSC.Entities.PlanoStandard.Elements
{
    internal class FEPE_Otros_Descuentos_CargosElement : FEPE_Element
    {
        public FEPE_Otros_Descuentos_CargosElement(int order, string pattern) : base(order, pattern)
        {
        }

        public FEPE_Otros_Descuentos_CargosElement(int order, string pattern, bool isRequeried) : base(order, pattern, isRequeried)
        {
        }

        public Common.Entities.FEPE_Document_Enums.Otros_Descuentos_Cargos Value { get; set; }

        public override string GetText()
        {
            // A code of 4 gives "04", and the required flag is never checked here.
            return ((int)Value).ToString("00");
        }
    }
}
