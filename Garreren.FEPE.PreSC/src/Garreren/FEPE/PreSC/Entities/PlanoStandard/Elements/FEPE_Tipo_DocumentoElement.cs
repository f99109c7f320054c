/*
 * Renders a Tipo_Documento enum field as its numeric code, rejecting NoAsignado when the field is
 * required.
 */
using Common.Entities;
using Garreren.FEPE.PreSC.Exceptions;

namespace Garreren.FEPE.PreSC.Entities.PlanoStandard.Elements
{
	public class FEPE_Tipo_DocumentoElement : FEPE_Element
	{
		public FEPE_Tipo_DocumentoElement(int order, string pattern) : base(order, pattern)
		{
		}

		public FEPE_Tipo_DocumentoElement(int order, string pattern, bool isRequeried)
			: base(order, pattern, isRequeried)
		{

		}

		public FEPE_Document_Enums.Tipo_Documento Value { get; set; }

		public override string GetText()
		{
			if (IsRequeried && Value == FEPE_Document_Enums.Tipo_Documento.NoAsignado)
				throw new EntityMappingException("El campo es obligatorio.", true);
			if (((int)Value) == 0) return "";
			// The code is zero-padded to at least two digits, so 1 renders as 01 and 12 stays 12.
			// Zero has already returned empty.
			return ((int)Value).ToString("00");
		}
	}
}
