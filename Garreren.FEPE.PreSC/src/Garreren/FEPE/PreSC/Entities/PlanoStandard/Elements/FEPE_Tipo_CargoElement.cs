/*
 * Renders a Tipo_Cargo enum field, throwing EntityMappingException when a required field is left
 * NoAsignado.
 */
using Common.Entities;
using Garreren.FEPE.PreSC.Exceptions;

namespace Garreren.FEPE.PreSC.Entities.PlanoStandard.Elements
{
	public class FEPE_Tipo_CargoElement : FEPE_Element
	{
		public FEPE_Tipo_CargoElement(int order, string pattern) : base(order, pattern)
		{
		}

		public FEPE_Tipo_CargoElement(int order, string pattern, bool isRequeried)
			: base(order, pattern, isRequeried)
		{

		}

		public FEPE_Document_Enums.Tipo_Cargo Value { get; set; }

		public override string GetText()
		{
			if (IsRequeried && Value == FEPE_Document_Enums.Tipo_Cargo.NoAsignado)
				throw new EntityMappingException("El campo es obligatorio.", true);
			// Any value equal to zero returns empty. Other values render as the enum member name,
			// not its number.
			if (((int)Value) == 0) return "";
			return Value.ToString();
		}
	}
}
