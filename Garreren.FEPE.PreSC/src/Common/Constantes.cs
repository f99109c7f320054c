/*
 * Holds the library's fixed vocabulary in one static class: enums whose integer values double as
 * document-type, state and template codes, string constants used as switch labels, separators and
 * format strings, tax codes, UBL namespace URIs, and the names of configuration keys, folders and
 * template markers. The only behaviour is two lookups that turn a namespace URI into the relative
 * path of its XSD file. One dictionary holds the UBL 2.0 set together with SUNAT's own schemas,
 * and the other holds UBL 2.1. Both dictionaries and the encoding are built once, when the class
 * is first used. An exception in one of those initializers makes every later use of its static
 * fields and methods throw TypeInitializationException. Const values are compiled into callers and
 * still work.
 */
using System.Collections.Generic;
using System.Text;

namespace Common
{
    /// <summary>
    /// Constants shared by the whole library: document types, schemes, section and field names,
    /// separators, tax codes, UBL namespaces and the names of configuration keys and data files.
    /// </summary>
    public static class Constantes
    {
        #region Tipos

        /// <summary>
        /// Explicit values let an integer code cast straight to a member: (CDP_TIPOS)7 is
        /// NOTA_DE_CREDITO. A code with no member, such as 5, still casts without error and gives
        /// an unnamed value, so check with Enum.IsDefined where the code comes from input.
        /// </summary>
        public enum CDP_TIPOS
        {
            /// <summary>
            /// NO_DEFINIDO is 0, the value of a field of this type that was never assigned.
            /// </summary>
            NO_DEFINIDO = 0,
            FACTURA = 1,
            BOLETA = 3,
            NOTA_DE_CREDITO = 7,
            NOTA_DE_DEBITO = 8,
            /// <summary>
            /// Values 1, 3, 7, 8, 20 and 40 equal those of FEPE_Document_Enums.Tipo_Documento and
            /// PDF_CDP_SHORT_NAME, but 9 differs: cast to PDF_CDP_SHORT_NAME it becomes GREM, and
            /// Tipo_Documento has no member for it.
            /// </summary>
            COMPROBANTE_RETENCION = 9,
            RETENCION = 20,
            PERCEPCION = 40,
            /// <summary>
            /// Values from 100 up lie outside the codes of Tipo_Documento and PDF_CDP_SHORT_NAME,
            /// so casting them to those enums yields unnamed values; ToString on
            /// (PDF_CDP_SHORT_NAME)101 returns "101".
            /// </summary>
            COMBINADO = 100,
            CRE = 101,
            CPE = 102
        }

        /// <summary>
        /// No explicit values, so the members number 0 to 4 in declaration order and
        /// FACTURA_BOLETA, at 0, is the default; adding a member anywhere but the end renumbers the
        /// ones after it.
        /// </summary>
        public enum ESQUEMAS { FACTURA_BOLETA, NOTAS, COMPROBANTE_RETENCION, COMPROBANTE_PERCEPCION, GUIA_DE_REMISION }

        /// <summary>
        /// Implicit values 0 to 4, with Invoice as the default; unlike XmlSchemaType there is one
        /// member per document kind, with CreditNote and DebitNote kept apart.
        /// </summary>
        public enum XmlCdpType { Invoice, CreditNote, DebitNote, Retention, Perception }

        /// <summary>
        /// Starts at 1, so default(XmlSchemaType) is 0, which names no member; credit and debit
        /// notes share CreditDebitNote (2).
        /// </summary>
        public enum XmlSchemaType { Invoice = 1, CreditDebitNote = 2, Retention = 3, Perception = 4 }

        public enum SECCIONES_SUNAT
        {
            /// <summary>
            /// DESCONOCIDA is first, so it is 0 and the value of an unset field; the rest are in
            /// alphabetical order and numbered by position from 1, so inserting a section shifts
            /// the number of every section after it.
            /// </summary>
            DESCONOCIDA,
            ANTICIPOS, BENEFICIO_HOSPEDAJES, BIENES_TRANSPORTAR, BOLSA_PLASTICA_ITEM, COBRO, COMPROBANTE_RELACIONADO,
            COMPROBANTE_RELACIONADO_ITEM, DATOS_DESTINATARIO, DATOS_ENVIO_DEA, DATOS_ENVIO_DEB, DATOS_PROVEEDOR,
            DATOS_REMITENTE, DEDUCCION_PERSONA_NATURAL, DESCUENTOS_CARGOS, DETRACCIONES,
            DIRECCION_PARTIDA_LLEGADA_PUERTO, DLEMISOR, DOCUMENTO_RELACIONADO, FOOTER, FORMA_DE_PAGO,
            GASTOS_INTERESES_HIPOTECARIOS, GUIAS, HEADER, HEADERIMP, HTML, IMPUESTOS, INFORMACION_ADICIONAL,
            INFORMACION_ADICIONAL_DETRACCIONES, INFORMACION_CLIENTE, INFORMACION_EMISOR, INFORMACION_PROVEEDOR,
            INFORMACION_RECEPTOR, INFORMACION_RECEPTOR_DIRECCION, ITEMS, ITEM_DESCUENTOS_CARGOS, ITEM_IGV,
            ITEM_IMPUESTOS, ITEM_ISC, LEYENDAS, MOTIVO_TRASLADO_IMPORTACION, NOTAS, NOTA_ADICIONAL,
            OPERACION_CUENTA_ADQUIRIENTE, OTROS_CONCEPTOS_TRIBUTARIOS, OTRO_DOCUMENTO_RELACIONADO, PAGO, PERCEPCION,
            PERCEPCION_COMPROBANTE, RECURSOS_HIDROBIOLOGICOS, REFERENCIA, RETENCION, RETENCION_COMPROBANTE,
            TIPO_CAMBIO, TOTAL_DESCUENTOS, TOTAL_EXONERADO, TOTAL_EXPORTACION, TOTAL_GRAVADO, TOTAL_IGV,
            TOTAL_INAFECTO, TOTAL_ISC, TOTAL_OPERACIONES_GRATUITAS, TOTAL_OTROS_TRIBUTOS,
            TRANSPORTE_PUBLICO_PRIVADO, TRANSPORTE_TERRESTRE_BIENES, TRASLADO_BIENES
        }

