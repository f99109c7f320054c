using Garreren.FEPE.PreSC.Entities.PlanoStandard.Elements;

namespace Garreren.FEPE.PreSC.Entities.PlanoStandard.Segments21
{
    /// <summary>
    /// Credit or debit note reason record, identifier MOT, with two fields that are both flagged as
    /// required.
    /// </summary>
    public class MOT : FEPE_Standard_Base
    {
        /// <summary>
        /// Codigo de Tipo de Nota Credito o Debito(*)
        /// </summary>
        public FEPE_StringElement CodigoTipoNota { get; set; }


        /// <summary>
        /// Motivo o sustento de Nota Credito o Debito
        /// </summary>
        public FEPE_StringElement Motivo { get; set; }


        public MOT() 
            :base()
        {
            this.Identifier = "MOT";
            this.Separator = "|";

            // The patterns accept an empty string, so the required flag and not the pattern must
            // reject a missing value.
            CodigoTipoNota = new FEPE_StringElement(1, @"^.{0,2}$", true);

            Motivo = new FEPE_StringElement(2, @"^.{0,500}$", true);

        }

    }
}
