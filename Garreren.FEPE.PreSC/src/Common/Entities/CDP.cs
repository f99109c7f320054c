/*
 * Holds one voucher record as a serializable entity (issuer, receiver, type, series, number,
 * states, totals, reference documents) and a list type that gathers such records with error, ok
 * and token status. Setting the type, state or print state fills a public description field from
 * the Constantes enums, so descriptions stay in step only when values pass through those setters.
 * Several fields are marked NonSerialized and XmlIgnore, so reference data and the cancellation
 * reason are not carried through serialization. CDPFileName builds a hyphen-joined name from
 * issuer RUC, type code, series and number, and ToString reuses it.
 */
using System;
using System.Xml.Serialization;
using Common.Entities.Base;
using Common.Support;

namespace Common.Entities
{
    using System.Collections.Generic;
    #region CDP
    [Serializable]
    public class CDP : Entity
    {
        #region variables privadas
        long id;
        DateTime fechaComprobante;
        int idEmpresa;
        string razonSocial;
        string idTipoComprobante;
        /// <summary>
        /// Filled only by the IdTipoComprobante setter; assigning idTipoComprobante directly leaves
        /// it stale.
        /// </summary>
        public string descripcionTipoComprobante;
        string serie;
        string numero;
        int estado;
        int estadoImpresion;
        /// <summary>
        /// Filled by the Estado and EstadoImpresion setters; they are not recomputed if estado or
        /// estadoImpresion are assigned any other way.
        /// </summary>
        public string descripcionEstado, descripcionEstadoImpresion;
        DateTime fechaEstado;
        bool emitido;
        string _RUCemisor;
        string codDocReceptor;
        string nroDocReceptor;
        string razonSocialReceptor;
        decimal total;
        DateTime fechaImportacion;
        DateTime fechaAprobacionRechazo;
        int estadoSUNAT;
        bool esBaja;
        /// <summary>
        /// Excluded from binary and XML serialization, so a deserialized copy has null here.
        /// </summary>
        [NonSerialized]
        [XmlIgnore]
        private string motivoBaja;
        bool esNotaBoleta;
        CDPAnexos anexos;

        /// <summary>
        /// The single reference series, number and type are excluded from serialization like
        /// motivoBaja, so a deserialized copy loses them.
        /// </summary>
        [NonSerialized]
        [XmlIgnore]
        private string serieDocReferencia;
        [NonSerialized]
        [XmlIgnore]
        private int nroDocReferencia;
        [NonSerialized]
        [XmlIgnore]
        private string tipoDocReferencia;
        string erpNombreArchivo;

        bool tieneAnexos;

        string codPlantillaPDF;
        string emailReceptor;
        string codigoImpresora;
        int numeroCopiasImpresion;
        string rucReceptor;

        [NonSerialized]
        [XmlIgnore]
        private bool tieneDocumentosReferencia;
        /// <summary>
        /// Stays null until the first AdicionarDocumentoReferencia call creates it; callers must
        /// check for null before reading it.
        /// </summary>
        [XmlIgnore]
        public List<ReferenceDocument> DocumentosReferencia { get; set; }
        #endregion variables privadas

        #region propiedades
        public long Id
        {
            get { return id; }
            set { id = value; }
        }

        public DateTime FechaComprobante
        {
            get { return fechaComprobante; }
            set { fechaComprobante = value; }
        }

        public int IdEmpresa
        {
            get { return idEmpresa; }
            set { idEmpresa = value; }
        }

        public string RazonSocial
        {
            get { return razonSocial; }
            set { razonSocial = value; }
        }

        public string IdTipoComprobante
        {
            get { return idTipoComprobante; }
            set { idTipoComprobante = value;
            // The field is assigned before parsing, so a null or non-numeric value throws after
            // idTipoComprobante has changed, leaving the old description. The cast does not check
            // membership, so an undefined number such as 99 gives "99" as the description.
            descripcionTipoComprobante = ((Constantes.CDP_TIPOS)int.Parse(idTipoComprobante)).ToString() ;
            }
        }

        public string Serie
        {
            get { return serie; }
            set { serie = value; }
        }

        public string Numero
        {
            get { return numero; }
            set { numero = value; }
        }

        public int Estado
        {
            get { return estado; }
            set { estado = value;
            // The enum name is cut after its last "__" and underscores become spaces, so a name
            // like A__B_C gives "B C". With no "__", LastIndexOf returns -1 and the first
            // character is dropped: an undefined value 57 gives "7".
            string e = ((Constantes.CDP_ESTADOS)estado).ToString();
            descripcionEstado=e.Substring(e.LastIndexOf("__")+2).Replace("_"," ");
            }
        }


