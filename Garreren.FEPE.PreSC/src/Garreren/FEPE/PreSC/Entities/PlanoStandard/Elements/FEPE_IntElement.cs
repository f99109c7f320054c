/*
 * Holds an integer field as raw text and checks it against a regular expression on output. It
 * throws EntityMappingException when a required value is missing or the text doesn't match.
 */
using System.Text.RegularExpressions;
using Garreren.FEPE.PreSC.Exceptions;

namespace Garreren.FEPE.PreSC.Entities.PlanoStandard.Elements
{
    public class FEPE_IntElement : FEPE_Element
    {
        public FEPE_IntElement(int order, string pattern) : base(order, pattern)
        {
        }

        public FEPE_IntElement(int order, string pattern, bool isRequeried) : base(order, pattern, isRequeried)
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
            // A null optional value becomes empty, but an empty optional string is still tested
            // against the pattern.
            if (Value == null) return "";
            if (!isValidRegex.IsMatch(Value))
                throw new EntityMappingException("El campo no es válido, debe ser numérico y/o excede el tamaño permitido.", true);
            // The text is matched untrimmed and returned trimmed, so " 42" that passes the pattern
            // comes out as "42".
            return Value.Trim();
        }
    }

}
