/*
 * Defines the "DEA" record with six elements and "|" as separator: two codes and a description, a
 * decimal weight, a unit and an integer count, with three of them required.
 */
using Garreren.FEPE.PreSC.Entities.PlanoStandard.Elements;

namespace Garreren.FEPE.PreSC.Entities.PlanoStandard.Segments21.DespatchAdvice
{
    public class DEA : FEPE_Standard_Base
    {
        #region ---------------- Properties ----------------

        public FEPE_StringElement MotivoTraslado { get; set; }
        public FEPE_StringElement DescripcionMotivoTraslado { get; set; }
        public FEPE_StringElement IndicadorTransbordo { get; set; }
        public FEPE_DecimalElement PesoBruto { get; set; }
        public FEPE_StringElement UnidadMedida { get; set; }
        public FEPE_IntElement NumeroBultosPallets { get; set; }

        #endregion ---------------- Properties ----------------

        #region ---------------- Constructors ----------------

        public DEA(int order, string separator, bool isRequired) : base(order, separator, isRequired)
        {
            this.Identifier = "DEA";
            this.Separator = "|";
            this.MotivoTraslado = new FEPE_StringElement(1, @"^.{0,2}$", true);
            this.DescripcionMotivoTraslado = new FEPE_StringElement(2, @"^.{0,100}$", false);
            this.IndicadorTransbordo = new FEPE_StringElement(3, @"^.{0,6}$", false);
            // Up to 12 integer digits and an optional point with 1–3 decimals: "1250.5" and ".5"
            // match, while "12." and "1.2345" fail; a minus sign or comma never matches.
            this.PesoBruto = new FEPE_DecimalElement(4, @"^\d{0,12}([\.]\d{1,3})?$", true);
            this.UnidadMedida = new FEPE_StringElement(5, @"^.{0,4}$", true);
            // Digits only, up to 12, so the count carries no sign or grouping characters.
            this.NumeroBultosPallets = new FEPE_IntElement(6, @"^[0-9]{0,12}$", false);
        }

        #endregion ---------------- Constructors ----------------
    }
}
