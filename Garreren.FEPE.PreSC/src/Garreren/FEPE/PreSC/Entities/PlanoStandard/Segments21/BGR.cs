/*
 * Describes the BGR record: seven string and integer elements at positions 1 to 7, each with a
 * length pattern whose minimum is zero, and each built with the third argument false.
 */
using Garreren.FEPE.PreSC.Entities.PlanoStandard.Elements;

namespace Garreren.FEPE.PreSC.Entities.PlanoStandard.Segments21
{
    public class BGR : FEPE_Standard_Base
    {
        public FEPE_IntElement CodigoUbigeoLlegada { get; set; }
        public FEPE_StringElement DireccionLlegada { get; set; }
        public FEPE_StringElement Urbanizacion { get; set; }
        public FEPE_StringElement Provincia { get; set; }
        public FEPE_StringElement Departamento { get; set; }
        public FEPE_StringElement Distrito { get; set; }
        public FEPE_StringElement CodigoPais { get; set; }

        public BGR()
        {
            Identifier = "BGR";
            Separator = "|";
            // Up to six digits are allowed, and an empty value also matches "^[0-9]{0,6}$".
            CodigoUbigeoLlegada = new FEPE_IntElement(1, "^[0-9]{0,6}$", false);
            DireccionLlegada = new FEPE_StringElement(2, "^.{0,200}$", false);
            Urbanizacion = new FEPE_StringElement(3, "^.{0,25}$", false);
            Provincia = new FEPE_StringElement(4, "^.{0,30}$", false);
            Departamento = new FEPE_StringElement(5, "^.{0,30}$", false);
            Distrito = new FEPE_StringElement(6, "^.{0,30}$", false);
            CodigoPais = new FEPE_StringElement(7, "^.{0,2}$", false);
        }

        public override string GetText()
        {
            // The text is the identifier, one separator, then the element string from
            // GetItemsString. An instance therefore starts with "BGR|".
            return Identifier + Separator + GetItemsString(Separator);
        }
    }
}
