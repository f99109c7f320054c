/*
 * Holds a decimal field as raw text and checks it against a regular expression on output. It
 * throws EntityMappingException when a required value is missing or the text doesn't match.
 */
using System.Text.RegularExpressions;
using Garreren.FEPE.PreSC.Exceptions;

namespace Garreren.FEPE.PreSC.Entities.PlanoStandard.Elements
{
    public class FEPE_DecimalElement : FEPE_Element
    {
        public FEPE_DecimalElement(int order, string pattern) : base(order, pattern)
        {
        }

        public FEPE_DecimalElement(int order, string pattern, bool isRequeried) : base(order, pattern, isRequeried)
        {
        }

        public string Value { get; set; }

        public override string GetText()
        {
            var isValidRegex = new Regex(Pattern);
            if (IsRequeried && string.IsNullOrEmpty(Value))
            {
                throw new EntityMappingException("El campo es obligatorio.", true);
            }
            // A null optional value is written as empty, but an empty optional string still goes
            // through the regex check.
            if (Value == null) return "";
            // IsMatch succeeds on a match anywhere in the text unless the pattern is anchored.
            if (!isValidRegex.IsMatch(Value))
                throw new EntityMappingException("El campo no es válido, debe ser numérico y/o excede el tamaño permitido. ", true);
            // The check runs on the untrimmed text, but the trimmed text is returned.
            return Value.Trim();
        }
    }
}
