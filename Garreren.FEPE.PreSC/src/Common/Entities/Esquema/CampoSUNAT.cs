/*
 * Describes one field of a SUNAT document schema: its section, name, condition, UBL and SUNAT
 * formats and a value marker, most of them serialized as XML attributes. Read-only flags classify
 * the field from those strings, mostly by exact name lists. The Get methods take the first mapping
 * whose output field matches this field and read one value, several values or a count from ERP
 * records through that mapping's input fields, at the file's current user record. IsValid and
 * AreValids run the UBL and SUNAT format checkers and return a CampoSUNATError only when something
 * failed, otherwise null.
 */
using System;
using System.Linq;
using Common.Entities.Base;
using Common.Entities.Mapeo;
using Common.Entities.Parser;
using Common.Support;

namespace Common.Entities.Esquema
{
    using System.Collections.Generic;
        /// <summary>
        /// Marked Serializable and derived from Entity. The properties without XmlIgnore take part
        /// in XML serialization, either as attributes or, for Grupo and Descripcion, as elements,
        /// which is XmlSerializer's default for public properties.
        /// </summary>
        [Serializable]
        public class CampoSUNAT : Entity
        {
                private int id;
                private string grupo;
                private string descripcion;
                private string seccion;
                private string condicion;
                private string format;
                private string _SUNAT_format;
                private string campo;
                private string valor;
                /// <summary>
                /// Validacion and UBL start as empty strings rather than null and are excluded from
                /// XML, so they only hold values set at runtime.
                /// </summary>
                private string validacion = string.Empty;
                private string _UBL = string.Empty;

                [System.Xml.Serialization.XmlAttribute()]
                public int Id { get { return id; } set { id = value; } }
                public string Grupo { get { return grupo; } set { grupo = value; } }
                public string Descripcion { get { return descripcion; } set { descripcion = value; } }
                /// <summary>
                /// This attribute applies to Seccion below; the blank line in between does not
                /// detach it.
                /// </summary>
                [System.Xml.Serialization.XmlAttribute()]

                public string Seccion { get { return seccion; } set { seccion = value; } }
                [System.Xml.Serialization.XmlAttribute()]
                public string Condicion { get { return condicion; } set { condicion = value; } }

                [System.Xml.Serialization.XmlAttribute()]
                public string Format { get { return format; } set { format = value; } }

                [System.Xml.Serialization.XmlAttribute()]
                public string SUNAT_format { get { return _SUNAT_format; } set { _SUNAT_format = value; } }

                [System.Xml.Serialization.XmlAttribute()]
                public string Campo { get { return campo; } set { campo = value; } }

                [System.Xml.Serialization.XmlAttribute()]
                public string Valor { get { return valor; } set { valor = value; } }

                [System.Xml.Serialization.XmlIgnore()]
                public string Validacion { get { return validacion; } set { validacion = value; } }

                [System.Xml.Serialization.XmlIgnore()]
                public string UBL { get { return _UBL; } set { _UBL = value; } }

                public bool EsMaestro
                {
                        get
                        {
                                // Only a value of exactly "/" marks the field as a master node.
                                return valor == "/";
                        }
                }
                public bool EsMapeable
                {
                        get
                        {
                                // Substring search, not a character test: "*", ".", "#", "*.",
                                // ".#" and "*.#" all match, and so does an empty Valor, because
                                // IndexOf of an empty string returns 0. A null Valor makes IndexOf
                                // throw ArgumentNullException.
                                return "*.#".IndexOf(this.Valor) != -1;
                        }
                }
                public bool EsMandatorio
                {
                        get
                        {
                                // Compares case-insensitively, so "M" and "m" both count as
                                // mandatory. A null condicion throws here.
                                return condicion.ToLower() == "m";
                        }
                        // Setting false stores "O", not "o". The getter lowercases, so it reads
                        // back as false either way.
                        set { this.condicion = value ? "m" : "O"; }
                }
                /// <summary>
                /// A format whose last character is "n" or "N" marks a repeatable field. A null
                /// format throws.
                /// </summary>
                public bool EsMultiple { get { return format.ToLower().EndsWith("n"); } }
                /// <summary>
                /// Either test is enough: a field name prefix or a section suffix. The receptor
                /// check below also accepts a "_RECEPTOR" suffix on the field name.
                /// </summary>
                public bool esNodoEmisor { get { return campo.StartsWith("EMISOR_") || seccion.EndsWith("_EMISOR"); } }
                public bool esNodoReceptor { get { return campo.StartsWith("RECEPTOR_") || campo.EndsWith("_RECEPTOR") || seccion.EndsWith("_RECEPTOR"); } }

