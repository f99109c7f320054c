/*
 * Holds a true/false field and writes it as "1" or "0".
 */
namespace Garreren.FEPE.PreSC.Entities.PlanoStandard.Elements
{
    public class FEPE_BooleanElement : FEPE_Element
    {
        public FEPE_BooleanElement(int order, string pattern) : base(order, pattern)
        {
        }

        public FEPE_BooleanElement(int order, string pattern, bool isRequeried) : base(order, pattern, isRequeried)
        {
        }
        
        public bool Value { get; set; }

        /// <summary>
        /// The pattern and required flag are not checked, and an unset Value is false, which gives
        /// "0".
        /// </summary>
        public override string GetText()
        {
            return Value ? "1" : "0";
        }
    }
}
