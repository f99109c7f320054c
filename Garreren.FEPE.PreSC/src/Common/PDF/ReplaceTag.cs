/*
 * Describes one replaceable field of a PDF template snippet: its name, section, type code and
 * order, plus the values to fill in. A name that starts with IF_NOT_EMPTY, NOT_ZERO, IF_NOT_ZERO
 * or DDBB becomes a function tag. Its name is rewritten to "*" plus the order, and the text after
 * the keyword is split into Parametros. CargarValoresSegunFuncion merges several value lists row
 * by row according to that function. Assigning Valores with more than one entry normalizes each
 * entry by type. GetValorFormateado picks the value for a row and formats it by type; for "D" this
 * includes a catalog lookup query.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Common.Support;

namespace Common.PDF
{
    [DataContract]
    public class ReplaceTag
    {
        private string nombre;

        [DataMember]
        public string Nombre
        {
            get { return nombre; }
            // The rename uses the current orden, and Parametros must already exist, so orden and
            // Parametros have to be set before Nombre, as the second constructor does. After the
            // first keyword matches, nombre starts with "*", so none of the later checks can
            // match. The matching ignores case.
            set 
            {
                bool isFunction = false;

                this.nombre = value;
                
                if (this.nombre.ToUpper().StartsWith("IF_NOT_EMPTY"))
                {
                    isFunction = true;
                    this.nombre = "*" + this.orden.ToString();
                    this.Funcion = "IF_NOT_EMPTY";
                    // Each Substring skips the keyword plus one separator character: 12+1 here,
                    // 8+1 for NOT_ZERO, 11+1 for IF_NOT_ZERO and 4+1 for DDBB. Example:
                    // "IF_NOT_EMPTY:A,B" with orden 7 gives Nombre "*7" and Parametros ["A","B"].
                    value = value.Substring(13);
                }
                if (this.nombre.ToUpper().StartsWith("NOT_ZERO"))
                {
                    isFunction = true;
                    this.nombre = "*" + this.orden.ToString();
                    this.Funcion = "NOT_ZERO";
                    value = value.Substring(9);
                }
                if (this.nombre.ToUpper().StartsWith("IF_NOT_ZERO"))
                {
                    isFunction = true;
                    this.nombre = "*" + this.orden.ToString();
                    this.Funcion = "IF_NOT_ZERO";
                    value = value.Substring(12);
                }
                if (this.nombre.ToUpper().StartsWith("DDBB"))
                {
                    isFunction = true;
                    this.nombre = "*" + this.orden.ToString();
                    this.Funcion = "DDBB";
                    value = value.Substring(5);
                }
                // Parameters are split on commas with empty pieces dropped. They are appended, not
                // replaced, so each further assignment of a function name adds more.
                if (isFunction)
                {
                    string[] param = value.Split(new char[] {','}, StringSplitOptions.RemoveEmptyEntries);
                    this.Parametros.AddRange(param);
                }
            }
        }

        [DataMember]
        public Constantes.SECCIONES_SUNAT Seccion
        {
            get { return seccion; }
            set { seccion = value; }
        }

        [DataMember]
        public string Tipo
        {
            get { return tipo; }
            set { tipo = value; }
        }

        [DataMember]
        public int Orden
        {
            get { return orden; }
            set { orden = value; }
        }

        /// <summary>
        /// Returns empty when Valores is null. If Valores holds exactly topeRenglones entries, row
        /// noRenglon gets its own entry. Otherwise the first entry is used for every row, which is
        /// how a single value repeats across detail lines.
        /// </summary>
        public string GetValorFormateado(int noRenglon, int topeRenglones)
        {
            string valor;
            if (this.Valores == null)
                return string.Empty;

            string valor_en;
            valor = string.Empty;
            if (this.Valores.Count == topeRenglones)
                valor = this.Valores[noRenglon];
            else
                valor = this.Valores[0];
             
            // "0" and "N" format with the current culture. The fixed-decimal types "2" to "6" and
            // "$" use fp, the culture named by the "cultura" app setting.
            switch (this.Tipo)
            {
                case "0":
                case "N":// Numeros, ej: 2
                    valor_en = Support.UtilsStrings.ToDouble(valor).ToString("N0");
                    break;
                case "2":
                case "$":// Numeros con 2 decimales, ej: 3.55
                    valor_en = Support.UtilsStrings.ToDouble(valor).ToString("N2", fp);
                    break;
                case "3":
                    valor_en = Support.UtilsStrings.ToDouble(valor).ToString("N3", fp);
                    break;
                case "4":
                    valor_en = Support.UtilsStrings.ToDouble(valor).ToString("N4", fp);
                    break;
                case "5":
                    valor_en = Support.UtilsStrings.ToDouble(valor).ToString("N5", fp);
                    break;
                case "6":
                    valor_en = Support.UtilsStrings.ToDouble(valor).ToString("N6", fp);
                    break;
                case "F":// Fecha
                    try 
                    {
                        // If the date cannot be converted, the raw text is kept unchanged.
                        valor_en = Support.UtilsStrings.SUNATDateToDateTime(valor).ToString("dd/MM/yyyy");
                    }
                    catch 
                    {
                        valor_en = valor;
                    }
                    break;
                case "C":
                case "R": // RUC: 11 caracteres
                    // Example: "20123456789" becomes "20" + "-" + "12345678" + "-" + "9", giving
                    // "20-12345678-9". Values that are not exactly 11 characters after trimming
                    // pass through unchanged.
                    if (valor.Trim().Length == 11)
                    {
                        string anyvalue = valor.Trim();
                        valor_en = anyvalue.Substring(0, 2) + "-" + anyvalue.Substring(2, 8) + "-" + anyvalue.Substring(10, 1);
                    }
                    else
                        valor_en = valor;
                    break;
                case "J":// Texto listo para ser literal json: ej: reemplaza los ' por \'
                    // Puts a backslash before each single and double quote so the text can sit
                    // inside a JSON or JavaScript string.
                    valor_en = valor.Replace("'", "\\'").Replace("\"", "\\\"");
                    break;
                // TablaCatalogo is read as "T:table|keyColumn|valueColumn". Example:
                // "T:Monedas|Codigo|Descripcion" with value "PEN" runs SELECT TOP 1 Descripcion
                // FROM Monedas WHERE Codigo='PEN', with single quotes in the value doubled. Any of
                // these fall back to the raw value: a part count other than three, a blank result,
                // or any exception.
                case "D":
                    if (this.TablaCatalogo.StartsWith("T:"))
                    {
                        string[] tbl = this.TablaCatalogo.Substring(2).Split(new char[] {'|'}, StringSplitOptions.RemoveEmptyEntries);
                        if (tbl.Length != 3)
                        {
                            valor_en = valor;
                            break;
                        }
                        string query = @"SELECT TOP 1 {0} FROM {1} WHERE {2}='{3}'";
                        query = string.Format(query, tbl[2], tbl[0], tbl[1], (valor ?? string.Empty).Replace("'", "''"));
                        try
                        {
                            using (SQLQuery base_ = new SQLQuery())
                            {
                                string anyval = base_.GetValue(query);
                                if (!string.IsNullOrWhiteSpace(anyval))
                                {
                                    valor_en = anyval;
                                    // This break leaves the switch after the using block disposes
                                    // the query object, so the fallback assignment below is
                                    // skipped.
                                    break;
                                }
                            }
                        }
                        catch{}
                    }
                    valor_en = valor;
                    break;
                default:
                    valor_en = valor;
                    break;
            }
            return valor_en;
        }

        private List<string> valores;
        /// <summary>
        /// Normalization happens only for two or more entries; a single value stays raw and is
        /// formatted later by GetValorFormateado. The entries are rewritten in place in the
        /// assigned list, so the caller's list changes too.
        /// </summary>
        public List<string> Valores
        {
            get
            {
                return this.valores;
            }
            set
            {
                this.valores = value;
                if (this.valores != null && this.valores.Count > 1)
                {
                    string str = string.Empty;
                    for (int i = 0; i < this.valores.Count; i++)
                    {
                        switch (this.Tipo)
                        {
                            // Dates become dd/MM/yyyy, and an entry that fails to convert keeps
                            // its original text.
                            case "F":// Fecha
                                string _value = this.valores[i];
                                try
                                {
                                    _value = Support.UtilsStrings.SUNATDateToDateTime(this.valores[i]).ToString("dd/MM/yyyy");
                                }
                                catch{}
                                this.valores[i] = _value;
                                break;
                            case "N":// Numeros
                                // A blank entry counts as 0, and the number is written back with
                                // the default double ToString.
                                if (string.IsNullOrEmpty(this.valores[i].Trim())) this.valores[i] = "0";
                                this.valores[i] = Support.UtilsStrings.ToDouble(this.valores[i]).ToString();
                                break; 
                            case "$":// Numeros con 2 decimales, ej: 3.55
                                // Rounds to two decimals with banker's rounding, uses a comma as
                                // the decimal mark and pads to two decimals. Example: 3.5 gives
                                // "3,5", whose comma is second from the end, so it becomes "3,50".
                                // A whole number 4 gives "4,00".
                                if (string.IsNullOrEmpty(this.valores[i].Trim())) this.valores[i] = "0,00";
                                double _dec = Support.UtilsStrings.ToDouble(this.valores[i]);
                                _dec = Math.Round(_dec, 2, MidpointRounding.ToEven);
                                str = _dec.ToString().Replace(".", ",");
                                int indx = str.IndexOf(",");
                                if (indx == -1)
                                    str = str + ",00";
                                else
                                    if (indx == str.Length - 2)
                                        str = str + "0";
                                this.valores[i] = str;
                                break;
                            case "C":
                                // Only "C" is hyphenated here; "R" entries stay raw at this stage,
                                // while GetValorFormateado handles both.
                                if (this.valores[i] != null && this.valores[i].Trim().Length == 11)
                                {
                                    str = this.valores[i].Trim();
                                    this.valores[i] = str.Substring(0, 2) + "-" + str.Substring(2, 8) + "-" + str.Substring(10, 1);
                                }
                                break;
                            default:
                                break;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Created per instance from the "cultura" app setting and used only for the N2 to N6
        /// formats.
        /// </summary>
        System.IFormatProvider fp = new System.Globalization.CultureInfo(System.Configuration.ConfigurationSettings.AppSettings["cultura"]);
        
        public string Funcion { get; set; }
        public List<string> Parametros { get; set; }
        public string Formato { get; set; }
        public string TablaCatalogo { get; set; }
        private Constantes.SECCIONES_SUNAT seccion;
        private string tipo;
        private int orden;

        public ReplaceTag() 
        {
            this.Parametros = new List<string>();
            this.valores = new List<string>();
            this.Funcion = string.Empty;
        }

        /// <summary>
        /// orden and Parametros are set before Nombre because the Nombre setter reads orden and
        /// appends to Parametros.
        /// </summary>
        public ReplaceTag(string nombre, Constantes.SECCIONES_SUNAT seccion, string tipo, int orden)
        {
            this.orden = orden;
            this.Parametros = new List<string>();
            this.valores = new List<string>();
            this.Funcion = string.Empty;
            this.Nombre = nombre;
            this.Seccion = seccion;
            this.Tipo = tipo;
        }

        /// <summary>
        /// Parametros is not a data member, so it is recreated here before any member setter runs.
        /// The Nombre setter can then append parameters while the object is read.
        /// </summary>
        [OnDeserializing]
        private void AntesDeDeserializar(StreamingContext context)
        {
            this.Parametros = new List<string>();
        }

        [OnDeserialized]
        private void DespuesDeDeserializar(StreamingContext context)
        {
            if (!string.IsNullOrEmpty(this.Funcion))
                this.nombre = "*" + this.orden.ToString();
        }

        /// <summary>
        /// The row count is the length of the longest non-null list. For each row k, the lists are
        /// tried in the given order, using item[k], or item[0] when a list is shorter. The search
        /// stops at the first acceptable value. Example for IF_NOT_EMPTY with [["","x"],["a"]]: row
        /// 0 skips "" and takes "a", and row 1 takes "x", giving ["a","x"]. DDBB and any other
        /// function produce an empty list.
        /// </summary>
        public void CargarValoresSegunFuncion(List<List<string>> listas)
        {
            int cantidadEsperada = 0;
            int i = 0;
            List<string> temp = new List<string>();
            int ii = 0;
            for (; ii < listas.Count; ii++)
                if (listas[ii] != null && listas[ii].Count > 0 && listas[ii].Count > cantidadEsperada)
                    cantidadEsperada = listas[ii].Count;
            switch (this.Funcion)
            {
                case "IF_NOT_EMPTY":// Funcion que toma el primer valor no vacio.
                    for (int k = 0; k < cantidadEsperada; k++)
                    {
                        string larger = string.Empty;
                        foreach (List<string> item in listas)
                        {
                            if (larger != string.Empty)
                            {
                                break;
                            }

                            if (k < item.Count)
                                i = k;
                            else
                                i = 0;
                            if (item.Count != 0)
                                larger = item[i].Trim();
                        }
                        temp.Add(larger);
                    }
                    break;
                // Values are parsed as doubles, and the first non-zero one wins. If every value is
                // zero or there are no lists, the row gets "0".
                case "NOT_ZERO":
                    for (int k = 0; k < cantidadEsperada; k++)
                    {
                        double larger = 0;
                        foreach (List<string> item in listas)
                        {
                            if (larger != 0)
                            {
                                break;
                            }

                            if (k < item.Count)
                                i = k;
                            else
                                i = 0;
                            if (item.Count != 0)
                                larger = Common.Support.UtilsStrings.ToDouble(item[i].Trim());
                        }
                        temp.Add(larger.ToString());
                    }
                    break;
                // The check is a plain string comparison with "0". So "0.00" or an empty string
                // also stops the search and is kept.
                case "IF_NOT_ZERO":// Funcion que toma el primer valor no vacio y/o diferente de 0
                    for (int k = 0; k < cantidadEsperada; k++)
                    {
                        string larger = "0";
                        foreach (List<string> item in listas)
                        {
                            if (larger != "0")
                            {
                                break;
                            }

                            if (k < item.Count)
                                i = k;
                            else
                                i = 0;
                            if (item.Count != 0)
                                larger = item[i].Trim();
                        }
                        temp.Add(larger);
                    }
                    break;
                default:
                    break;
            }
            // Assigning through the Valores setter applies type normalization whenever more than
            // one row results.
            this.Valores = temp;
        }
    }
}
