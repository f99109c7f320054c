using System.Collections.Generic;
using System.Xml.Serialization;
using Common.Entities.Mapeo;
using Common.Support;
using System;

namespace Common.Entities.Parser
{
    /// <summary>
    /// Representa el archivo ERP estructurado que respeta el parser de esta clase.
    /// </summary>
    [Serializable()]
    public class ERPFileExtract
    {
        /// <summary>
        /// Obtiene o emite el resúmen de registros procesados.
        /// </summary>
        [XmlElement("R")]
        public ERPRecordsSummary RecordsSummary { get; set; }

        /// <summary>
        /// Obtiene o emite la colección de registros extraídos de un archivo ERP que respeta el esquema el parser de esta clase.
        /// </summary>
        public ERPRecords Registros { get; set; }

        /// <summary>
        /// Obtiene o emite la colección de mapeos que ocurren en el archivo ERP extraído.
        /// </summary>
        public Mapeos Mapeos { get; set; }

        /// <summary>
        /// Obtiene o emite la colección de mapeos definidos por el usuario al interactuar con la interfaz de mapeo.
        /// </summary>
        public Campos CamposUsuario { get; set; }

        /// <summary>
        /// Obtiene los valores del campo del SUNAT
        /// dado la sección y el campo
        /// como están descritos en la tabla 24 del documento SUNAT FE v2.1
        /// Deben suministrarse exactamente como se tildan en el documento.
        /// Ejemplo: Constantes.SECCIONES_SUNAT.LineaAdicionalItem, "IDENTIFICACION"
        /// </summary>
        /// <param name="seccion"></param>
        /// <param name="campo"></param>
        /// <returns></returns>
        public List<String> GetValuesOfSUNATField(Constantes.SECCIONES_SUNAT seccion, String campo)
        {
            // A single output field may map from several input fields; their values are combined
            // by Registros.GetValores.
            List<CampoID> inFields = Mapeos.GetInFieldsOfOutField(new CampoID(seccion.ToString(), campo));

            // Wraps the user-defined fields in a throwaway Registro so that GetValores can resolve
            // fields with the user prefix.
            Registro registroUsuario = new Registro();
            registroUsuario.Campos = CamposUsuario;
            return Registros.GetValores(inFields, registroUsuario);
        } //GetValueOfSUNATField

        /// <summary>
        /// Each value is converted with UtilsStrings.ToDecimal using 2 as its second argument; the
        /// result keeps the order of the string values.
        /// </summary>
        internal List<Decimal> GetDecimalValuesOfSUNATField(Constantes.SECCIONES_SUNAT seccion, String campo)
        {
            List<Decimal> r = new List<Decimal>();
            List<String> strValores = GetValuesOfSUNATField(seccion, campo);
            foreach (String s in strValores)
                r.Add(UtilsStrings.ToDecimal(s, 2));
            return r;
        }

        /// <summary>
        /// Obtiene los valores del campo del SUNAT
        /// dado seccion y campo
        /// como están descritos en la tabla 24 del documento SUNAT FE v2.1
        /// RETURN lista vacía si no existe.
        /// La forma es seccion.campo
        /// Ejemplo: LineaAdicionalItem.IDENTIFICACION
        /// </summary>
        /// <param name="fullName"></param>
        /// <returns></returns>
        public List<String> GetValuesOfSUNATField(String fullName)
        {
            // Expects exactly one dot, for example "LineaAdicionalItem.IDENTIFICACION"; both "A"
            // and "A.B.C" return an empty list.
            String[] partes = fullName.Split('.');
            if (partes.Length != 2) return new List<string>();

            Constantes.SECCIONES_SUNAT enumSeccion = Constantes.SECCIONES_SUNAT.DESCONOCIDA;
            // An unknown section name returns an empty list instead of throwing.
            try
            {
                enumSeccion = (Constantes.SECCIONES_SUNAT)Enum.Parse(typeof(Constantes.SECCIONES_SUNAT), partes[0]);
            }
            catch (Exception)
            {
                return new List<String>();
            }

            return GetValuesOfSUNATField(enumSeccion, partes[1]);
        } //GetValueOfSUNATField
    }
}
