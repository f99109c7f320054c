/*
 * Describes the layout of several record types in a delimited text format, where each class is one
 * line kind tagged by a short code. Every class derives from FEPE_Standard_Base and, in its
 * constructor, sets an Identifier and creates one element object per field. Each element gets a
 * position number, a regular-expression pattern and, in most cases, a boolean flag. All fields are
 * created in the constructor, so a new instance already holds a full set of element objects. DPN
 * and GIH also set a comma Separator, and InformacionAdicionalPercepcion passes its order and
 * separator to the base constructor.
 */
using Garreren.FEPE.PreSC.Entities.PlanoStandard.Elements;
namespace Garreren.FEPE.PreSC.Entities.PlanoStandard
{
    /// <summary>
    /// Detraccion pesquera
    /// </summary>
    public class DPN : FEPE_Standard_Base
    {
        public FEPE_StringElement NumeroDocumentoBeneficiario { get; set; }
        public FEPE_StringElement TipoDocumentoBeneficiario { get; set; }
        public FEPE_StringElement ApellidosNombresBeneficiario { get; set; }

        /// <summary>
        /// Field positions run 1 to 3 in the same order as the properties above, and the Separator
        /// is fixed to a comma here rather than left to the base class.
        /// </summary>
        public DPN()
        {
            this.Identifier = "DPN";
            this.Separator = ",";
            // The pattern "^.{0,15}$" accepts any run of 0 to 15 non-newline characters, so an
            // empty string matches; for example, a 15-character document number passes and a
            // 16-character one fails.
            this.NumeroDocumentoBeneficiario = new FEPE_StringElement(1, "^.{0,15}$", false);
            // The limit of one character means a value such as "6" fits, while "06" does not.
            this.TipoDocumentoBeneficiario = new FEPE_StringElement(2, "^.{0,1}$", false);
            this.ApellidosNombresBeneficiario = new FEPE_StringElement(3, "^.{0,100}$", false);
        }
    }

    /// <summary>
    /// Informacion del emisor
    /// </summary>
    public class GIH : FEPE_Standard_Base
    {
        public FEPE_StringElement Descripcion { get; set; }
        public FEPE_StringElement ValorCatalogo { get; set; }
        public FEPE_StringElement CodigoUbigeo { get; set; }
        public FEPE_StringElement DireccionCompleta { get; set; }
        public FEPE_StringElement Urbanizacion { get; set; }
        public FEPE_StringElement Provincia { get; set; }
        public FEPE_StringElement Departamento { get; set; }
        public FEPE_StringElement Distrito { get; set; }
        /// <summary>
        /// Has the same constructor shape as DPN, with eight fields numbered 1 to 8 and a comma
        /// separator.
        /// </summary>
        public GIH()
        {
            this.Identifier = "GIH";
            this.Separator = ",";
            // The first two fields pass true as the third argument, and fields 3 to 8 pass false.
            this.Descripcion = new FEPE_StringElement(1, "^.{0,100}$", true);
            this.ValorCatalogo = new FEPE_StringElement(2, "^.{0,100}$", true);
            // The pattern allows up to 6 characters, so a six-digit code such as "150101" passes,
            // while a seventh character makes the match fail.
            this.CodigoUbigeo = new FEPE_StringElement(3, "^.{0,6}$", false);
            this.DireccionCompleta = new FEPE_StringElement(4, "^.{0,100}$", false);
            this.Urbanizacion = new FEPE_StringElement(5, "^.{0,25}$", false);
            this.Provincia = new FEPE_StringElement(6, "^.{0,30}$", false);
            this.Departamento = new FEPE_StringElement(7, "^.{0,30}$", false);
            this.Distrito = new FEPE_StringElement(8, "^.{0,30}$", false);
        }
    }

    /// <summary>
    /// Detalle de informacion adicional de cabecera de percepción
    /// </summary>
    public class InformacionAdicionalPercepcion : FEPE_Standard_Base
    {
        public FEPE_StringElement IndicadorEmisionExcepcional { get; set; }
        /// <summary>
        /// This is the only class here that takes its order and separator from the caller and
        /// forwards them to the base constructor. Because of that, it has no parameterless
        /// constructor, and callers must pick the separator.
        /// </summary>
        public InformacionAdicionalPercepcion(int order, string separator) : base(order, separator)
        {
            this.Identifier = "IAD";
            this.IndicadorEmisionExcepcional = new FEPE_StringElement(1, "^.{0,2}$", false);
        }
    }

