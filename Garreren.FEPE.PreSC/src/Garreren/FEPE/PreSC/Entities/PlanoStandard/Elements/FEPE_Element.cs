/*
 * Base for single fields. It holds the position, pattern, required flag and visible flag, renders
 * as empty text, does no validation and always reports that it has data. Subclasses such as
 * FEPE_DateTimeElement override GetText.
 */
namespace Garreren.FEPE.PreSC.Entities.PlanoStandard.Elements
{
    public class FEPE_Element : IFEPE_Standard_Item
    {
        protected string Pattern { get; set; }
        public bool IsRequeried { get; set; }
        public bool Visible { get; set; }
        public int Order { get; set; }
        public FEPE_Element(int order, string pattern)
        {
            Order = order;
            Pattern = pattern;
            // Without the flag argument a field is both required and visible.
            IsRequeried = true;
            Visible = true;
        }
        public FEPE_Element(int order, string pattern, bool isRequeried)
        {
            Order = order;
            Pattern = pattern;
            IsRequeried = isRequeried;
            Visible = true;
        }
        public virtual string GetText()
        {
            return "";
        }
        public virtual void Validate()
        { }
        public virtual bool HasData()
        {
            return true;
        }
    }
}
