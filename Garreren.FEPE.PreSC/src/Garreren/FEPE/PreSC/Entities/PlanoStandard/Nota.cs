using Garreren.FEPE.PreSC.Entities.PlanoStandard.Elements;

namespace Garreren.FEPE.PreSC.Entities.PlanoStandard
{
    /// <summary>
    /// Additional note of the document, tagged "NOT": an optional code and the note text.
    /// </summary>
    public class Nota : FEPE_Standard_Base
    {
        [FEPE_Element_Data(Name = "Código de la nota")]
        public FEPE_StringElement Codigo { get; set; }
        [FEPE_Element_Data(Name = "Texto de la nota")]
        public FEPE_StringElement Texto { get; set; }

        public Nota()
        {
            this.Identifier = "NOT";
            this.Separator = ",";
            this.Codigo = new FEPE_StringElement(1, "^.{0,4}$", false);
            this.Texto = new FEPE_StringElement(2, "^.{0,250}$", true);
        }
    }
}