    /// <summary>
    /// Unlike the other classes, its three elements use the two-argument element constructor with
    /// no boolean flag, and it does not assign Separator, so whatever the base class sets stays in
    /// effect.
    /// </summary>
    public class DescripcionTributo : FEPE_Standard_Base
    {
        public DescripcionTributo()
        {
            this.Identifier = "CON";
            // Codes of up to four characters fit, so "1000" passes and "10000" fails.
            this.Codigo = new FEPE_StringElement(1, "^.{0,4}$");
            this.Valor = new FEPE_StringElement(2, "^.{0,250}$");
            this.Descripcion = new FEPE_StringElement(3, "^.{0,100}$");
        }
        public FEPE_StringElement Codigo { get; set; }

        /// <summary>
        /// Valor del concepto en formato YAML (Ver estructura con ejemplos).
        /// </summary>
        public FEPE_StringElement Valor { get; set; }

        /// <summary>
        /// Descripción
        /// </summary>
        public FEPE_StringElement Descripcion { get; set; }
    }

    /// <summary>
    /// Información de cargos y descuentos de línea para Notas de Débito/Crédito.
    /// </summary>
    public class DescuentoItemNota : FEPE_Standard_Base
    {
        public FEPE_Tipo_CargoElement TipoCargo { get; set; }
        public FEPE_StringElement TipoDescuento { get; set; }
        public FEPE_StringElement Motivo { get; set; }
        public FEPE_DecimalElement ImporteFinal { get; set; }
        public FEPE_DecimalElement PorcentajeDescuento { get; set; }
        public FEPE_IntElement NumeroItem { get; set; }
        public FEPE_DecimalElement ImporteOriginalItem { get; set; }

        /// <summary>
        /// The position numbers are set here and do not follow the order in which the properties
        /// are declared. NumeroItem is field 1 and TipoCargo is field 3, even though TipoCargo is
        /// declared first.
        /// </summary>
        public DescuentoItemNota()
        {
            this.Identifier = "IDE";
            // This pattern requires 1 to 5 digits, unlike the string patterns, so an empty value
            // fails. For example, "12" and "99999" pass, while "" and "100000" fail.
            this.NumeroItem = new FEPE_IntElement(1, "^[0-9]{1,5}$");
            // The pattern allows up to 12 integer digits followed by an optional point and one or
            // two decimals. For example, "1500.5" and ".75" pass (zero integer digits are
            // allowed), "1500.555" fails on the third decimal, and "" passes.
            this.ImporteOriginalItem = new FEPE_DecimalElement(2, "^\\d{0,12}([\\.]\\d{1,2})?$");
            // It uses an empty pattern string rather than a length limit, with TipoCargo built
            // from its own element type.
            this.TipoCargo = new FEPE_Tipo_CargoElement(3, "", true);
            this.TipoDescuento = new FEPE_StringElement(4, "^.{0,2}$", false);
            this.Motivo = new FEPE_StringElement(5, "^.{0,100}$", true);
            this.ImporteFinal = new FEPE_DecimalElement(6, "^\\d{0,12}([\\.]\\d{1,2})?$", true);
            // The percentage pattern caps the integer part at three digits, so "100.00" passes and
            // "1000" fails.
            this.PorcentajeDescuento = new FEPE_DecimalElement(7, "^\\d{0,3}([\\.]\\d{1,2})?$", false);
        }
    }

    /// <summary>
    /// Does not assign Separator, so the base class value applies. Its four fields are numbered 1
    /// to 4 in declaration order.
    /// </summary>
    public class DocumentoReferencia : FEPE_Standard_Base
    {
        public FEPE_StringElement NumeroDocumento { get; set; }
        public FEPE_Tipo_DocumentoElement TipoDocumento { get; set; }
        public FEPE_DateTimeElement FechaEmision { get; set; }
        public FEPE_StringElement DescripcionTipoFactura { get; set; }