                public bool esDatoComun
                {
                        get
                        {
                                // Exact, case-sensitive match on the field name; the section is
                                // not considered.
                                switch (this.Campo)
                                {
                                        case "ES_BAJA": return true;
                                        case "MOTIVO_BAJA": return true;
                                        case "FECHA_EMISION": return true;
                                        case "HORA_EMISION": return true;
                                        case "CDP_NUMERO": return true;
                                        case "VERSION_UBL": return true;
                                        case "VERSION_ESTRUCTURA": return true;
                                        case "CODIGO_MONEDA": return true;
                                        default: return false;
                                }
                        }
                }

                public bool esTotal
                {
                        get
                        {
                                switch (this.Campo)
                                {
                                        case "TOTAL_OTROS_CARGOS": return true;
                                        case "TOTAL_OTROS_CARGOS_MONEDA": return true;
                                        case "TOTAL_GENERAL": return true;
                                        case "TOTAL_GENERAL_MONEDA": return true;
                                        case "MONTO_DESCUENTO_GLOBAL": return true;
                                        case "MONEDA_DESCUENTO_GLOBAL": return true;
                                        case "TOTAL_IMPUESTOS_MONEDA": return true;
                                        case "TOTAL_IMPUESTOS": return true;
                                        case "TOTAL_ACUMULADO_CON_IMPUESTOS": return true;
                                        case "TOTAL_CON_IMPUESTOS": return true;
                                        case "TOTAL_ACUMULADO_CON_IMPUESTOS_MONEDA": return true;
                                        case "TOTAL_CON_IMPUESTOS_MONEDA": return true;
                                        case "TOTAL_ANTICIPO": return true;
                                        case "TOTAL_ANTICIPOS": return true;
                                        case "TOTAL_ANTICIPO_MONEDA": return true;
                                        case "TOTAL_ANTICIPOS_MONEDA": return true;
                                        case "VALOR_VENTA": return true;
                                        case "MONTO_REDONDEO_IMPORTE_TOTAL": return true;
                                        default: return false;
                                }
                        }
                }

                public bool esDatoNotas
                {
                        get
                        {
                                switch (this.Campo)
                                {
                                        case "TIPO_NOTA": return true;
                                        case "CDP_AFECTADO_NOTA": return true;
                                        case "MOTIVO": return true;
                                        default: return false;
                                }
                        }
                }

                public bool esCampoLeyendas
                {
                        get
                        {
                                switch (this.Campo)
                                {
                                        case "LEYENDA_CATALOGO": return true;
                                        case "VALOR_CODIGO_SUNAT": return true;
                                        default: return false;
                                }
                        }
                }
                /// <summary>
                /// Counts the ERP records behind the first mapping whose output field name equals
                /// campo. Unlike GetValorERP, the section prefix is not compared. With no matching
                /// mapping the result is 0.
                /// </summary>
                internal int GetCantidadRegistrosERP(IEnumerable<Mapeo.Mapeo> mapeos, ERPRecords registros)
                {
                        var cantidad = 0;
                        var mapeosItems = mapeos.Where(h => h.OutField.Nombre == campo);

                        if (mapeosItems.Count() > 0)
                        {
                                var mapeo = mapeosItems.First();
                                if (mapeo != null)
                                        cantidad = registros.GetCantidad(mapeo.InFields);
                        }
                        return cantidad;
                }
                /// <summary>
                /// Matches both section (Prefijo) and name, then reads a single value at
                /// fileData.RegistroUsuario. With no mapping it returns an empty string, not null.
                /// </summary>
                internal string GetValorERP(IEnumerable<Mapeo.Mapeo> mapeos,
                                ERPFile fileData)
                {
                        var valor = string.Empty;
                        var mapeosItems = mapeos.Where(h => h.OutField.Prefijo == seccion && h.OutField.Nombre == campo);
                        if (mapeosItems.Count() > 0)
                        {
                                var mapeo = mapeosItems.First();
                                if (mapeo != null)
                                        valor = fileData.Registros.GetValor(mapeo.InFields, fileData.RegistroUsuario);
                        }
                        return valor;
                }

                /// <summary>
                /// Values come from the ERPrecords argument; fileData only supplies the record
                /// position. Mappings are matched by field name alone. With no mapping the result
                /// is null; otherwise every entry is trimmed in place.
                /// </summary>
                internal List<string> GetValorMultipleERP(IEnumerable<Mapeo.Mapeo> mapeos,
                                ERPRecords ERPrecords,
                                ERPFile fileData)
                {
                        /*Para cuando dentro del line viene el valor repetible:
                         * se toma el registro Usuario del fileData en su posición actual y no se cambia*/
                        var posRegUsr = fileData.RegistroUsuario;

                        List<string> result = null;
                        var mapeosItems = mapeos.Where(h => h.OutField.Nombre == campo);
                        if (mapeosItems.Count() > 0)
                        {
                                var mapeo = mapeosItems.First();
                                if (mapeo != null)
                                        result = ERPrecords.GetValores(mapeo.InFields, posRegUsr);
                        }
                        if (result != null)
                                for (int i = 0; i < result.Count; i++)
                                        result[i] = result[i].Trim();

                        return result;
                }

