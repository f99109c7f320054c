/*
 * Holds a free-text field value and renders it only after checking it against the element's
 * regular-expression Pattern.
 */
using Garreren.FEPE.PreSC.Exceptions;
using System;
using System.Text.RegularExpressions;

namespace Garreren.FEPE.PreSC.Entities.PlanoStandard.Elements
{
    public class FEPE_StringElement : FEPE_Element
    {
        public FEPE_StringElement(int order, string pattern) : base(order, pattern)
        {
        }
		
		public FEPE_StringElement(int order, string pattern, bool isRequeried)
			: base(order, pattern, isRequeried)
		{
			
		}

       public string Value { get; set; }

        public override string GetText()
        {
			Regex rgx = new Regex(Pattern);
			// A required field fails on null or empty. An optional null value returns empty
			// without the pattern check.
			if (IsRequeried && String.IsNullOrEmpty(Value))
			{
				throw new EntityMappingException("El campo es obligatorio.", true);
			}
			if (Value == null) return "";
			if (!rgx.IsMatch(Value))
				throw new EntityMappingException("El campo no es válido, no cumple con el formato y/o excede el tamaño permitido.", true);
			// The pattern is matched against the untrimmed Value, and only the returned text is
			// trimmed.
			return Value.Trim();
        }
    }
}
