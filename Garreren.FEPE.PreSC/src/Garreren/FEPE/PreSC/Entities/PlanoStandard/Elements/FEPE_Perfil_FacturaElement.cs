/*
 * Holds an invoice-profile enum value and writes its numeric code padded to two digits, or an
 * empty string when the code is 0.
 */
using Garreren.FEPE.PreSC.Exceptions;

namespace Garreren.FEPE.PreSC.Entities.PlanoStandard.Elements
{
    public class FEPE_Perfil_FacturaElement: FEPE_Element
    {
        public FEPE_Perfil_FacturaElement(int order, string pattern) : base(order, pattern)
        {
        }

        public FEPE_Perfil_FacturaElement(int order, string pattern, bool isRequeried) : base(order, pattern, isRequeried)
        {
        }

        public Common.Entities.FEPE_Document_Enums.Perfil_Factura Value { get; set; }

        public override string GetText()
        {
            // A required field left at NoAsignado throws EntityMappingException before any
            // formatting.
            if(IsRequeried && Value == Common.Entities.FEPE_Document_Enums.Perfil_Factura.NoAsignado) throw new EntityMappingException("El campo es obligatorio.", true);
            // A code of 2 gives "02", and a code of 0 gives an empty string.
            return (int)Value == 0? "" : ((int)Value).ToString("00");
        }
    }
}
