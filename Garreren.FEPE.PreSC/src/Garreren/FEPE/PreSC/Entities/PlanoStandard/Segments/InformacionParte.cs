using Garreren.FEPE.PreSC.Entities.PlanoStandard.Elements;

namespace Garreren.FEPE.PreSC.Entities.PlanoStandard.Segments
{
    /// <summary>
    /// Información de las partes del comprobante
    /// </summary>
    /// <remarks></remarks>
    public class InformacionParte : FEPE_Standard_Base
    {
        /// <summary>
        /// Número de DNI/CE/RUC según el tipo de documento de identidad
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        public FEPE_StringElement NumeroDocumentoIdentificacion { get; set; }
        /// <summary>
        /// Tipo de documento de identidad. NOTA: Catalogo No. 06
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        public FEPE_IntElement TipoDocumentoIdentificacion { get; set; }
        /// <summary>
        /// Nombre o Razón social según el tipo de documento de identidad
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        public FEPE_StringElement RazonSocial { get; set; }
        /// <summary>
        /// Nombre comercial del emisor
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        public FEPE_StringElement NombreComercial { get; set; }
        /// <summary>
        /// Código de Ubigeo
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        public FEPE_StringElement CodigoUbigeo { get; set; }
         /// <summary>
        /// Dirección del domicilio fiscal
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
       public FEPE_StringElement Direccion { get; set; }
        /// <summary>
        /// Urbanización
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        public FEPE_StringElement Urbanizacion { get; set; }
        /// <summary>
        /// Provincia
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        public FEPE_StringElement Provincia { get; set; }
        /// <summary>
        /// Departamento
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        public FEPE_StringElement Departamento { get; set; }
        /// <summary>
        /// Distrito
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        public FEPE_StringElement Distrito { get; set; }
        /// <summary>
        /// País
        /// </summary>
        /// <value></value>
        /// <returns></returns>
        /// <remarks></remarks>
        public FEPE_StringElement PaisCodigoPostal { get; set; }
        /// <summary>
        /// Constructor InformacionParte
        /// </summary>
        /// <param name="order"></param>
        /// <param name="separator"></param>
        /// <remarks></remarks>
        public InformacionParte(int order, string separator) : base(order, separator)
        {
            // InformacionParte sets no Identifier. Each subclass (CLI, PRO, EMI) supplies its own.
            NumeroDocumentoIdentificacion = new FEPE_StringElement(1, @"^.{0,11}$");
            // This accepts a single digit or an empty value. For example, "6" matches, but "10"
            // does not.
            TipoDocumentoIdentificacion = new FEPE_IntElement(2, @"^[0-9]{0,1}$");
            // The name allows up to 1500 characters.
            RazonSocial = new FEPE_StringElement(3, @"^.{0,1500}$");
            // Every field from order 4 onward is passed false, and only orders 1 to 3 use the
            // default.
            NombreComercial = new FEPE_StringElement(4, @"^.{0,1500}$", false);
            // The code holds at most 6 characters.
            CodigoUbigeo = new FEPE_StringElement(5, @"^.{0,6}$", false);
            Direccion = new FEPE_StringElement(6, @"^.{0,100}$", false);
            Urbanizacion = new FEPE_StringElement(7, @"^.{0,30}$", false);
            Provincia = new FEPE_StringElement(8, @"^.{0,30}$", false);
            Departamento = new FEPE_StringElement(9, @"^.{0,30}$", false);
            Distrito = new FEPE_StringElement(10, @"^.{0,30}$", false);
            // The country code holds at most 2 characters.
            PaisCodigoPostal = new FEPE_StringElement(11, @"^.{0,2}$", false);
        }

    }
}