                /// <summary>
                /// Returns the cont-th trimmed value of the mapped field at the current user
                /// record. For example, values ["A ", " B"] with cont 1 give "B", and cont 2 gives
                /// null.
                /// </summary>
                internal string GetValorERPPorIndice(IEnumerable<Mapeo.Mapeo> mapeos
                                                        , ERPFile fileData, int cont)
                {
                        var result = string.Empty;
                        List<string> valor = null;
                        var mapeosItems = mapeos.Where(h => h.OutField.Prefijo == seccion && h.OutField.Nombre == campo);
                        if (mapeosItems.Count() > 0)
                        {
                                var mapeo = mapeosItems.First();
                                if (mapeo != null)
                                {
                                        valor = fileData.Registros.GetValores(mapeo.InFields, fileData.RegistroUsuario);
                                        if (valor != null)
                                                for (int i = 0; i < valor.Count; i++)
                                                {
                                                        valor[i] = valor[i].Trim();
                                                }
                                }
                        }

                        try
                        {
                                // A missing mapping gives null here, so the empty-string start
                                // value is always replaced. A negative or too-large cont also ends
                                // as null, through the catch below.
                                result = valor == null ? null : valor[cont];
                        } catch (ArgumentOutOfRangeException)
                        {
                                result = null;
                        }
                        

                        return result;
                }
                internal CampoSUNATError IsValid(string valor)
                {
                        var result = new CampoSUNATError(this);

                        // Format checks run for mandatory fields and for any non-blank value. An
                        // optional field left blank or whitespace is accepted without checks.
                        if (this.EsMandatorio || !string.IsNullOrWhiteSpace(valor))
                        {
                                result.AddErrores(UtilsStrings.UBLFieldChecker(valor, format));
                                result.AddErrores(UtilsStrings.SUNATFieldChecker(valor, SUNAT_format));
                        }
                        // A mandatory field that is blank gets an extra message naming the field
                        // and section, on top of any format-checker errors for the blank value.
                        if (EsMandatorio)
                        {
                                if(string.IsNullOrWhiteSpace(valor) || valor == "")
                                {
                                        result.AddErrores(new List<string> { "El campo es mandatorio campo " + result.Campo.campo + " de la seccion " + result.Campo.seccion });
                                }
                        }
                        // Callers treat null as valid; an error object is returned only when at
                        // least one message was added.
                        return result.TieneErrores ? result : null;
                }

                /// <summary>
                /// Validates each repetition, tagging errors with their 1-based position. A null
                /// list yields null, meaning no errors.
                /// </summary>
                internal CampoSUNATError AreValids(List<string> valores, bool tieneDosoMasRepeticiones = false)
                {
                        var result = new CampoSUNATError(this);

                        if (valores != null)
                        {
                                for (int i = 0; i < valores.Count; i++)
                                {
                                        // With the repetitions flag set, every entry after the
                                        // first becomes optional. The change goes through the
                                        // EsMandatorio setter, so condicion stays "O" on this
                                        // object after the call and affects later IsValid or
                                        // AreValids calls. For example, ["10", ""] with the flag
                                        // checks "10" as mandatory, then skips the blank second
                                        // entry.
                                        if (i > 0 & tieneDosoMasRepeticiones)
                                                EsMandatorio = false;

                                        if (EsMandatorio || !String.IsNullOrWhiteSpace(valores[i]))
                                        {
                                                result.AddErrores(i + 1, UtilsStrings.UBLFieldChecker(valores[i], format));
                                                result.AddErrores(i + 1, UtilsStrings.SUNATFieldChecker(valores[i], SUNAT_format));
                                        }

                                        // Only an exactly empty string throws, so whitespace-only
                                        // or null entries do not trigger this. The exception also
                                        // discards errors already collected in result.
                                        if(EsMandatorio && valores[i] == "")
                                        {
                                                throw new Exception("Error hay un campo Mandatorio en el campo " + result.Campo.Campo + " de la seccion " + result.Campo.seccion);
                                        }
                                }
                        }
                        return result.TieneErrores ? result : null;
                }

                public override string ToString()
                {
                        // Produces "section.field", for example a section S and a field F give
                        // "S.F".
                        return seccion + "." + campo;
                }
        }
}
