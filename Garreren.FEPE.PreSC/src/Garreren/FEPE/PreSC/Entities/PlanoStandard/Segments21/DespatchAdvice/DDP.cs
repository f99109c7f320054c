/*
 * Defines the "DDP" record with "|" as separator. It holds two pairs of a code of up to 8
 * characters and an address of up to 100, at positions 1–4 and all required. An optional code of
 * up to 3 characters follows at position 5.
 */
using Garreren.FEPE.PreSC.Entities.PlanoStandard.Elements;

namespace Garreren.FEPE.PreSC.Entities.PlanoStandard.Segments21.DespatchAdvice
{
    public class DDP : FEPE_Standard_Base
    {
        #region ---------------- Properties ----------------

        public FEPE_StringElement UbigeoLlegada { get; set; }
        public FEPE_StringElement DireccionCompletaLlegada { get; set; }
        public FEPE_StringElement UbigeoPartida { get; set; }
        public FEPE_StringElement DireccionCompletaPartida { get; set; }
        public FEPE_StringElement CodigoPuerto { get; set; }

        #endregion ---------------- Properties ----------------

        #region ---------------- Constructors ----------------

        public DDP(int order, string separator, bool isRequired) : base(order, separator, isRequired)
        {
            this.Identifier = "DDP";
            this.Separator = "|";
            this.UbigeoLlegada = new FEPE_StringElement(1, @"^.{0,8}$", true);
            this.DireccionCompletaLlegada = new FEPE_StringElement(2, @"^.{0,100}$", true);
            this.UbigeoPartida = new FEPE_StringElement(3, @"^.{0,8}$", true);
            this.DireccionCompletaPartida = new FEPE_StringElement(4, @"^.{0,100}$", true);
            // Optional and capped at three characters; an empty value also passes, since the
            // minimum length in the pattern is zero.
            this.CodigoPuerto = new FEPE_StringElement(5, @"^.{0,3}$", false);
        }

        #endregion ---------------- Constructors ----------------
    }
}