        /// <summary>
        /// Members are alphabetical with implicit values from 0 upward;
        /// CANTIDAD_COPIAS_PDF_IMPRIMIR is 0 and the default, and a new member placed in
        /// alphabetical order renumbers all members that follow it.
        /// </summary>
        public enum CAMPOS_GUIA_REMISION
        {
            CANTIDAD_COPIAS_PDF_IMPRIMIR, CANTIDAD_ITEM, CDP_TIPO, CODIGO_IMPRESORA, CODIGO_ITEM,
            CODIGO_PAIS_DESTINATARIO, CODIGO_PAIS_EMISOR, CODIGO_PAIS_PROVEEDOR, CODIGO_PLANTILLA_PDF,
            CODIGO_PRODUCTO_SUNAT, CODIGO_PROPIO, CODIGO_PUERTO, CODIGO_TIPO_DOCUMENTO,
            CODIGO_UBIGEO_DOMICILIO_FISCAL_DESTINATARIO, CODIGO_UBIGEO_DOMICILIO_FISCAL_EMISOR,
            CODIGO_UBIGEO_DOMICILIO_FISCAL_PROVEEDOR, CORREO_DESTINATARIO, CORREO_PROVEEDOR,
            DEPARTAMENTO_DESTINATARIO, DEPARTAMENTO_EMISOR, DEPARTAMENTO_PROVEEDOR, DESCRIPCION_DETALLADA_ITEM,
            DESCRIPCION_MOTIVO_TRASLADO, DIRECCION_DESTINATARIO, DIRECCION_LLEGADA, DIRECCION_PARTIDA,
            DIRECCION_PROVEEDOR, DIRECCION_REMITENTE, DISTRITO_DESTINATARIO, DISTRITO_EMISOR, DISTRITO_PROVEEDOR,
            FECHA_EMISION, FECHA_ENTREGA_BIENES_TRANSPORTISTA, FECHA_INICIO_TRASLADO, HORA_EMISION,
            IDENTIFICACION_CONDUCTOR, IDENTIFICACION_TRANSPORTISTA, MODALIDAD_TRASLADO, MOTIVO_TRASLADO,
            NOMBRE_DESTINATARIO, NOMBRE_PROVEEDOR, NOMBRE_REMITENTE, NOMBRE_TRANSPORTISTA, NUMERACION,
            NUMERO_BULTOS_O_PALLETS, NUMERO_CONTENEDOR, NUMERO_DOCUMENTO, NUMERO_IDENTIFICACION_DESTINATARIO,
            NUMERO_IDENTIFICACION_PROVEEDOR, NUMERO_IDENTIFICACION_REMITENTE, NUMERO_ORDEN_ITEM,
            NUMERO_ORDEN_ITEM_LINEA, NUMERO_PLACA_VEHICULO_PRIVADO, NUMERO_PLACA_VEHICULO_SECUNDARIOS,
            OBSERVACIONES, PESO_BRUTO_TOTAL_GUIAS, PROVINCIA_DESTINATARIO, PROVINCIA_EMISOR, PROVINCIA_PROVEEDOR,
            TIPO_DOCUMENTO, TIPO_DOCUMENTO_CONDUCTOR, TIPO_DOCUMENTO_TRANSPORTISTA,
            TIPO_IDENTIFICACION_DESTINATARIO, TIPO_IDENTIFICACION_PROVEEDOR, TIPO_IDENTIFICACION_REMITENTE,
            TRANSBORDO_PROGRAMADO, UBIGEO_LLEGADA, UBIGEO_PARTIDA, UNIDAD_MEDIDA_ITEM, UNIDAD_MEDIDA_PESO_BRUTO,
            URBANIZACION_ZONA_DESTINATARIO, URBANIZACION_ZONA_EMISOR, URBANIZACION_ZONA_PROVEEDOR,
            VALOR_CODIGO_PROPIO, VERSION_ESTRUCTURA_DOCUMENTO, VERSION_UBL
        }