        public DocumentoReferencia()
        {
            this.Identifier = "DOC";
            this.NumeroDocumento = new FEPE_StringElement(1, "^.{0,13}$", true);
            // The document type uses its own element type, FEPE_Tipo_DocumentoElement, limited
            // here to two characters.
            this.TipoDocumento = new FEPE_Tipo_DocumentoElement(2, "^.{0,2}$", true);
            // The date uses a ten-character pattern, which fits a value such as "2020-01-31".
            this.FechaEmision = new FEPE_DateTimeElement(3, "^.{0,10}$", false);
            this.DescripcionTipoFactura = new FEPE_StringElement(4, "^.{0,100}$", false);
        }
    }

    /// <summary>
    /// Holds three fields under the identifier REM, and only the first two pass true as the flag.
    /// </summary>
    public class GuiaRemision : FEPE_Standard_Base
    {
        public FEPE_StringElement NumeroGuia { get; set; }
        public FEPE_StringElement TipoDocumentoReferencia { get; set; }
        public FEPE_DateTimeElement FechaEmision { get; set; }
        public GuiaRemision()
        {
            this.Identifier = "REM";
            this.NumeroGuia = new FEPE_StringElement(1, "^.{0,30}$", true);
            this.TipoDocumentoReferencia = new FEPE_StringElement(2, "^.{0,2}$", true);
            // Unlike DocumentoReferencia.FechaEmision, this date element gets an empty pattern
            // instead of a ten-character limit.
            this.FechaEmision = new FEPE_DateTimeElement(3, "", false);
        }
    }

    public class ImpuestoItem : FEPE_Standard_Base
    {
        public FEPE_DecimalElement ImporteTotal { get; set; }
        public FEPE_DecimalElement BaseImponible { get; set; }
        public FEPE_DecimalElement ImporteExplicito { get; set; }
        public FEPE_DecimalElement PorcentajeAplicarBaseImponible { get; set; }
        public FEPE_StringElement TipoAfectacionIGV { get; set; }
        public FEPE_StringElement SistemaISC { get; set; }
        public FEPE_StringElement CategoriaTributo { get; set; }
        public FEPE_StringElement NombreTributo { get; set; }
        public FEPE_StringElement CodigoTipoTributo { get; set; }

        /// <summary>
        /// Numbers nine fields from 1 to 9 in declaration order. Fields 1, 3, 7 and 8 pass true and
        /// the rest pass false.
        /// </summary>
        public ImpuestoItem()
        {
            this.Identifier = "IIM";
            // The amount patterns match DescuentoItemNota: up to 12 integer digits and up to two
            // decimals, so "0.18" and "123456789012.99" pass.
            this.ImporteTotal = new FEPE_DecimalElement(1, "^\\d{0,12}([\\.]\\d{1,2})?$", true);
            this.BaseImponible = new FEPE_DecimalElement(2, "^\\d{0,12}([\\.]\\d{1,2})?$", false);
            this.ImporteExplicito = new FEPE_DecimalElement(3, "^\\d{0,12}([\\.]\\d{1,2})?$", true);
            // The percentage allows three integer digits, so "18" or "18.00" fit and "1800" fails.
            this.PorcentajeAplicarBaseImponible = new FEPE_DecimalElement(4, "^\\d{0,3}([\\.]\\d{1,2})?$", false);
            this.TipoAfectacionIGV = new FEPE_StringElement(5, "^.{0,2}$", false);
            this.SistemaISC = new FEPE_StringElement(6, "^.{0,2}$", false);
            this.CategoriaTributo = new FEPE_StringElement(7, "^.{0,4}$", true);
            // The tax name is limited to six characters, while the category above takes up to four
            // and the code below up to three.
            this.NombreTributo = new FEPE_StringElement(8, "^.{0,6}$", true);
            this.CodigoTipoTributo = new FEPE_StringElement(9, "^.{0,3}$", false);
        }
    }

