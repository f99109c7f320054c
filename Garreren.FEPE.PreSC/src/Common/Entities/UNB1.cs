using Garreren.FEPE.PreSC.Entities.PlanoStandard.Elements;

namespace Common.Entities
{
    /// <summary>
    /// First header record of the UBL 2.0 flat document, tagged "UNA"; it opens the file before
    /// the "UNB" record (UNB2) and carries no fields.
    /// </summary>
    public class UNB1 : FEPE_Standard_Base
    {
        public UNB1(int order, string separator) :
            base(order, separator)
        {
            this.Identifier = "UNA";
        }
    }
}