        /// <summary>Field names of the schemes, used as case labels of string switches.</summary>
        public static class CAMPOS_SUNAT
        {
            /// <summary>
            /// These are const rather than static readonly because case labels must be compile-time
            /// constants. Each value equals its constant's name, so CAMPOS_SUNAT.NOMBRE matches the
            /// text "NOMBRE" exactly; a string switch compares ordinally and case-sensitively, so
            /// "nombre" falls to the default branch.
            /// </summary>
            public const string CANTIDAD_COPIAS = "CANTIDAD_COPIAS";
            public const string CODIGO_IMPRESORA = "CODIGO_IMPRESORA";
            public const string CODIGO_MONEDA = "CODIGO_MONEDA";
            public const string CODIGO_MONEDA_OBJETIVO = "CODIGO_MONEDA_OBJETIVO";
            public const string CODIGO_MONEDA_PERCIBIDO = "CODIGO_MONEDA_PERCIBIDO";
            public const string CODIGO_MONEDA_TOTAL = "CODIGO_MONEDA_TOTAL";
            public const string CODIGO_NOTA = "CODIGO_NOTA";
            public const string CODIGO_NOTA_ADICIONAL = "CODIGO_NOTA_ADICIONAL";
            public const string CODIGO_PLANTILLA = "CODIGO_PLANTILLA";
            public const string CODIGO_POSTAL = "CODIGO_POSTAL";
            public const string CODIGO_UBICACION = "CODIGO_UBICACION";
            public const string CORREO_ELECTRONICO = "CORREO_ELECTRONICO";
            public const string DEPARTAMENTO = "DEPARTAMENTO";
            public const string DIRECCION = "DIRECCION";
            public const string DISTRITO = "DISTRITO";
            public const string DOCUMENTO_IDENTIFICACION = "DOCUMENTO_IDENTIFICACION";
            public const string FECHA_CAMBIO = "FECHA_CAMBIO";
            public const string FECHA_COBRO = "FECHA_COBRO";
            public const string FECHA_EMISION = "FECHA_EMISION";
            public const string FECHA_PERCEPCION = "FECHA_PERCEPCION";
            public const string HORA_EMISION = "HORA_EMISION";
            public const string IMPORTE_COBRO = "IMPORTE_COBRO";
            public const string IMPORTE_PERCIBIDO = "IMPORTE_PERCIBIDO";
            public const string IMPORTE_TOTAL = "IMPORTE_TOTAL";
            public const string IMPORTE_TOTAL_COBRADO = "IMPORTE_TOTAL_COBRADO";
            public const string IMPORTE_TOTAL_LETRAS = "IMPORTE_TOTAL_LETRAS";
            public const string IMPORTE_TOTAL_PERCIBIDO = "IMPORTE_TOTAL_PERCIBIDO";
            public const string INDICADOR_EMISION_EXCEPCIONAL = "INDICADOR_EMISION_EXCEPCIONAL";
            public const string MONEDA_IMPORTE_COBRADO = "MONEDA_IMPORTE_COBRADO";
            public const string MONEDA_IMPORTE_TOTAL = "MONEDA_IMPORTE_TOTAL";
            public const string MONTO_REDONDEO_IMPORTE_TOTAL = "MONTO_REDONDEO_IMPORTE_TOTAL";
            public const string MOTIVO_BAJA = "MOTIVO_BAJA";
            public const string NOMBRE = "NOMBRE";
            public const string NOMBRE_COMERCIAL = "NOMBRE_COMERCIAL";
            public const string NUMERO_COBRO = "NUMERO_COBRO";
            public const string NUMERO_DOCUMENTO = "NUMERO_DOCUMENTO";
            public const string NUMERO_RESOLUCION = "NUMERO_RESOLUCION";
            public const string OBSERVACIONES = "OBSERVACIONES";
            public const string PROVINCIA = "PROVINCIA";
            public const string REGIMEN_PERCEPCION = "REGIMEN_PERCEPCION";
            public const string TASA_PERCEPCION = "TASA_PERCEPCION";
            public const string TIPO_ACCION_COMPROBANTE = "TIPO_ACCION_COMPROBANTE";
            public const string TIPO_DOCUMENTO = "TIPO_DOCUMENTO";
            public const string TIPO_IDENTIFICACION = "TIPO_IDENTIFICACION";
            public const string TIPO_MONEDA_MONTO_REDONDEO = "TIPO_MONEDA_MONTO_REDONDEO";
            public const string URBANIZACION = "URBANIZACION";
            public const string VALOR_CAMBIO = "VALOR_CAMBIO";
            public const string VALOR_NOTA_ADICIONAL = "VALOR_NOTA_ADICIONAL";
            public const string VERSION_ESTRUCTURA_DOCUMENTO = "VERSION_ESTRUCTURA_DOCUMENTO";
            public const string VERSION_UBL = "VERSION_UBL";
        }

