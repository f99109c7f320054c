/*
 * Records one CDPComunicacionBajas submission for an IdEmpresa: the XML sent and the XML received
 * as raw bytes, send date and send count, ticket, approval outcome, waiting flag, and the issuer's
 * name and RUC. Almost every member is a plain get/set pair over a private field. Only
 * estadoActual changes its input, storing the description from SunatLegalStates.Descriptions in
 * place of the given code when a non-empty description exists.
 */
using System;
using Common.Entities.Base;

namespace Common.Entities
{
    [Serializable]
    public class CDPComunicacionBajas : Entity
    {
        private long id;
        private int idEmpresa;
        private DateTime fechaBajas;
        private DateTime fechaEnviado;
        private int vecesEnviado;
        /// <summary>
        /// Both XML payloads are kept as plain byte arrays with no compression flag, so callers
        /// decide how to decode them.
        /// </summary>
        private byte[] _XMLEnviado;
        private byte[] _XMLRespuesta;
        /// <summary>
        /// DateTime is a value type, so these dates read as DateTime.MinValue until assigned
        /// instead of null.
        /// </summary>
        private DateTime fechaAprobacionRechazo;
        private bool aprobado;
        private bool esperandoRespuesta;
        private string ticket;

        private string _ObservSunat;
        private string _estadoActual;
        private string estadoProceso;

        /// <summary>
        /// These issuer fields are exposed under the property names razonSocial and RUC, not under
        /// their own names.
        /// </summary>
        private string _emisorRazonSocial;
        private string _emisorRuc;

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

        public DateTime FechaBajas
        {
            get { return fechaBajas; }
            set { fechaBajas = value; }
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
        /// The getter may return either a raw code or its description, depending on what the lookup
        /// found when the value was set.
        /// </summary>
        public string estadoActual
        {
            get { return _estadoActual; }
            set
            {
                // A value with a non-empty description is stored as that description. A null or
                // empty description, or any exception thrown by the lookup, keeps the raw value.
                // Setting a stored description back again looks it up as a key, so it only changes
                // if it is itself a key.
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

        /// <summary>
        /// Auto-property with no backing field of its own.
        /// </summary>
        public string MensajeUsuario { get; set; }

        public string UBLVersion
        {
            get { return _version; }
            set { _version = value; }
        }

    }
}
