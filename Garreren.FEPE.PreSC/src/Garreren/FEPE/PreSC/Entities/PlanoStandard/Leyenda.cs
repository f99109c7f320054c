using Garreren.FEPE.PreSC.Entities.PlanoStandard.Elements;

namespace Garreren.FEPE.PreSC.Entities.PlanoStandard
{
    /// <summary>
    /// Legend of the document, tagged "LEY": the SUNAT legend code and its text.
    /// </summary>
    public class Leyenda : FEPE_Standard_Base
    {
        [FEPE_Element_Data(Name = "Código de la leyenda")]
        public FEPE_StringElement Codigo { get; set; }
        [FEPE_Element_Data(Name = "Texto de la leyenda")]
        public FEPE_StringElement Texto { get; set; }

        public Leyenda()
        {
            this.Identifier = "LEY";
            this.Separator = ",";
            this.Codigo = new FEPE_StringElement(1, "^.{0,4}$", true);
            this.Texto = new FEPE_StringElement(2, "^.{0,200}$", true);
        }
    }
}