        public int EstadoImpresion
        {
            get { return estadoImpresion; }
            set { estadoImpresion = value; 
                // Unlike Estado, the enum name is kept as is, underscores included.
                var e=((Constantes.CDP_ESTADO_IMPRESION)estadoImpresion).ToString();
                descripcionEstadoImpresion=e;
            }
        }

        public DateTime FechaEstado
        {
            get { return fechaEstado; }
            set { fechaEstado = value; }
        }

        public bool Emitido
        {
            get { return emitido; }
            set { emitido = value; }
        }

        public string RUCemisor
        {
            get
            {
                return _RUCemisor;
            }
            set
            {
                _RUCemisor = value;
            }
        }

        public string CodDocReceptor
        {
            get { return codDocReceptor; }
            set { codDocReceptor = value; }
        }

        public string NroDocReceptor
        {
            get { return nroDocReceptor; }
            set { nroDocReceptor = value; }
        }

        public string RazonSocialReceptor
        {
            get { return razonSocialReceptor; }
            set { razonSocialReceptor = value; }
        }

        public decimal Total
        {
            get { return total; }
            set { total = value; }
        }

        public DateTime FechaImportacion
        {
            get { return fechaImportacion; }
            set { fechaImportacion = value; }
        }

        public DateTime FechaAprobacionRechazo
        {
            get { return fechaAprobacionRechazo; }
            set { fechaAprobacionRechazo = value; }
        }

        public int EstadoSUNAT
        {
            get { return estadoSUNAT; }
            set { estadoSUNAT = value; }
        }

        public bool EsBaja
        {
            get { return esBaja; }
            set { esBaja = value; }
        }

        [XmlIgnore]
        public string MotivoBaja
        {
            get { return motivoBaja; }
            set { motivoBaja = value; }
        }

        public bool EsNotaBoleta
        {
            get { return esNotaBoleta; }
            set { esNotaBoleta = value; }
        }

        /// <summary>
        /// Reads and writes the public field idDocto.
        /// </summary>
        public long IdDocto
        {
            get { return idDocto; }
            set { idDocto = value; }
        }

        public CDPAnexos Anexos
        {
            get { return anexos; }
            set { anexos = value; }
        }

        [XmlIgnore]
        public string SerieDocReferencia
        {
            get { return serieDocReferencia; }
            set { serieDocReferencia = value; }
        }

        [XmlIgnore]
        public int NroDocReferencia
        {
            get { return nroDocReferencia; }
            set { nroDocReferencia = value; }
        }

        [XmlIgnore]
        public string TipoDocReferencia
        {
            get { return tipoDocReferencia; }
            set { tipoDocReferencia = value; }
        }

        public string ERPNombreArchivo
        {
            get { return erpNombreArchivo; }
            set { erpNombreArchivo = value; }
        }

        public bool TieneAnexos
        {
            get { return tieneAnexos; }
            set { tieneAnexos = value; }
        }

        public string CodPlantillaPDF
        {
            get { return codPlantillaPDF; }
            set { codPlantillaPDF = value; }
        }

        public string EmailReceptor
        {
            get { return emailReceptor; }
            set { emailReceptor = value; }
        }

        public string CodigoImpresora
        {
            get { return codigoImpresora; }
            set { codigoImpresora = value; }
        }

        public int NumeroCopiasImpresion
        {
            get { return numeroCopiasImpresion; }
            set { numeroCopiasImpresion = value; }
        }

        [XmlIgnore]
        public bool TieneDocumentosReferencia
        {
            get { return tieneDocumentosReferencia; }
            set { tieneDocumentosReferencia = value; }
        }
        #endregion propiedades

        #region constructors
        public CDP()
        {
        }

        /// <summary>
        /// Copies only a subset of the base values, through the setters, so Estado also fills
        /// descripcionEstado; IdTipoComprobante is not copied, so its description stays null and
        /// CDPFileName, EsBoletaONotaAsociada and ToString will fail until it is set.
        /// </summary>
        public CDP(CDPBase cdpBase)
        {
            CodDocReceptor = cdpBase.CodDocReceptor;
            EsBaja = cdpBase.EsBaja;
            EsNotaBoleta = cdpBase.EsNotaBoleta;
            Estado = cdpBase.Estado;
            FechaComprobante = cdpBase.FechaComprobante;
            MotivoBaja = cdpBase.MotivoBaja;
            NroDocReceptor = cdpBase.NroDocReceptor;
            Numero = cdpBase.Numero;
            Serie = cdpBase.Serie;
            RUCemisor = cdpBase.RUCemisor;
            RazonSocialReceptor = cdpBase.RazonSocialReceptor;
            Total = cdpBase.Total;
        }
        #endregion constructors

