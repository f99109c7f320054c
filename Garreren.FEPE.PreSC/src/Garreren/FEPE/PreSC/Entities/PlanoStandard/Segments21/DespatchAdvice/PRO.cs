/*
 * Defines the "PRO" record with "|" as separator and the same eleven-element layout as DES. It
 * holds an integer identity number and type and a required name. Eight optional contact and
 * address strings follow at positions 4–11.
 */
using Garreren.FEPE.PreSC.Entities.PlanoStandard.Elements;

namespace Garreren.FEPE.PreSC.Entities.PlanoStandard.Segments21.DespatchAdvice
{
    public class PRO : FEPE_Standard_Base
    {
        #region ---------------- Properties ----------------

        public FEPE_IntElement NumeroDocumentoIdentidad { get; set; }
        public FEPE_IntElement TipoDocumentoIdentidad { get; set; }
        public FEPE_StringElement Denominacion { get; set; }
        public FEPE_StringElement CorreoElectronico { get; set; }
        public FEPE_StringElement CodigoUbigueo { get; set; }
        public FEPE_StringElement Direccion { get; set; }
        public FEPE_StringElement Urbanizacion { get; set; }
        public FEPE_StringElement Departamento { get; set; }
        public FEPE_StringElement Provincia { get; set; }
        public FEPE_StringElement Distrito { get; set; }
        public FEPE_StringElement CodigoPais { get; set; }

        #endregion ---------------- Properties ----------------

        #region ---------------- Constructors ----------------

        public PRO(int order, string separator, bool isRequired) : base(order, separator, isRequired)
        {
            this.Identifier = "PRO";
            this.Separator = "|";
            // Digits only, at most 11, where the matching DES and REM elements allow 15.
            this.NumeroDocumentoIdentidad = new FEPE_IntElement(1, @"^[0-9]{0,11}$", true);
            this.TipoDocumentoIdentidad = new FEPE_IntElement(2, @"^.{0,2}$", true);
            this.Denominacion = new FEPE_StringElement(3, @"^.{0,100}$", true);
            // Capped at 500 characters, against 780 for the same element in DES.
            this.CorreoElectronico = new FEPE_StringElement(4, @"^.{0,500}$", false);
            // This and the address elements that follow, at positions 5–11, carry the same caps as
            // in DES: 6, 200, 25, 30, 30, 30 and 2 characters, all optional.
            this.CodigoUbigueo = new FEPE_StringElement(5, @"^.{0,6}$", false);
            this.Direccion = new FEPE_StringElement(6, @"^.{0,200}$", false);
            this.Urbanizacion = new FEPE_StringElement(7, @"^.{0,25}$", false);
            this.Departamento = new FEPE_StringElement(8, @"^.{0,30}$", false);
            this.Provincia = new FEPE_StringElement(9, @"^.{0,30}$", false);
            this.Distrito = new FEPE_StringElement(10, @"^.{0,30}$", false);
            this.CodigoPais = new FEPE_StringElement(11, @"^.{0,2}$", false);
        }

        #endregion ---------------- Constructors ----------------
    }
}
