/*
 * Defines the "CAB" record of a pipe-delimited line format. The constructor builds eight elements,
 * each with a number, a validation pattern and a required flag. Callers fill the elements through
 * the properties. GetText then writes "CAB", two fixed values and the joined elements as one line.
 */
using Garreren.FEPE.PreSC.Entities.PlanoStandard.Elements;

namespace Garreren.FEPE.PreSC.Entities.PlanoStandard.Segments21.DespatchAdvice
{
    public class CAB : FEPE_Standard_Base
    {
        #region ---------------- Properties ----------------
        public FEPE_StringElement NumeroSerieCorrelativo { get; set; }
        public FEPE_DateTimeElement FechaEmision { get; set; }
        public FEPE_StringElement HoraEmision { get; set; }
        public FEPE_Tipo_DocumentoElement TipoDeDocumento { get; set; }
        public FEPE_StringElement Observaciones { get; set; }
        public FEPE_StringElement CodigoPlantilla { get; set; }
        public FEPE_StringElement CodigoImpresora { get; set; }
        public FEPE_IntElement CantidadCopiasPDFImprimir { get; set; }

        #endregion ---------------- Properties ----------------

        #region ---------------- Constructors ----------------

        public CAB(int order, string separator, bool isRequired) : base(order, separator, isRequired)
        {
            this.Identifier = "CAB";
            this.Separator = "|";
            this.NumeroSerieCorrelativo = new FEPE_StringElement(1, @"^.{0,13}$", true);
            this.FechaEmision =  new FEPE_DateTimeElement(2, @"^.{0,10}$", true);
            // Accepts only 24-hour HH:MM:SS: "23:59:59" matches, but "24:00:00" fails because an
            // hour starting with 2 must be followed by 0–3.
            this.HoraEmision = new FEPE_StringElement(3, @"^([0-1][0-9]|2[0-3])(:)([0-5][0-9])(:)([0-5][0-9])$", false);
            this.TipoDeDocumento = new  FEPE_Tipo_DocumentoElement(4, @"^.{0,2}$", true);
            this.Observaciones = new FEPE_StringElement(5, @"^.{0,250}$", false);
            // The numbers given as first argument jump from 5 to 13, 20 and 21 here instead of
            // running on.
            this.CodigoPlantilla = new FEPE_StringElement(13, @"^.{0,10}$", false);
            this.CodigoImpresora = new FEPE_StringElement(20, @"^.{0,5}$", false);
            // Digits only, at most five, so a sign or decimal point fails the pattern.
            this.CantidadCopiasPDFImprimir = new FEPE_IntElement(21, @"^[0-9]{0,5}$", false);
        }

        #endregion ---------------- Constructors ----------------

        public override string GetText()
        {
            // With Separator "|" this yields "CAB|2.1|1.0|" followed by whatever GetItemsString
            // returns.
            return this.Identifier + string.Format("{0}2.1{0}1.0{0}",this.Separator ) + GetItemsString(this.Separator);
        }
    }
}
