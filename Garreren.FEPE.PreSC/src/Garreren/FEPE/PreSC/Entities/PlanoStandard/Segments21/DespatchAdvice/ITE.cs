using Garreren.FEPE.PreSC.Entities.PlanoStandard.Elements;

namespace Garreren.FEPE.PreSC.Entities.PlanoStandard.Segments21.DespatchAdvice
{
    /// <summary>
    /// Line item segment; one instance per item of the advice.
    /// </summary>
    public class ITE : FEPE_Standard_Base
    {
        #region ---------------- Properties ----------------

        public FEPE_IntElement ID { get; set; }
        public FEPE_IntElement LineaID { get; set; }
        public FEPE_DecimalElement Cantidad { get; set; }
        public FEPE_StringElement UnidadMedida { get; set; }
        public FEPE_StringElement Descripcion { get; set; }
        public FEPE_StringElement CodigoItem { get; set; }
        public FEPE_StringElement CodigoSUNAT { get; set; }

        #endregion ---------------- Properties ----------------

        #region ---------------- Constructors ----------------

        public ITE()
        {
            this.Identifier = "ITE";
            this.Separator = "|";
            // Both ID and LineaID allow at most four digits, so values above 9999 fail.
            this.ID = new FEPE_IntElement(1, @"^[0-9]{0,4}$", true);
            this.LineaID = new FEPE_IntElement(2, @"^[0-9]{0,4}$", true);
            // Up to twelve integer digits and one to ten decimals, for example 3.0000000001; a
            // trailing dot fails.
            this.Cantidad = new FEPE_DecimalElement(3, @"^\d{0,12}([\.]\d{1,10})?$", true);
            // The unit here allows three characters, while the unit in DEA allows four.
            this.UnidadMedida = new FEPE_StringElement(4, @"^.{0,3}$", true);
            this.Descripcion = new FEPE_StringElement(5, @"^.{0,250}$", true);
            this.CodigoItem = new FEPE_StringElement(6, @"^.{0,16}$", false);
            this.CodigoSUNAT = new FEPE_StringElement(7, @"^.{0,8}$", false);
        }

        #endregion ---------------- Constructors ----------------
    }
}
