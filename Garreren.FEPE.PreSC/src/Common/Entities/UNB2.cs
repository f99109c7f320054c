/*
 * Models one delimited header record made of typed field elements. The constructor creates every
 * field with a number and a regular-expression pattern and presets a few values. Callers then fill
 * the properties. GetText renders the record as the identifier, a fixed processing and version
 * prefix, and the text GetItemsString builds from the elements with the same separator. Three
 * constant fields are reset on every render, so caller changes to them never reach the output.
 */
using Garreren.FEPE.PreSC.Entities.PlanoStandard;
using Garreren.FEPE.PreSC.Entities.PlanoStandard.Elements;

using Garreren.FEPE.PreSC.Entities;

namespace Common.Entities
{
    public class UNB2:FEPE_Standard_Base
    {

        public FEPE_Perfil_FacturaElement PerfilFactura { get; set; }
        public FEPE_Tipo_DocumentoElement TipoDocumento { get; set; }
        public FEPE_StringElement NumeroDocumento { get; set; }
        public FEPE_DateTimeElement FechaEmisionDocumento { get; set; }
        public FEPE_StringElement TipoMoneda { get; set; }
        public FEPE_StringElement NumeroDocumentoEmisor { get; set; }
        public FEPE_StringElement TipoDocumentoEntidadEmisor { get; set; }
        public FEPE_StringElement NombreComercialEmisor { get; set; }
        public FEPE_StringElement RazonSocialEmisor { get; set; }
        public FEPE_StringElement DomicilioFiscalEmisor { get; set; }
        public FEPE_StringElement DireccionEmisor { get; set; }
        public FEPE_StringElement UrbanizacionEmisor { get; set; }
        public FEPE_StringElement DepartamentoEmisor { get; set; }
        public FEPE_StringElement ProvinciaEmisor { get; set; }
        public FEPE_StringElement DistritoEmisor { get; set; }
        public FEPE_StringElement CodigoPaisEmisor { get; set; }
        public FEPE_StringElement NumeroDocumentoReceptor { get; set; }
        public FEPE_StringElement TipoDocumentoReceptor { get; set; }
        public FEPE_StringElement RazonSocialReceptor { get; set; }
        public FEPE_StringElement DireccionReceptor { get; set; }
        public FEPE_DecimalElement TotalNeto { get; set; }
        public FEPE_DecimalElement TotalImpuestos { get; set; }
        public FEPE_DecimalElement TotalImporteConImpuestos { get; set; }
        public FEPE_DecimalElement TotalDescuentos { get; set; }
        public FEPE_DecimalElement TotalCargosAplicados { get; set; }
        public FEPE_DecimalElement TotalImporte { get; set; }
        public FEPE_StringElement CodigoPlantilla { get; set; }
        public FEPE_StringElement EmailReceptor { get; set; }
        public FEPE_Tipo_Emision_CDPElement TipoEmision { get; set; }
        public FEPE_StringElement MotivoBaja { get; set; }
        public FEPE_StringElement CampoAdicional1 { get; set; }
        public FEPE_StringElement OrdenCompra { get; set; }
        public FEPE_StringElement CondicionesPago { get; set; }
        public FEPE_DateTimeElement FechaVencimiento { get; set; }
        public FEPE_StringElement NumeroResolucionSUNAT { get; set; }
        public FEPE_StringElement CodigoImpresora { get; set; }
        public FEPE_IntElement CantidadCopias { get; set; }
        public FEPE_DecimalElement SumatoriaDescuentosItemsMasGlobal { get; set; }
        public FEPE_StringElement IdentificadorTotalDescuentos { get; set; }
        public FEPE_DecimalElement ImporteTotalDescuentos { get; set; }
        public FEPE_StringElement TipoOperacion { get; set; }
        public FEPE_StringElement Codigo_FISE { get; set; }
        public FEPE_DecimalElement Valor_FISE { get; set; }
        public FEPE_DecimalElement TotalAnticipos { get; set; }
        public FEPE_StringElement CodigoLocalAnexoFactura { get; set; }
        public FEPE_StringElement HoraEmisionFactura { get; set; }
        public FEPE_StringElement HoraEmisionNotas { get; set; }
        public FEPE_StringElement CodigoLocalAnexoNotas { get; set; }
        public FEPE_StringElement UrbanizacionUsuario { get; set; }
        public FEPE_StringElement ProvinciaUsuario { get; set; }
        public FEPE_StringElement CodigoUbigeoUsuario { get; set; }
        public FEPE_StringElement DepartamentoUsuario { get; set; }
        public FEPE_StringElement DistritoUsuario { get; set; }
        public FEPE_StringElement CodigoPaisUsuario { get; set; }
        public FEPE_StringElement Incoterm { get; set; }
       


