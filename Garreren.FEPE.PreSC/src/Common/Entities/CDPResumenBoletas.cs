/*
 * Records one CDPResumenBoletas submission for an IdEmpresa and a report date. It holds the XML
 * sent and received as bytes, send date and count, ticket, approval outcome, waiting and
 * suspension flags, issuer name and RUC, and version strings. Almost every member is a plain
 * get/set pair. estadoActual swaps a state code for its description from
 * SunatLegalStates.Descriptions when a non-empty one exists. ToString builds a one-line summary
 * from ten of the fields using the ReprFormat template.
 */
using System;
using Common.Entities.Base;

namespace Common.Entities
{
    [Serializable]
    public class CDPResumenBoletas : Entity
    {
        private long id;
        private int idEmpresa;
        private DateTime fechaInforme;
        private DateTime fechaEnviado;
        /// <summary>
        /// Kept as a free-form string rather than a DateTime, so nothing checks its format.
        /// </summary>
        private string fechaConsecutivo;
        private int vecesEnviado;
        private byte[] _XMLEnviado;
        private byte[] _XMLRespuesta;
        /// <summary>
        /// Reads as DateTime.MinValue until assigned, and ToString prints it that way.
        /// </summary>
        private DateTime fechaAprobacionRechazo;
        private bool aprobado;
        private bool esperandoRespuesta;
        /// <summary>
        /// No member of this class reads this flag; it only stores it and shows it in ToString.
        /// </summary>
        private bool envioSuspendido;
        private string ticket;
        private string _ObservSunat;
        private string _estadoActual;
        private string _emisorRazonSocial;
        private string _emisorRuc;
        /// <summary>
        /// Kept apart from _version: VersionResumen and UBLVersion are two separate strings, and
        /// neither is set from the other.
        /// </summary>
        private string versionResumen;
        private string estadoProceso;
        private string _version;

        public string EstadoProceso
        {
            get { return estadoProceso; }
            set { estadoProceso = value; }
        }

        public long Id
        {
            get { return id; }
            set { id = value; }
        }

        public int IdEmpresa
        {
            get { return idEmpresa; }
            set { idEmpresa = value; }
        }

        public DateTime FechaInforme
        {
            get { return fechaInforme; }
            set { fechaInforme = value; }
        }

        public DateTime FechaEnviado
        {
            get { return fechaEnviado; }
            set { fechaEnviado = value; }
        }

        public int VecesEnviado
        {
            get { return vecesEnviado; }
            set { vecesEnviado = value; }
        }

        public byte[] XMLEnviado
        {
            get { return _XMLEnviado; }
            set { _XMLEnviado = value; }
        }

        public byte[] XMLRespuesta
        {
            get { return _XMLRespuesta; }
            set { _XMLRespuesta = value; }
        }
        
        public DateTime FechaAprobacionRechazo
        {
            get { return fechaAprobacionRechazo; }
            set { fechaAprobacionRechazo = value; }
        }
        public bool Aprobado
        {
            get { return aprobado; }
            set { aprobado = value; }
        }

        public bool EsperandoRespuesta
        {
            get { return esperandoRespuesta; }
            set { esperandoRespuesta = value; }
        }

        public bool EnvioSuspendido
        {
            get { return envioSuspendido; }
            set { envioSuspendido = value; }
        }

        public string Ticket
        {
            get { return ticket; }
            set { ticket = value; }
        }

        public string razonSocial
        {
            get { return _emisorRazonSocial; }
            set { _emisorRazonSocial = value; }
        }
        public string RUC
        {
            get { return _emisorRuc; }
            set { _emisorRuc = value; }
        }

        public string ObservSunat
        {
            get { return _ObservSunat; }
            set { _ObservSunat = value; }
        }
        /// <summary>
        /// Same lookup as the setter below: the stored value is the description when Descriptions
        /// yields a non-empty string for the code, and otherwise the code itself.
        /// </summary>
        public string estadoActual
        {
            get { return _estadoActual; }
            set
            {
                // Any exception from the lookup, such as a missing key or a null value, is
                // swallowed, and the raw value is stored instead.
                try
                {
                    string tmpstr = SunatLegalStates.Descriptions[value];
                    _estadoActual = (string.IsNullOrEmpty(tmpstr)) ? value : tmpstr;
                }
                catch (Exception)
                {
                    _estadoActual = value;
                }
            }
        }
        public string FechaConsecutivo
        {
            get { return fechaConsecutivo; }
            set { fechaConsecutivo = value; }
        }
        public string VersionResumen
        {
            get { return versionResumen; }
            set { versionResumen = value; }
        }

        public string MensajeUsuario { get; set; }

        /// <summary>
        /// Placeholders {0} to {9} map by position to the argument list in ToString, so adding or
        /// reordering a field means editing both places together.
        /// </summary>
        private const string ReprFormat = "CDPResumenBoletas[id={0}, fechaInforme={1}, vecesEnviado={2}, aprobado={3}, envioSuspendido={4}, ticket={5}, fechaEnviado={6}, fechaAprobacionRechazo={7}, observSunat={8}, estadoActual={9}]";

        public string UBLVersion
        {
            get { return _version; }
            set { _version = value; }
        }

        /// <summary>
        /// Reads the fields directly, so a null ticket or observation prints as empty, for example
        /// "ticket=, ", and dates use the current culture; IdEmpresa, the XML bytes and issuer data
        /// are left out.
        /// </summary>
        public override string ToString()
        {
            return string.Format(ReprFormat, id, fechaInforme, vecesEnviado, aprobado, envioSuspendido, ticket, fechaEnviado, fechaAprobacionRechazo, _ObservSunat, _estadoActual);
        }

    }
}