        /// <summary>
        /// Implicit values from 0, so ES_BAJA is 0 and the default.
        /// </summary>
        public enum CAMPOS_COMUNES { ES_BAJA, MOTIVO_BAJA, UBL_VERSION }

        /// <summary>
        /// VALOR_VENTA is the only member, so at 0 it is also the default.
        /// </summary>
        public enum CAMPOS_TOTALES { VALOR_VENTA }

        /// <summary>
        /// Implicit values 0 to 4 in declaration order; CDP_AFECTADO is the default.
        /// </summary>
        public enum FIELD_CODE_SUNAT { CDP_AFECTADO, TIPO_NOTA, MOTIVO, CDP_TIPO, IMPORTE_TOTAL_TRIBUTO }

        /// <summary>
        /// PENALIDADES is pinned to 3, so (TiposNotaDebito)3 gives it; 0, the default, names no
        /// member.
        /// </summary>
        public enum TiposNotaDebito { PENALIDADES = 3 }

        /// <summary>
        /// Member names start with "_", the same text as REGISTRO_USUARIO_FUNCION_MISCELANEA;
        /// ToString on _FECHA returns "_FECHA", underscore included.
        /// </summary>
        public enum FUNCIONES_MISCELANEAS { _ESPACIO, _FECHA, _HORA }

        /// <summary>
        /// ERROR is the only member and, at 0, also the default.
        /// </summary>
        public enum TIPO_ERROR_PARSING { ERROR }

        /// <summary>Document states; the description is the text after the last "__".</summary>
        public enum CDP_ESTADOS
        {
            /// <summary>
            /// Each value equals the two digits in its name. (CDP_ESTADOS)6 is
            /// ESTADO_06__DADO_DE_BAJA, and its description is DADO_DE_BAJA, whose single
            /// underscores stay. PENDIENTE, at 0, is the default.
            /// </summary>
            ESTADO_00__PENDIENTE = 0,
            ESTADO_01__GENERADO = 1,
            ESTADO_02__FIRMADO = 2,
            ESTADO_03__ENVIADO = 3,
            ESTADO_04__ACEPTADO = 4,
            ESTADO_05__RECHAZADO = 5,
            ESTADO_06__DADO_DE_BAJA = 6
        }

        /// <summary>
        /// PENDIENTE is 0, so an unset print state reads as pending.
        /// </summary>
        public enum CDP_ESTADO_IMPRESION { PENDIENTE = 0, IMPRESO = 1, ERROR = 2 }

        /// <summary>Values are the document type codes; names are the file-name prefixes of the PDF templates.
        /// Four letters: TemplatePart takes the section name after the first five characters ("FACT_HEADER").</summary>
        public enum PDF_CDP_SHORT_NAME
        {
            /// <summary>
            /// ToString gives the template prefix of a type code: (PDF_CDP_SHORT_NAME)1 is "FACT".
            /// A code with no member, like 101, formats as "101" instead of a four-letter prefix.
            /// </summary>
            FACT = 1,
            BOLE = 3,
            NCRE = 7,
            NDEB = 8,
            GREM = 9,
            RETE = 20,
            PERC = 40
        }

        #endregion

        #region Separadores y formatos

        /// <summary>
        /// CSCRLF is the Windows line break, CSCRLF2 is two of them (a blank line between blocks),
        /// and CSCR and CSLF are the single characters.
        /// </summary>
        public const string CSCRLF = "\r\n";
        public const string CSCRLF2 = "\r\n\r\n";
        public const string CSCR = "\r";
        public const string CSLF = "\n";
        public const string CSComma = ",";
        public const string CSPlus = "+";
        /// <summary>
        /// separadorConcatenacion has a space on each side of "+", unlike CSPlus;
        /// separadorReferencias puts ", " between items, so three references join as "A, B, C".
        /// </summary>
        public const string separadorConcatenacion = " + ";
        public const string separadorReferencias = ", ";
        /// <summary>
        /// Custom .NET date format in which MM is the month (mm would be minutes): a four-digit
        /// year, two-digit month and two-digit day joined by hyphens.
        /// </summary>
        public const string DATE_YYYY_MM_DD = "yyyy-MM-dd";
        public const string SI = "SI";

        /// <summary>
        /// Built once when the class initializes; ISO-8859-1 maps each character to one byte, so
        /// with the default fallback a character outside Latin-1 is encoded as "?".
        /// </summary>
        public static readonly Encoding UBL_ENCODING = Encoding.GetEncoding("ISO-8859-1");

        /// <summary>SUNAT catálogo 06: tipos de documento de identidad.</summary>
        public static readonly Dictionary<string, string> TIPOS_DOCUMENTOS_IDENTIDAD = new Dictionary<string, string>
        {
            { "DOC_TRIB_NO_DOM_SIN_RUC", "0" },
            { "DNI", "1" },
            { "CARNET_EXTRANJERIA", "4" },
            { "RUC", "6" },
            { "PASAPORTE", "7" },
            { "CED_DIPLOMATICA", "A" }
        };

