/*
 * Renders a Tipo_Emision_CDP enum field as its plain integer value.
 */
using Common.Entities;

namespace Garreren.FEPE.PreSC.Entities.PlanoStandard.Elements
{
	public class FEPE_Tipo_Emision_CDPElement : FEPE_Element
	{
		public FEPE_Tipo_Emision_CDPElement(int order, string pattern) : base(order, pattern)
		{
		}

		public FEPE_Tipo_Emision_CDPElement(int order, string pattern, bool isRequeried)
			: base(order, pattern, isRequeried)
		{

		}

		public FEPE_Document_Enums.Tipo_Emision_CDP Value { get; set; }

		public override string GetText()
		{
			// There is no required check and no empty case, so zero renders as 0.
			return ((int)Value).ToString();
		}
	}
}
