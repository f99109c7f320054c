
/*
 * Holds a reference-document enum value and writes its numeric code as at least two digits.
 */
namespace Garreren.FEPE.PreSC.Entities.PlanoStandard.Elements
{
    public class FEPE_Documentos_ReferenciaElement : FEPE_Element
    {
        public FEPE_Documentos_ReferenciaElement(int order, string pattern) : base(order, pattern)
        {
        }

        public FEPE_Documentos_ReferenciaElement(int order, string pattern, bool isRequeried) : base(order, pattern, isRequeried)
        {
        }

        public Common.Entities.FEPE_Document_Enums.Documentos_Referencia Value { get; set; }

        public override string GetText()
        {
            // The "00" format pads short codes, so 3 becomes "03", while 123 stays "123".
            return ((int) Value).ToString("00");
        }
    }
}