        #endregion

        #region Impuestos (SUNAT catálogos 05 y 53)

        /// <summary>
        /// Each tax has three parallel constants matched by suffix: IGV is ID "1000", name "IGV",
        /// type code "VAT"; ISC is "2000", "ISC", "EXC"; OTH is "9999", "OTROS", "OTH". Keep the
        /// three in step when adding a tax.
        /// </summary>
        public const string IMPUESTOS_SUNAT_ID_IGV = "1000";
        public const string IMPUESTOS_SUNAT_ID_ISC = "2000";
        public const string IMPUESTOS_SUNAT_ID_OTH = "9999";
        public const string IMPUESTOS_SUNAT_NAME_IGV = "IGV";
        public const string IMPUESTOS_SUNAT_NAME_ISC = "ISC";
        public const string IMPUESTOS_SUNAT_NAME_OTH = "OTROS";
        /// <summary>
        /// These four names pair with the IDs below by their three letters: EXO with 9997, EXP with
        /// 9995, GRA with 9996 and INA with 9998.
        /// </summary>
        public const string IMPUESTOS_SUNAT_NAME_EXO = "EXO";
        public const string IMPUESTOS_SUNAT_NAME_EXP = "EXP";
        public const string IMPUESTOS_SUNAT_NAME_GRA = "GRA";
        public const string IMPUESTOS_SUNAT_NAME_INA = "INA";
        public const string IMPUESTOS_SUNAT_TAX_TYPE_CODE_IGV = "VAT";
        public const string IMPUESTOS_SUNAT_TAX_TYPE_CODE_ISC = "EXC";
        public const string IMPUESTOS_SUNAT_TAX_TYPE_CODE_OTH = "OTH";
        public const string IMPUESTOS_SUNAT_TAX_TYPE_CODE_FRE = "FRE";
        /// <summary>
        /// The UBL 2.0 and UBL 2.1 sets carry the same four codes, so a value compares equal
        /// whichever set produced it; change both sets together.
        /// </summary>
        public const string EXOUBL20 = "9997";
        public const string EXPUBL20 = "9995";
        public const string GRATUBL20 = "9996";
        public const string INAUBL20 = "9998";
        public const string IMPUESTO_EXOUBL21 = "9997";
        public const string IMPUESTO_EXPUBL21 = "9995";
        public const string IMPUESTO_GRATUBL21 = "9996";
        public const string IMPUESTO_INAUBL21 = "9998";
        /// <summary>
        /// The three charges below come in two code forms, two-digit with suffix 21 and four-digit
        /// without; the same kind shares its final digit, as "51" and "2001", "52" and "2002", "53"
        /// and "2003".
        /// </summary>
        public const string IMPUESTO_VENTA_INTERNA21 = "51";
        public const string IMPUESTO_PERCEPCION_COMBUSTIBLE21 = "52";
        public const string IMPUESTO_PERCEPCION_TASA_ESPECIAL21 = "53";
        public const string IMPUESTO_VENTA_INTERNA = "2001";
        public const string IMPUESTO_PERCEPCION_COMBUSTIBLE = "2002";
        public const string IMPUESTO_PERCEPCION_TASA_ESPECIAL = "2003";

        #endregion

        #region Tags XML y firma

        /// <summary>
        /// Two extension namespaces. SUNAT's, used with the sac prefix, has an XSD in SchemaFiles.
        /// Garreren's, used with the cts prefix, has none in either dictionary, so a lookup for it
        /// throws KeyNotFoundException.
        /// </summary>
        public const string UBL_NS_SUNAT_AGGREGATE_COMPONENTS = "urn:sunat:names:specification:ubl:peru:schema:xsd:SunatAggregateComponents-1";
        public const string UBL_NS_GARREREN_AGGREGATE_COMPONENTS = "urn:garreren:names:specification:ubl:peru:schema:xsd:GarrerenAggregateComponents-1";

