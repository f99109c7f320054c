/*
 * Defines the "REM" record with "|" as separator, following the DES layout without the e-mail
 * element. It holds an integer identity number and type and a required name. Seven optional
 * address strings follow at positions 4–10.
 */
using Garreren.FEPE.PreSC.Entities.PlanoStandard.Elements;

namespace Garreren.FEPE.PreSC.Entities.PlanoStandard.Segments21.DespatchAdvice
{
    public class REM : FEPE_Standard_Base
    {
        #region ---------------- Properties ----------------

        public FEPE_IntElement NumeroDocumentoIdentidad { get; set; }
        public FEPE_IntElement TipoDocumentoIdentidad { get; set; }
        public FEPE_StringElement Denominacion { get; set; }
        public FEPE_StringElement CodigoUbigueo { get; set; }
        public FEPE_StringElement Direccion { get; set; }
        public FEPE_StringElement Urbanizacion { get; set; }
        public FEPE_StringElement Departamento { get; set; }
        public FEPE_StringElement Provincia { get; set; }
        public FEPE_StringElement Distrito { get; set; }
        public FEPE_StringElement CodigoPais { get; set; }

        #endregion ---------------- Properties ----------------

        #region ---------------- Constructors ----------------

        public REM(int order, string separator, bool isRequired) : base(order, separator, isRequired)
        {
            this.Identifier = "REM";
            this.Separator = "|";
            // Digits only, up to 15, the same limit as in DES.
            this.NumeroDocumentoIdentidad = new FEPE_IntElement(1, @"^[0-9]{0,15}$", true);
            this.TipoDocumentoIdentidad = new FEPE_IntElement(2, @"[0-9]{0,1}$", true);
            this.Denominacion = new FEPE_StringElement(3, @"^.{0,100}$", true);
            // With no e-mail element, each later number is one lower than its DES counterpart;
            // CodigoPais, for example, is 10 here and 11 in DES.
            this.CodigoUbigueo = new FEPE_StringElement(4, @"^.{0,6}$", false);
            this.Direccion = new FEPE_StringElement(5, @"^.{0,200}$", false);
            this.Urbanizacion = new FEPE_StringElement(6, @"^.{0,25}$", false);
            this.Departamento = new FEPE_StringElement(7, @"^.{0,30}$", false);
            this.Provincia = new FEPE_StringElement(8, @"^.{0,30}$", false);
            this.Distrito = new FEPE_StringElement(9, @"^.{0,30}$", false);
            // Two characters at most, and an empty value also matches the pattern.
            this.CodigoPais = new FEPE_StringElement(10, @"^.{0,2}$", false);
        }

        #endregion ---------------- Constructors ----------------
    }
}