    /// <summary>
    /// Groups two address blocks under the identifier ADI: fields 2 to 8 for the delivery place and
    /// fields 9 to 15 for the receiver. Both blocks use the same widths.
    /// </summary>
    public class InformacionAdicional : FEPE_Standard_Base
    {
        public FEPE_StringElement NumeroPlacaVehiculo { get; set; }
        public FEPE_StringElement CodigoUbigeoLugarEntrega { get; set; }
        public FEPE_StringElement DireccionDetalladaLugarEntrega { get; set; }
        public FEPE_StringElement UrbanizacionLugarEntrega { get; set; }
        public FEPE_StringElement ProvinciaLugarEntrega { get; set; }
        public FEPE_StringElement DepartamentoLugarEntrega { get; set; }
        public FEPE_StringElement DistritoLugarEntrega { get; set; }
        public FEPE_StringElement CodigoPaisLugarEntrega { get; set; }
        public FEPE_StringElement CodigoUbigeoReceptor { get; set; }
        public FEPE_StringElement DireccionDetalladaReceptor { get; set; }
        public FEPE_StringElement UrbanizacionReceptor { get; set; }
        public FEPE_StringElement ProvinciaReceptor { get; set; }
        public FEPE_StringElement DepartamentoReceptor { get; set; }
        public FEPE_StringElement DistritoReceptor { get; set; }
        public FEPE_StringElement CodigoPaisReceptor { get; set; }

        public InformacionAdicional()
        {
            this.Identifier = "ADI";
            // Every field in this class passes false as the flag, and all fifteen patterns are
            // length limits that accept an empty string.
            this.NumeroPlacaVehiculo = new FEPE_StringElement(1, "^.{0,8}$", false);
            this.CodigoUbigeoLugarEntrega = new FEPE_StringElement(2, "^.{0,6}$", false);
            this.DireccionDetalladaLugarEntrega = new FEPE_StringElement(3, "^.{0,100}$", false);
            this.UrbanizacionLugarEntrega = new FEPE_StringElement(4, "^.{0,25}$", false);
            this.ProvinciaLugarEntrega = new FEPE_StringElement(5, "^.{0,30}$", false);
            this.DepartamentoLugarEntrega = new FEPE_StringElement(6, "^.{0,30}$", false);
            this.DistritoLugarEntrega = new FEPE_StringElement(7, "^.{0,30}$", false);
            this.CodigoPaisLugarEntrega = new FEPE_StringElement(8, "^.{0,2}$", false);
            this.CodigoUbigeoReceptor = new FEPE_StringElement(9, "^.{0,6}$", false);
            this.DireccionDetalladaReceptor = new FEPE_StringElement(10, "^.{0,100}$", false);
            this.UrbanizacionReceptor = new FEPE_StringElement(11, "^.{0,25}$", false);
            this.ProvinciaReceptor = new FEPE_StringElement(12, "^.{0,30}$", false);
            this.DepartamentoReceptor = new FEPE_StringElement(13, "^.{0,30}$", false);
            this.DistritoReceptor = new FEPE_StringElement(14, "^.{0,30}$", false);
            // The country code is limited to two characters, so "PE" passes and "PER" fails.
            this.CodigoPaisReceptor = new FEPE_StringElement(15, "^.{0,2}$", false);
        }
    }

    /// <summary>
    /// Datos de la detraccion por el destino del bien, transporte en detalle o servicios relacionados al transporte
    /// </summary>
    public class InformacionDetracciones : FEPE_Standard_Base
    {
        /// <summary>
        /// The properties of this class are numbered 1 to 22 in declaration order in the
        /// constructor below.
        /// </summary>
        public FEPE_StringElement DescripcionViaje { get; set; }
        public FEPE_StringElement MatriculaEmbarcacion { get; set; }
        public FEPE_StringElement NombreEmbarcacion { get; set; }
        public FEPE_StringElement DescripcionEspecieVendida { get; set; }
        public FEPE_StringElement LugarDescarga { get; set; }
        public FEPE_DateTimeElement FechaDescarga { get; set; }

        /// <summary>
        /// Valor ref. servicio de transporte por agua (Monto en [Moneda] por [Unid.] de Medida del campo 29)
        /// </summary>
        public FEPE_DecimalElement MontoReferencial { get; set; }
        public FEPE_StringElement MonedaMontoReferencial { get; set; }

        /// <summary>
        /// Valor ref. preliminar servicio transporte por agua (Monto en [Moneda] por [Unidad] de Medida del campo 31)
        /// </summary>
        public FEPE_DecimalElement MontoReferencialPreliminarViaje { get; set; }
        public FEPE_StringElement MonedaMontoReferencialPreliminarViaje { get; set; }

        /// <summary>
        /// Indicar si se ha solicitado o no el factor de retorno vacio
        /// </summary>
        public FEPE_StringElement IndicaFactorRetornoViaje { get; set; }

