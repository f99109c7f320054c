/*
 * Renders a Tipos_Descuentos enum field as a numeric code, rejecting NoAsignado when the field is
 * required.
 */
using Common.Entities;
using Garreren.FEPE.PreSC.Exceptions;

namespace Garreren.FEPE.PreSC.Entities.PlanoStandard.Elements
{
	public class FEPE_Tipos_DescuentosElement : FEPE_Element
	{
		public FEPE_Tipos_DescuentosElement(int order, string pattern) : base(order, pattern)
		{
		}

		public FEPE_Tipos_DescuentosElement(int order, string pattern, bool isRequeried)
			: base(order, pattern, isRequeried)
		{

		}

		public FEPE_Document_Enums.Tipos_Descuentos Value { get; set; }


		public override string GetText()
		{
			if (IsRequeried && Value == FEPE_Document_Enums.Tipos_Descuentos.NoAsignado)
				throw new EntityMappingException("El campo es obligatorio.", true);
			if (((int)Value) == 0) return "";
			// The code is padded to at least three digits, so 5 becomes 005 and 42 becomes 042.
			// Zero has already returned empty.
			return ((int)Value).ToString("000");
		}
	}
}