        /// <summary>
        /// Also exposed through IdDocto; starts at 0.
        /// </summary>
        public long idDocto = 0;

        #region private properties
        [XmlIgnore]
        public string CDPFileName
        {
            get
            {
                // TryParse writes 0 into its out value on failure, so the initial 10 is
                // overwritten and a null or non-numeric RUC yields 0 before Fill0 is applied.
                long numRuc = 10;
                long.TryParse(_RUCemisor, out numRuc);
                int numTip = 10;
                // Same as above: an unparsable type code becomes 0, not 10.
                int.TryParse(idTipoComprobante, out numTip);

                // Requires at least four characters; a null series throws NullReferenceException
                // and a shorter one throws ArgumentOutOfRangeException, while a longer one such as
                // "F001X" is cut to "F001".
                string strSerie = serie.Substring(0, 4);
                // The number is appended unchanged; only the RUC and type go through Fill0, with
                // widths 11 and 2.
                return numRuc.Fill0(11) + "-" + numTip.Fill0(2) + "-" + strSerie + "-" + numero;

            }
        }
        [XmlIgnore]
        public bool EsBoletaONotaAsociada
        {
            //BOLETA
            get
            {
                // Parses the stored type code on each read, so it throws when the type is unset or
                // non-numeric.
                Constantes.CDP_TIPOS idTipoComprobanteTmp = (Constantes.CDP_TIPOS)int.Parse(IdTipoComprobante);
                if (idTipoComprobanteTmp == Constantes.CDP_TIPOS.BOLETA)
                    return true;
                else if (idTipoComprobanteTmp == Constantes.CDP_TIPOS.FACTURA)
                    return false;

                // Any type other than the two checked above defers to the esNotaBoleta flag.
                return esNotaBoleta;
            }
        }


        public string RucReceptor
        {
            get
            {
                return rucReceptor;
            }
            set
            {
                rucReceptor = value;
            }
        }

        #endregion

        /// <summary>
        /// Depends on CDPFileName, so it throws in the same cases.
        /// </summary>
        public override string ToString()
        {
            return CDPFileName + " (" + razonSocial + ")";
        }

        #region tratamiento de doc. referencia

        /// <summary>
        /// Sets the flag before creating the list; entries are appended without any duplicate
        /// check, and the numeric type is stored as its decimal string.
        /// </summary>
        public void AdicionarDocumentoReferencia(int tipo, string cdpSerie, long cdpNumber)
        {
            TieneDocumentosReferencia = true;
            if (DocumentosReferencia == null) DocumentosReferencia = new List<ReferenceDocument>();
            DocumentosReferencia.Add(new ReferenceDocument { Type = tipo.ToString(), Serie = cdpSerie, Number = cdpNumber });
        }



        /// <summary>
        /// Same as the int overload, but the type string is stored exactly as given, null included.
        /// </summary>
        public void AdicionarDocumentoReferencia(string tipo, string cdpSerie, long cdpNumber)
        {
            TieneDocumentosReferencia = true;
            if (DocumentosReferencia == null) DocumentosReferencia = new List<ReferenceDocument>();
            DocumentosReferencia.Add(new ReferenceDocument { Type = tipo, Serie = cdpSerie, Number = cdpNumber });
        }
        #endregion
    }
    #endregion CDP

    #region CDPs
    /// <summary>
    /// Used where a loader works through IEntityCollection; Ok and Error carry the outcome of the
    /// operation that filled it.
    /// </summary>
    [Serializable()]
    public class CDPs : List<CDP>, IEntityCollection
    {
        private string error;
        private string token;

        public string Error
        {
            get { return error; }
            set { error = value; }
        }
        /// <summary>
        /// Defaults to false, so a result is reported as not ok until set.
        /// </summary>
        private bool ok = false;

        public bool Ok
        {
            get { return ok; }
            set { ok = value; }
        }

        public string Token
        {
            get
            {
                return token;
            }
            set
            {
                token = value;
            }
        }

        /// <summary>
        /// The cast throws InvalidCastException for an entity that is not a CDP; a null entity
        /// passes the cast and is added as a null item.
        /// </summary>
        void IEntityCollection.AddEntity(Entity entity)
        {
            Add((CDP)entity);
        }

        /// <summary>
        /// RemoveAt throws ArgumentOutOfRangeException when the index is negative or not less than
        /// Count.
        /// </summary>
        public void RemoveEntityByIndex(int index)
        {
            RemoveAt(index);
        }
    }
    #endregion CDPs
}