        public FEPE_StringElement PuntoOrigenViaje { get; set; }
        public FEPE_StringElement PuntoDestinoViaje { get; set; }
        public FEPE_DecimalElement CargaEfectivaTnVehiculo { get; set; }
        public FEPE_StringElement UnidadCargaEfectivaTnVehiculo { get; set; }
        public FEPE_DecimalElement MontoReferencialVehiculo { get; set; }
        public FEPE_StringElement MonedaMontoReferencialVehiculo { get; set; }
        public FEPE_StringElement ConfiguracionVehicular { get; set; }
        public FEPE_DecimalElement CargaUtilTnVehiculoViaje { get; set; }
        public FEPE_StringElement UnidadCargaUtilTnVehiculoViaje { get; set; }
        public FEPE_DecimalElement MontoReferencialTmViaje { get; set; }
        public FEPE_StringElement MonedaMontoReferencialTmViaje { get; set; }
        /// <summary>
        /// Every one of the 22 fields passes false, so the same constructor shape covers the
        /// vessel, discharge and road-transport values.
        /// </summary>
        public InformacionDetracciones()
        {
            this.Identifier = "DTR";
            this.DescripcionViaje = new FEPE_StringElement(1, "^.{0,100}$", false);
            this.MatriculaEmbarcacion = new FEPE_StringElement(2, "^.{0,100}$", false);
            this.NombreEmbarcacion = new FEPE_StringElement(3, "^.{0,100}$", false);
            this.DescripcionEspecieVendida = new FEPE_StringElement(4, "^.{0,100}$", false);
            this.LugarDescarga = new FEPE_StringElement(5, "^.{0,100}$", false);
            // The discharge date gets an empty pattern, like the other date fields in this file
            // that have no length limit.
            this.FechaDescarga = new FEPE_DateTimeElement(6, "", false);
            // The amount patterns in this class allow up to 15 integer digits, wider than the 12
            // used in IDE and IIM, still with at most two decimals. For example,
            // "123456789012345.5" passes and "1234567890123456" fails.
            this.MontoReferencial = new FEPE_DecimalElement(7, "^\\d{0,15}([\\.]\\d{1,2})?$", false);
            this.MonedaMontoReferencial = new FEPE_StringElement(8, "^.{0,3}$", false);
            this.MontoReferencialPreliminarViaje = new FEPE_DecimalElement(9, "^\\d{0,15}([\\.]\\d{1,2})?$", false);
            this.MonedaMontoReferencialPreliminarViaje = new FEPE_StringElement(10, "^.{0,3}$", false);
            // This field takes up to five characters, enough for a word such as "false".
            this.IndicaFactorRetornoViaje = new FEPE_StringElement(11, "^.{0,5}$", false);
            this.PuntoOrigenViaje = new FEPE_StringElement(12, "^.{0,100}$", false);
            this.PuntoDestinoViaje = new FEPE_StringElement(13, "^.{0,100}$", false);
            this.CargaEfectivaTnVehiculo = new FEPE_DecimalElement(14, "^\\d{0,15}([\\.]\\d{1,2})?$", false);
            this.UnidadCargaEfectivaTnVehiculo = new FEPE_StringElement(15, "^.{0,3}$", false);
            this.MontoReferencialVehiculo = new FEPE_DecimalElement(16, "^\\d{0,15}([\\.]\\d{1,2})?$", false);
            this.MonedaMontoReferencialVehiculo = new FEPE_StringElement(17, "^.{0,3}$", false);
            // The vehicle configuration takes up to two characters, like the other short code
            // fields in this file.
            this.ConfiguracionVehicular = new FEPE_StringElement(18, "^.{0,2}$", false);
            this.CargaUtilTnVehiculoViaje = new FEPE_DecimalElement(19, "^\\d{0,15}([\\.]\\d{1,2})?$", false);
            this.UnidadCargaUtilTnVehiculoViaje = new FEPE_StringElement(20, "^.{0,3}$", false);
            this.MontoReferencialTmViaje = new FEPE_DecimalElement(21, "^\\d{0,15}([\\.]\\d{1,2})?$", false);
            this.MonedaMontoReferencialTmViaje = new FEPE_StringElement(22, "^.{0,3}$", false);
        }
    }
}