        /// <summary>
        /// order and separator are handed to the base class; Separator is later used both in the
        /// fixed prefix and for the element text.
        /// </summary>
        public UNB2(FEPE_Document_Enums.Tipo_Documento documentType, int order, string separator) :
            base(order, separator)
        {
            // GetText writes this identifier first, ahead of the separator and the fixed prefix.
            this.Identifier = "UNB";           

            // PerfilFactura and TipoDocumento start as NoAsignado until a caller assigns a value.
            PerfilFactura = new FEPE_Perfil_FacturaElement(1, "", false);
            PerfilFactura.Value = FEPE_Document_Enums.Perfil_Factura.NoAsignado;
            TipoDocumento = new FEPE_Tipo_DocumentoElement(2, "");
            TipoDocumento.Value = FEPE_Document_Enums.Tipo_Documento.NoAsignado;
            // Patterns of the form ^.{0,N}$ allow at most N characters of any kind, and an empty
            // value also matches; with N = 13, a 14-character number fails.
            NumeroDocumento = new FEPE_StringElement(3, "^.{0,13}$", true);
            FechaEmisionDocumento = new FEPE_DateTimeElement(4, "", true);
            TipoMoneda = new FEPE_StringElement(5, "^.{0,3}$", true);
            NumeroDocumentoEmisor = new FEPE_StringElement(6, "^.{0,11}$", true);
            TipoDocumentoEntidadEmisor = new FEPE_StringElement(7, "", true);
            // Preset here, and GetText sets "6" again before rendering, so a caller's value is
            // overwritten.
            TipoDocumentoEntidadEmisor.Value = "6";
            NombreComercialEmisor = new FEPE_StringElement(8, "^.{0,100}$", false);
            RazonSocialEmisor = new FEPE_StringElement(9, "^.{0,100}$",true);
            DomicilioFiscalEmisor = new FEPE_StringElement(10, "^.{0,6}$", false);
            DireccionEmisor = new FEPE_StringElement(11, "^.{0,100}$", false);
            UrbanizacionEmisor = new FEPE_StringElement(12, "^.{0,25}$", false);
            DepartamentoEmisor = new FEPE_StringElement(13, "^.{0,30}$", false);
            ProvinciaEmisor = new FEPE_StringElement(14, "^.{0,30}$", false);
            DistritoEmisor = new FEPE_StringElement(15, "^.{0,30}$",false);
            CodigoPaisEmisor = new FEPE_StringElement(16, "^.{0,2}$", false);
            NumeroDocumentoReceptor = new FEPE_StringElement(17, "^.{0,15}$", false);
            TipoDocumentoReceptor = new FEPE_StringElement(18, "^.{0,1}$", true);
            RazonSocialReceptor = new FEPE_StringElement(19, "^.{0,100}$", true);
            DireccionReceptor = new FEPE_StringElement(20, "^.{0,100}$", false);
            // Amount pattern: up to 12 integer digits and an optional dot with one or two
            // decimals; "1234.5" and ".5" match, "1234.567" and "12." do not, and the empty string
            // matches.
            TotalNeto = new FEPE_DecimalElement(21, "^\\d{0,12}([\\.]\\d{1,2})?$", true);
            TotalImpuestos = new FEPE_DecimalElement(22, "^\\d{0,12}([\\.]\\d{1,2})?$", true);
            TotalImporteConImpuestos = new FEPE_DecimalElement(23, "^\\d{0,12}([\\.]\\d{1,2})?$", false);
            TotalDescuentos = new FEPE_DecimalElement(24, "^\\d{0,12}([\\.]\\d{1,2})?$", false);
            TotalCargosAplicados = new FEPE_DecimalElement(25, "^\\d{0,12}([\\.]\\d{1,2})?$", false);
            TotalImporte = new FEPE_DecimalElement(26, "^\\d{0,12}([\\.]\\d{1,2})?$", true);
            CodigoPlantilla = new FEPE_StringElement(27, "^.{0,10}$", false);
            // E-mail text may be up to 1280 characters.
            EmailReceptor = new FEPE_StringElement(28, "^.{0,1280}$", false);
            TipoEmision = new FEPE_Tipo_Emision_CDPElement(29, "", true);
            // Emission type defaults to Emitido unless a caller changes it.
            TipoEmision.Value = FEPE_Document_Enums.Tipo_Emision_CDP.Emitido;
            MotivoBaja = new FEPE_StringElement(30, "^.{0,100}$", false);
            CampoAdicional1 = new FEPE_StringElement(31, "^.{0,100}$", false);
            OrdenCompra = new FEPE_StringElement(32, "^.{0,20}$", false);
            CondicionesPago = new FEPE_StringElement(33, "^.{0,70}$", false);
            FechaVencimiento = new FEPE_DateTimeElement(34, "", false);
            NumeroResolucionSUNAT = new FEPE_StringElement(35, "^.{0,25}$", true);
            // This pattern uses \d{0,2} after the dot, so "12." matches here, unlike the other
            // amount fields.
            SumatoriaDescuentosItemsMasGlobal = new FEPE_DecimalElement(36, @"^\d{0,12}([\.]\d{0,2})?$", false);
            CodigoImpresora = new FEPE_StringElement(37, @"^.{0,5}$", false);
            // One to five digits are required: the empty string fails, and the largest accepted
            // value is 99999.
            CantidadCopias = new FEPE_IntElement(38, @"^[0-9]{1,5}$", false);
            // No value is set here; GetText assigns "2005" at render time.
            IdentificadorTotalDescuentos = new FEPE_StringElement(39, "", false);
            ImporteTotalDescuentos = new FEPE_DecimalElement(40, @"^\d{0,12}([\.]\d{1,2})?$", false);
            // Accepts zero to two digits only, such as "01"; letters fail.
            TipoOperacion = new FEPE_StringElement(41, @"^\d{0,2}$", false);
            Codigo_FISE = new FEPE_StringElement(42, @"^\d{0,4}$", false);
            // "3001" fits the four-digit pattern, and GetText resets it to "3001" on every render.
            Codigo_FISE.Value = "3001";
            Valor_FISE = new FEPE_DecimalElement(43, @"^\d{0,12}([\.]\d{1,2})?$", false);            
            // Allows up to 15 integer digits, three more than the other amount patterns, with the
            // same one or two decimals.
            TotalAnticipos = new FEPE_DecimalElement(44, @"^\d{0,15}([\.]\d{1,2})?$", false);
            CodigoLocalAnexoFactura = new FEPE_StringElement(45, @"^.{0,4}$", false);
            // Time must be 24-hour HH:mm:ss with two-digit parts; "23:59:59" matches, while
            // "24:00:00" and "9:05:00" fail.
            HoraEmisionFactura = new FEPE_StringElement(46, @"^([0-1][0-9]|2[0-3])(:)([0-5][0-9])(:)([0-5][0-9])$", false);
            HoraEmisionNotas = new FEPE_StringElement(45, @"^([0-1][0-9]|2[0-3])(:)([0-5][0-9])(:)([0-5][0-9])$", false);
            CodigoLocalAnexoNotas = new FEPE_StringElement(46, @"^.{0,4}$", false);            
            // These fields hold the same kinds of location data as the issuer fields, with the
            // same length limits: 25 characters for the urbanización, 30 for each named area, 6
            // for the code and 2 for the country.
            UrbanizacionUsuario= new FEPE_StringElement(47, @"^.{0,25}$", false);
            ProvinciaUsuario= new FEPE_StringElement(48, @"^.{0,30}$", false);
            CodigoUbigeoUsuario= new FEPE_StringElement(49, @"^.{0,6}$", false);
            DepartamentoUsuario= new FEPE_StringElement(50, @"^.{0,30}$", false);
            DistritoUsuario= new FEPE_StringElement(51, @"^.{0,30}$", false);
            CodigoPaisUsuario= new FEPE_StringElement(52, @"^.{0,2}$", false);
            // Incoterm text may be up to three characters.
            Incoterm = new FEPE_StringElement(53, @"^.{0,3}$", false);
        }


        /// <summary>
        /// Builds the record text from the current element values, after first resetting the fixed
        /// ones.
        /// </summary>
        public override string GetText()
        {
            // These three assignments run before the text is built, so each render emits the same
            // constants, whatever callers set.
            TipoDocumentoEntidadEmisor.Value = "6";
            IdentificadorTotalDescuentos.Value = "2005";
            Codigo_FISE.Value = "3001";

            // With separator "|", the output begins "UNB|PROCESAMIENTO|2.0|1.0|" and continues
            // with the text GetItemsString returns for "|".
            return Identifier + string.Format("{0}PROCESAMIENTO{0}2.0{0}1.0{0}", Separator) + this.GetItemsString(Separator);

        }

    }
}