        public const string ADDITIONALDOCUMENTINFORMATION = "AdditionalDocumentInformation";
        public const string ADDITIONALINFORMATION = "AdditionalInformation";
        /// <summary>
        /// Const concatenation is folded at compile time into one literal. The opening tag declares
        /// the cts prefix with the same namespace as the AdditionalDocumentInformation class, so
        /// cts elements placed between this header and its footer belong to that namespace.
        /// </summary>
        public const string TAG_HEADER_ADDITIONALDOCUMENTINFORMATION = "<cts:AdditionalDocumentInformation xmlns:cts=\"" + UBL_NS_GARREREN_AGGREGATE_COMPONENTS + "\">";
        public const string TAG_FOOTER_ADDITIONALDOCUMENTINFORMATION = "</cts:AdditionalDocumentInformation>";
        /// <summary>
        /// Same pattern for SUNAT's AdditionalInformation with the sac prefix; each header must be
        /// closed by its own footer, since the prefixes differ.
        /// </summary>
        public const string TAG_HEADER_ADDITIONALINFORMATION = "<sac:AdditionalInformation xmlns:sac=\"" + UBL_NS_SUNAT_AGGREGATE_COMPONENTS + "\">";
        public const string TAG_FOOTER_ADDITIONALINFORMATION = "</sac:AdditionalInformation>";
        public const string TAG_SIGNATURE = "ds:Signature";
        /// <summary>
        /// Tests local-name() and namespace-uri() instead of a prefixed name like TAG_SIGNATURE, so
        /// it finds the XML-DSig Signature element under any prefix or none, without an
        /// XmlNamespaceManager.
        /// </summary>
        public const string XPATH_SIGNATURE = "//*[local-name()='Signature' and namespace-uri()='http://www.w3.org/2000/09/xmldsig#']";
        public const string UBL_SIGNATURE_ID = "SignatureSP";

        #endregion

        #region Namespaces UBL

        /// <summary>
        /// These URIs identify the root and component schemas; SchemaFiles and SchemaFiles21 use
        /// them as keys to find XSD files.
        /// </summary>
        public const string UBL_NS_INVOICE = "urn:oasis:names:specification:ubl:schema:xsd:Invoice-2";
        public const string UBL_NS_CREDITNOTE = "urn:oasis:names:specification:ubl:schema:xsd:CreditNote-2";
        public const string UBL_NS_DEBITNOTE = "urn:oasis:names:specification:ubl:schema:xsd:DebitNote-2";
        public const string UBL_NS_PERCEPTION = "urn:sunat:names:specification:ubl:peru:schema:xsd:Perception-1";
        public const string UBL_NS_RETENTION = "urn:sunat:names:specification:ubl:peru:schema:xsd:Retention-1";
        public const string UBL_NS_COMMON_AGGREGATE_COMPONENTS = "urn:oasis:names:specification:ubl:schema:xsd:CommonAggregateComponents-2";
        public const string UBL_NS_COMMON_BASIC_COMPONENTS = "urn:oasis:names:specification:ubl:schema:xsd:CommonBasicComponents-2";
        public const string UBL_NS_COMMON_EXTENSION_COMPONENTS = "urn:oasis:names:specification:ubl:schema:xsd:CommonExtensionComponents-2";
        public const string UBL_NS_QUALIFIED_DATA_TYPES = "urn:oasis:names:specification:ubl:schema:xsd:QualifiedDatatypes-2";
        public const string UBL_NS_UNQUALIFIED_DATA_TYPES_SCHEMA_MODULE = "urn:un:unece:uncefact:data:specification:UnqualifiedDataTypesSchemaModule:2";
        public const string UBL_NS_CORE_COMPONENT_TYPE_SCHEMA_MODULE = "urn:un:unece:uncefact:data:specification:CoreComponentTypeSchemaModule:2";
        public const string UBL_NS_SPECIFICATION_54217_2001 = "urn:un:unece:uncefact:codelist:specification:54217:2001";
        public const string UBL_NS_SPECIFICATION_5639_1988 = "urn:un:unece:uncefact:codelist:specification:5639:1988";
        public const string UBL_NS_SPECIFICATION_66411_2001 = "urn:un:unece:uncefact:codelist:specification:66411:2001";
        public const string UBL_NS_SPECIFICATION_IANAMIMEMEDIATYPE_2003 = "urn:un:unece:uncefact:codelist:specification:IANAMIMEMediaType:2003";

        /// <summary>
        /// The 2.1 invoice, note, aggregate, basic, extension and core component URIs are the same
        /// strings as their 2.0 counterparts, so a namespace alone does not tell the UBL version;
        /// the caller chooses by calling the 2.0 or the 2.1 method. Qualified data types differ
        /// only in case (Datatypes against DataTypes), and unqualified data types use a different
        /// URI.
        /// </summary>
        public const string UBL_NS_INVOICE_21 = "urn:oasis:names:specification:ubl:schema:xsd:Invoice-2";
        public const string UBL_NS_CREDITNOTE_21 = "urn:oasis:names:specification:ubl:schema:xsd:CreditNote-2";
        public const string UBL_NS_DEBITNOTE_21 = "urn:oasis:names:specification:ubl:schema:xsd:DebitNote-2";
        public const string UBL_NS_COMMON_AGGREGATE_COMPONENTS_21 = "urn:oasis:names:specification:ubl:schema:xsd:CommonAggregateComponents-2";
        public const string UBL_NS_COMMON_BASIC_COMPONENTS_21 = "urn:oasis:names:specification:ubl:schema:xsd:CommonBasicComponents-2";
        public const string UBL_NS_COMMON_EXTENSION_COMPONENTS_21 = "urn:oasis:names:specification:ubl:schema:xsd:CommonExtensionComponents-2";
        public const string UBL_NS_QUALIFIED_DATA_TYPES_21 = "urn:oasis:names:specification:ubl:schema:xsd:QualifiedDataTypes-2";
        public const string UBL_NS_UNQUALIFIED_DATA_TYPES_SCHEMA_MODULE_21 = "urn:oasis:names:specification:ubl:schema:xsd:UnqualifiedDataTypes-2";
        public const string UBL_NS_CORE_COMPONENT_TYPE_SCHEMA_MODULE_21 = "urn:un:unece:uncefact:data:specification:CoreComponentTypeSchemaModule:2";

