/*
 * Describes the REB record: nine elements at positions 1 to 9. Each is built with only a position
 * and a length pattern, through the element constructors that take no third argument.
 */
using Garreren.FEPE.PreSC.Entities.PlanoStandard.Elements;

namespace Garreren.FEPE.PreSC.Entities.PlanoStandard.Segments21
{
    public class REB : FEPE_Standard_Base
    {
        public FEPE_StringElement DireccionDestino { get; set; }
        public FEPE_StringElement DireccionUrbanizacion { get; set; }
        public FEPE_IntElement DireccionProvincia { get; set; }
        public FEPE_StringElement DireccionUbigeo { get; set; }
        public FEPE_StringElement DireccionDepartamento { get; set; }
        public FEPE_StringElement DireccionDistrito { get; set; }
        public FEPE_StringElement CodigoPais { get; set; }
        public FEPE_StringElement CodigoZofratacnaValor { get; set; }
        public FEPE_StringElement CodigoZofratacnaTipo { get; set; }

        public REB()
        {
            Identifier = "REB";
            Separator = "|";
            // Every pattern here has a minimum length of zero, so empty text matches all nine. The
            // maximum ranges from 200 characters for DireccionDestino down to one for
            // CodigoZofratacnaTipo.
            DireccionDestino = new FEPE_StringElement(1, "^.{0,200}$");
            DireccionUrbanizacion = new FEPE_StringElement(2, "^.{0,25}$");
            DireccionProvincia = new FEPE_IntElement(3, "^.{0,30}$");
            // DireccionUbigeo is a string element with a six-character limit on any characters,
            // not a digits-only pattern like BGR's CodigoUbigeoLlegada.
            DireccionUbigeo = new FEPE_StringElement(4, "^.{0,6}$");
            DireccionDepartamento = new FEPE_StringElement(5, "^.{0,30}$");
            DireccionDistrito = new FEPE_StringElement(6, "^.{0,30}$");
            CodigoPais = new FEPE_StringElement(7, "^.{0,2}$");
            CodigoZofratacnaValor = new FEPE_StringElement(8, "^.{0,20}$");
            CodigoZofratacnaTipo = new FEPE_StringElement(9, "^.{0,1}$");
        }
    }
}
