/*
 * Defines the "DES" record with "|" as separator. It holds an integer identity number and type and
 * a required name. Eight optional contact and address strings follow at positions 4–11. Each
 * string element is checked by a pattern that limits only its length.
 */
using Garreren.FEPE.PreSC.Entities.PlanoStandard.Elements;

namespace Garreren.FEPE.PreSC.Entities.PlanoStandard.Segments21.DespatchAdvice
{
    public class DES : FEPE_Standard_Base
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

        public DES(int order, string separator, bool isRequired) : base(order, separator, isRequired)
        {
            this.Identifier = "DES";
            this.Separator = "|";
            // Digits only, at most 15; letters, spaces or a sign fail the pattern.
            this.NumeroDocumentoIdentidad = new FEPE_IntElement(1, @"^[0-9]{0,15}$", true);
            this.TipoDocumentoIdentidad = new FEPE_IntElement(2, @"[0-9]{0,1}$", true);
            this.Denominacion = new FEPE_StringElement(3, @"^.{0,100}$", true);
            // Allows up to 780 characters, the longest cap of any element in this record.
            this.CorreoElectronico = new FEPE_StringElement(4, @"^.{0,780}$", false);
            this.CodigoUbigueo = new FEPE_StringElement(5, @"^.{0,6}$", false);
            this.Direccion = new FEPE_StringElement(6, @"^.{0,200}$", false);
            this.Urbanizacion = new FEPE_StringElement(7, @"^.{0,25}$", false);
            // Departamento, Provincia and Distrito share the same 30-character cap.
            this.Departamento = new FEPE_StringElement(8, @"^.{0,30}$", false);
            this.Provincia = new FEPE_StringElement(9, @"^.{0,30}$", false);
            this.Distrito = new FEPE_StringElement(10, @"^.{0,30}$", false);
            // Two characters at most; like every optional string here, an empty value also matches
            // its pattern.
            this.CodigoPais = new FEPE_StringElement(11, @"^.{0,2}$", false);
        }

        #endregion ---------------- Constructors ----------------
    }
}