        /// <summary>
        /// Keys are namespace URIs, values XSD paths relative to the schema folder with "/"
        /// separators. Keys compare ordinally and case-sensitively, so a URI must match exactly. A
        /// key entered twice makes the initializer throw while the class initializes.
        /// </summary>
        private static readonly Dictionary<string, string> SchemaFiles = new Dictionary<string, string>
        {
            { UBL_NS_INVOICE, "maindoc/UBLPE-Invoice-1.0.xsd" },
            { UBL_NS_CREDITNOTE, "maindoc/UBLPE-CreditNote-1.0.xsd" },
            { UBL_NS_DEBITNOTE, "maindoc/UBLPE-DebitNote-1.0.xsd" },
            { UBL_NS_PERCEPTION, "maindoc/UBLPE-Perception-1.0.xsd" },
            { UBL_NS_RETENTION, "maindoc/UBLPE-Retention-1.0.xsd" },
            { UBL_NS_COMMON_AGGREGATE_COMPONENTS, "common/UBL-CommonAggregateComponents-2.0.xsd" },
            { UBL_NS_COMMON_BASIC_COMPONENTS, "common/UBL-CommonBasicComponents-2.0.xsd" },
            { UBL_NS_COMMON_EXTENSION_COMPONENTS, "common/UBL-CommonExtensionComponents-2.0.xsd" },
            { UBL_NS_QUALIFIED_DATA_TYPES, "common/UBL-QualifiedDatatypes-2.0.xsd" },
            { UBL_NS_UNQUALIFIED_DATA_TYPES_SCHEMA_MODULE, "common/UnqualifiedDataTypeSchemaModule-2.0.xsd" },
            { UBL_NS_CORE_COMPONENT_TYPE_SCHEMA_MODULE, "common/CCTS_CCT_SchemaModule-2.0.xsd" },
            { UBL_NS_SPECIFICATION_54217_2001, "common/CodeList_CurrencyCode_ISO_7_04.xsd" },
            { UBL_NS_SPECIFICATION_5639_1988, "common/CodeList_LanguageCode_ISO_7_04.xsd" },
            { UBL_NS_SPECIFICATION_66411_2001, "common/CodeList_UnitCode_UNECE_7_04.xsd" },
            { UBL_NS_SPECIFICATION_IANAMIMEMEDIATYPE_2003, "common/CodeList_MIMEMediaTypeCode_IANA_7_04.xsd" },
            { UBL_NS_SUNAT_AGGREGATE_COMPONENTS, "common/UBLPE-SunatAggregateComponents-1.0.xsd" }
        };

        /// <summary>
        /// The UBL 2.1 map has no entry for the Perception, Retention or SUNAT aggregate
        /// namespaces, so those resolve only through the 2.0 method; its four code-list URIs point
        /// to the same files as in SchemaFiles.
        /// </summary>
        private static readonly Dictionary<string, string> SchemaFiles21 = new Dictionary<string, string>
        {
            { UBL_NS_INVOICE_21, "maindoc/UBL-Invoice-2.1.xsd" },
            { UBL_NS_CREDITNOTE_21, "maindoc/UBL-CreditNote-2.1.xsd" },
            { UBL_NS_DEBITNOTE_21, "maindoc/UBL-DebitNote-2.1.xsd" },
            { UBL_NS_COMMON_AGGREGATE_COMPONENTS_21, "common/UBL-CommonAggregateComponents-2.1.xsd" },
            { UBL_NS_COMMON_BASIC_COMPONENTS_21, "common/UBL-CommonBasicComponents-2.1.xsd" },
            { UBL_NS_COMMON_EXTENSION_COMPONENTS_21, "common/UBL-CommonExtensionComponents-2.1.xsd" },
            { UBL_NS_QUALIFIED_DATA_TYPES_21, "common/UBL-QualifiedDataTypes-2.1.xsd" },
            { UBL_NS_UNQUALIFIED_DATA_TYPES_SCHEMA_MODULE_21, "common/UBL-UnqualifiedDataTypes-2.1.xsd" },
            { UBL_NS_CORE_COMPONENT_TYPE_SCHEMA_MODULE_21, "common/CCTS_CCT_SchemaModule-2.1.xsd" },
            { UBL_NS_SPECIFICATION_54217_2001, "common/CodeList_CurrencyCode_ISO_7_04.xsd" },
            { UBL_NS_SPECIFICATION_5639_1988, "common/CodeList_LanguageCode_ISO_7_04.xsd" },
            { UBL_NS_SPECIFICATION_66411_2001, "common/CodeList_UnitCode_UNECE_7_04.xsd" },
            { UBL_NS_SPECIFICATION_IANAMIMEMEDIATYPE_2003, "common/CodeList_MIMEMediaTypeCode_IANA_7_04.xsd" }
        };

