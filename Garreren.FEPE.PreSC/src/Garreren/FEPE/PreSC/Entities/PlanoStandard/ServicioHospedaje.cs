/*
 * Defines a two-element record tagged "SER": an integer code at position 1 and a description of up
 * to 250 characters at position 2.
 */
using Garreren.FEPE.PreSC.Entities.PlanoStandard.Elements;

namespace Garreren.FEPE.PreSC.Entities.PlanoStandard
{
    public class ServicioHospedaje : FEPE_Standard_Base
    {
        public FEPE_IntElement Codigo { get; set; }
        public FEPE_StringElement Descripcion { get; set; }

        public ServicioHospedaje()
        {
            this.Identifier = "SER";
            // Needs 1 to 4 digits: "42" matches, while "" and "12345" do not.
            Codigo = new FEPE_IntElement(
                                1,
                                "^[0-9]{1,4}$",
                                true
                                );
            Descripcion = new FEPE_StringElement(
                                2,
                                "^.{0,250}$",
                                true
                                );
        }

		/// <summary>
		/// Returns the base text unchanged, so this override behaves exactly as the base method.
		/// </summary>
		public override string GetText()
	    {
			return base.GetText();
	    }
    }
}
