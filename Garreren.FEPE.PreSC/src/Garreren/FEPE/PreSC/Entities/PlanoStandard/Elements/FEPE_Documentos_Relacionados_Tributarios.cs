
/*
 * Holds an enum value for a related tax document and writes its numeric code as at least two
 * digits.
 */
namespace Garreren.FEPE.PreSC.Entities.PlanoStandard.Elements
{
    public class FEPE_Documentos_Relacionados_Tributarios : FEPE_Element
    {
        public FEPE_Documentos_Relacionados_Tributarios(int order, string pattern) : base(order, pattern)
        {
        }

        public FEPE_Documentos_Relacionados_Tributarios(int order, string pattern, bool isRequeried) : base(order, pattern, isRequeried)
        {
        }

        public Common.Entities.FEPE_Document_Enums.Documentos_Relacionados_Tributarios Value { get; set; }

        public override string GetText()
        {
            // A value of 7 gives "07" and 15 gives "15". The pattern and required flag are not
            // consulted.
            return ((int)Value).ToString("00");
        }
    }
}