        /// <summary>XSD file (relative to the Esquemas folder) of a UBL 2.0 / SUNAT namespace.</summary>
        public static string GetSchemaFileNameToNameSpace(string nameSpace)
        {
            // The indexer throws KeyNotFoundException for an unknown URI and ArgumentNullException
            // for null. UBL_NS_INVOICE returns "maindoc/UBLPE-Invoice-1.0.xsd" here, while the
            // same string passed to the 2.1 method returns "maindoc/UBL-Invoice-2.1.xsd".
            return SchemaFiles[nameSpace];
        }

        /// <summary>XSD file (relative to the Esquemas21 folder) of a UBL 2.1 namespace.</summary>
        public static string GetSchemaFileNameToNameSpace21(string nameSpace)
        {
            // Same lookup on the 2.1 map; UBL_NS_PERCEPTION is not a key here and throws
            // KeyNotFoundException.
            return SchemaFiles21[nameSpace];
        }

        #endregion

        #region Configuración y archivos de datos

        /// <summary>
        /// These values are key names, not settings, so changing one means the configuration must
        /// use the new name.
        /// </summary>
        public const string PRESC_KEY_DIRECTORY_MAP = "Directorio_Mapas";
        public const string PRESC_KEY_MAP_NAME_INVOICE = "Mapa_Factura";
        public const string PRESC_KEY_MAP_NAME_NOTES = "Mapa_Notas";
        public const string PRESC_KEY_MAP_NAME_RETENTIONS = "Mapa_Retenciones";
        public const string PRESC_KEY_MAP_NAME_PERCEPTIONS = "Mapa_Percepciones";
        public const string PRESC_KEY_MAP_NAME_DESPATCHADVICE = "Mapa_GuiaRemision";
        public const string PRESC_KEY_DIRECTORY_SCHEMA = "Directorio_Esquemas";
        public const string PRESC_KEY_SCHEMA_NAME_INVOICE = "Esquema_Factura";
        public const string PRESC_KEY_SCHEMA_NAME_NOTES = "Esquema_Notas";
        public const string PRESC_KEY_SCHEMA_NAME_RETENTIONS = "Esquema_Retenciones";
        public const string PRESC_KEY_SCHEMA_NAME_PERCEPTIONS = "Esquema_Percepciones";
        public const string PRESC_KEY_SCHEMA_NAME_DESPATCHADVICE = "Esquema_GuiaRemision";
        public const string PRESC_KEY_XML_OUT_PATH = "Directorio_XML_Salida";

        /// <summary>
        /// The sender's RUC key, and the certificate keys for a file path, its password and a
        /// thumbprint.
        /// </summary>
        public const string PRESC_KEY_SENDER_RUC = "RUC";
        public const string PRESC_KEY_CERTIFICATE_FROM_FILE = "DesdeArchivo";
        public const string PRESC_KEY_CERTIFICATE_PATH = "RutaArchivo";
        public const string PRESC_KEY_CERTIFICATE_PWD = "Clave";
        public const string PRESC_KEY_THUMBPRINT = "Huella";

        /// <summary>
        /// Name of a connection string entry, not the connection string itself.
        /// </summary>
        public const string CONNECTION_STRING_NAME = "Garreren";

        /// <summary>
        /// Both are plain text; "_" is also the first character of every FUNCIONES_MISCELANEAS
        /// member name.
        /// </summary>
        public const string REGISTRO_USUARIO_PREFIJO = "USUARIO";
        public const string REGISTRO_USUARIO_FUNCION_MISCELANEA = "_";

        /// <summary>
        /// Folder names only, without a path.
        /// </summary>
        public const string FP_SUCCESS_DIR = "Procesados";
        public const string FP_FAIL_DIR = "Errores";

        public const string PDF_TEMPLATES_DEFAULT_RUC = "DEFAULT";
        public const string PDF_JS_LIB_FILENAME = "plantilla.js";
        /// <summary>
        /// A template marker is an HTML comment whose body starts and ends with "##", such as
        /// "&lt;!--##FACT_HEADER##--&gt;"; because it is an HTML comment, PDF_TAG_PATTERN matches
        /// it too.
        /// </summary>
        public const string PDF_TAG_OPEN = "<!--##";
        public const string PDF_TAG_CLOSE = "##-->";
        /// <summary>
        /// The lazy .*? stops at the first "--&gt;", so two comments on one line give two matches
        /// rather than one spanning both. Without RegexOptions.Singleline, "." does not cross a
        /// newline, so a comment that spans lines is not matched.
        /// </summary>
        public const string PDF_TAG_PATTERN = "<!--.*?-->";

        #endregion
    }
}
