using System;

namespace Common.Entities.Parser
{
    using Common.Entities.Mapeo;
    using Common.Support;

    /// <summary>
    /// Representa un registro extraído de un archivo ERP que respeta el esquema el parser de esta clase.
    /// </summary>
    [Serializable()]
    public class ERPRecord
    {
        /// <summary>
        /// Obtiene o emite, el nivel en el árbol de registros donde se encuentra el registro.
        /// </summary>
        public Int32 Nivel
        {
            get { return nivel; }
            set { nivel = value; }
        }

        /// <summary>
        /// Nivel del registro en el árbol de registros.
        /// </summary>
        private Int32 nivel = -1;

        /// <summary>
        /// Obtiene o emite, la posición del registro dentro de la colección al que pertenece.
        /// </summary>
        public Int32 Item
        {
            get { return item; }
            set { item = value; }
        }

        /// <summary>
        /// Posición del registro dentro del lote de registros, a nivel NIVEL.
        /// </summary>
        public Int32 item = -1;

        private Registro esquema = null;

        /// <summary>
        /// Obtiene o emite el esquema de campos que debe tener este registro.
        /// </summary>
        public Registro Esquema
        {
            get { return esquema; }
            set { esquema = value; }
        }

        private ERPFields campos = new ERPFields();

        /// <summary>
        /// Obtiene o emite la colección de campos extraídos de la línea ERP.
        /// </summary>
        public ERPFields Campos
        {
            get { return campos; }
            set { campos = value; }
        }

        private ERPRecords subregistros = new ERPRecords();

        /// <summary>
        /// Obtiene o emite la colección de subregistros del registro.
        /// </summary>
        public ERPRecords Subregistros
        {
            get { return subregistros; }
            set { subregistros = value; }
        }

        /// <summary>
        /// Representa el contenido de la línea que contiene el registro.
        /// </summary>
        public String lineaERP = String.Empty;

        /// <summary>
        /// Obtiene la representación del registro.
        /// </summary>
        /// <returns></returns>
        public override String ToString()
        {
            return esquema.Prefijo + " - Campos: " + campos.Count.ToString() +
                " - Subregistros: " + subregistros.Count.ToString();
        }

        /// <summary>
        /// Compares prefixes ignoring case and returns the first child index that matches, or -1.
        /// </summary>
        internal Int32 IndexOfSon(String prefijoPosibleHijo)
        {
            if (subregistros == null) return -1;

            for (int i = 0; i < subregistros.Count; i++)
                if (subregistros[i].esquema != null
                    &&  subregistros[i].esquema.Prefijo.ToLower() == prefijoPosibleHijo.ToLower())
                    return i;
            return -1;
        }

        /// <summary>
        /// Same as IndexOfSon but returns the last match, which is the most recent repetition of
        /// that child.
        /// </summary>
        internal Int32 LastIndexOfSon(String prefijoPosibleHijo)
        {
            if (subregistros == null) return -1;
            
            Int32 r = -1;

            for (int i = 0; i < subregistros.Count; i++)
                if (subregistros[i].esquema != null
                    && subregistros[i].esquema.Prefijo.ToLower() == prefijoPosibleHijo.ToLower())
                    r = i;
            return r;            
        }
    }


    /// <summary>
    /// Representa la colección de registros extraídos de un archivo ERP que sigue el parser de esta clase.
    /// </summary>
    [Serializable()]
    public class ERPRecords : System.Collections.Generic.List<ERPRecord>
    {
        /// <summary>
        /// Obtiene una nueva instancia con los mismos valores.
        /// </summary>
        /// <returns></returns>
        internal ERPRecords Clone()
        {
            String xml = Support.ClassSerializer.Serialize(this, typeof(ERPRecords));
            return (ERPRecords)Support.ClassSerializer.UnSerialize(xml, typeof(ERPRecords));
        }

        /// <summary>
        /// Searches the whole tree for the last record, by position, that has a child with the
        /// son's prefix and an Item smaller than the son's. When no such record exists at this
        /// level, the deeper matches are kept.
        /// </summary>
        internal ERPRecord GetPadreByPosition(ERPRecord hijo)
        {
            ERPRecord r = null;
            foreach (ERPRecord reg in this)
            {
                if (reg.IndexOfSon(hijo.Esquema.Prefijo) != -1
                    && reg.Item < hijo.Item)
                    r = reg;
                else
                {
                    ERPRecord temp = reg.Subregistros.GetPadreByPosition(hijo);
                    if (temp != null) r = temp;
                }
            }
            return r;
        }

        /// <summary>
        /// Elimina los registros que no se han procesado.
        /// </summary>
        internal void CleanTree()
        {
            if (Count > 0)
            {
                // Records whose line was never assigned are placeholders that were never filled;
                // they are pruned at every level before recursing.
                RemoveAll((x) => String.IsNullOrEmpty(x.lineaERP));
                foreach (ERPRecord reg in this)
                    if (!String.IsNullOrEmpty(reg.lineaERP))
                        reg.Subregistros.CleanTree();
            }
        }

        /// <summary>
        /// Recorre los registros llenando sus campos
        /// </summary>
        internal void FillCampos()
        {
            foreach (ERPRecord reg in this)
            {
                if (!String.IsNullOrEmpty(reg.lineaERP))
                {
                    // Fields are filled by position. The split must produce at least as many parts
                    // as the schema has fields, or the index access throws.
                    String[] partesLinea = UtilsStrings.SplitRegistroDelimiter(reg.lineaERP, reg.Esquema.Separador, reg.Esquema.CharAperturaCampo, reg.Esquema.CharCierreCampo);
                    for (int j = 0; j < reg.Campos.Count; j++)
                    {
                        String valor = partesLinea[j].Trim();
                        reg.Campos[j].Empty = String.IsNullOrEmpty(valor);
                        reg.Campos[j].Valor = valor;
                    }
                    reg.Subregistros.FillCampos();
                }
            }
        }

        /// <summary>
        /// Returns the deepest and latest schema whose prefix starts the line and whose Item is not
        /// past it. The scan stops at the first record beyond iLinea, which assumes siblings are
        /// ordered by Item.
        /// </summary>
        internal ERPRecord GetEsquemaForLinea(Int32 iLinea, ref String[] lineas)
        {
            String lineaAnalizar = lineas[iLinea];
            ERPRecord esquemaRegistro = null;
            foreach (ERPRecord reg in this)
            {
                if ((lineaAnalizar.ToLower().StartsWith(reg.Esquema.Prefijo.ToLower())
                    && reg.Item <= iLinea))
                    esquemaRegistro = reg;

                if (reg.Item > iLinea)
                {
                    break;
                }
                
                ERPRecord tempReg = reg.Subregistros.GetEsquemaForLinea(iLinea, ref lineas);
                if (tempReg != null) esquemaRegistro = tempReg;
            }
            return esquemaRegistro;
        }

        /// <summary>
        /// Concatenates every match into one string; the result stays null when nothing matches.
        /// </summary>
        internal String GetValor(System.Collections.Generic.List<CampoID> inFields, Registro registroUsuario)
        {
            String r = null;
            foreach (CampoID inField in inFields)
            {
                //Si es de usuario
                if (registroUsuario != null
                    && inField.Prefijo == Constantes.REGISTRO_USUARIO_PREFIJO)
                {
                    //Recorre los campos de usario(que son 1, solamente)
                    foreach (Campo f in registroUsuario.Campos)
                    {
                        // User field names match regardless of case; a non-miscellaneous function
                        // is applied to the resolved value of the field it modifies.
                        if (f.Nombre.ToLower() == inField.Nombre.ToLower())
                        {
                            if (f.Funcion != null)
                            {
                                if(f.Funcion.EsMiscelanea)
                                    r += f.Funcion.EvalJS();
                                else
                                {
                                    String tempGetValue = GetValor(new System.Collections.Generic.List<CampoID>() { f.ModificaA }, registroUsuario);
                                    r += f.Funcion.EvalJS(tempGetValue);
                                }
                            }
                            else
                                r += f.Valor[0];
                            break;
                        }
                    }
                }
                else
                {
                    foreach (ERPRecord rFather in this)
                    {
                        //Debe ser del registro
                        if (rFather.Esquema.Prefijo == inField.Prefijo)
                        {
                            //Obtiene el valor del mapeo
                            foreach (ERPField f in rFather.Campos)
                                if (inField == f.CampoID)
                                {
                                    r += f.Valor;
                                    break;
                                }
                        }
                        else
                            r += rFather.Subregistros.GetValor(new System.Collections.Generic.List<CampoID> { inField }, null);
                    }
                }
            }
            return r;
        }

        internal System.Collections.Generic.List<String> GetValores(System.Collections.Generic.List<CampoID> inFields, Registro registroUsuario)
        {

            System.Collections.Generic.List<String> r = new System.Collections.Generic.List<String>();
            if (inFields != null)
            {
                foreach (CampoID inField in inFields)
                {
                    //Si es de usuario
                    System.Collections.Generic.List<String> valores = new System.Collections.Generic.List<string>();
                    // User fields produce at most one value each: only the first field whose name
                    // matches is used.
                    if (inField.Prefijo == Constantes.REGISTRO_USUARIO_PREFIJO)
                    {
                        //Recorre los campos de usario(que son 1, solamente)
                        foreach (Campo f in registroUsuario.Campos)
                        {
                            if (f.Nombre.ToLower() == inField.Nombre.ToLower())
                            {
                                String strTemp = String.Empty;
                                if (f.Funcion != null) 
                                {
                                    if (f.Funcion.EsMiscelanea)
                                        strTemp = f.Funcion.EvalJS();
                                    else
                                    {
                                        String tempGetValue = GetValor(new System.Collections.Generic.List<CampoID>() { f.ModificaA }, registroUsuario);
                                        strTemp += f.Funcion.EvalJS(tempGetValue);
                                    }
                                }
                                else
                                    strTemp = f.Valor[0];

                                valores.Add(strTemp);
                                break;
                            }
                        }
                    }
                    else    //COLECCION DE CAMPOS
                    {
                        foreach (ERPRecord rFather in this)
                        {
                            //Debe ser del registro
                            foreach (ERPField f in rFather.Campos)
                            {
                                if (inField == f.CampoID)
                                {
                                    valores.Add(f.Valor);
                                    break;
                                }
                            }
                        }
                        // Children are searched only when no record at this level holds the field,
                        // so a match at a shallower level hides deeper ones.
                        if (valores.Count == 0)
                        {
                            foreach (ERPRecord rFather in this)
                            {
                                valores.AddRange(rFather.Subregistros.GetValores(new System.Collections.Generic.List<CampoID> { inField }, registroUsuario));
                            }
                        }
                    }
                    if (valores.Count > 0)
                    {
                        // Values from several input fields are combined pairwise instead of
                        // appended; see ConcatenarListas.
                        ConcatenarListas(r, valores);
                    }
                }
            }
            return r;
        }

        /// <summary>
        /// Joins two lists of values. When lengths match, they join element by element: [a,b]+[x,y]
        /// gives [ax,by]. When the second list is longer, existing values join element by element
        /// and the original first value is crossed with the rest: [a]+[x,y,z] gives [ax,ay,az]. When the first is longer,
        /// each element gets subValores[0] added: [a,b]+[x] gives [ax,bx].
        /// </summary>
        private void ConcatenarListas(System.Collections.Generic.List<String> valores, System.Collections.Generic.List<String> subValores)
        {
            if (subValores.Count == 0) return;
            if (valores.Count == 0)
            {
                foreach (String s in subValores)
                    valores.Add(s);
            }
            else if (valores.Count < subValores.Count)
            {
                String primero = valores[0];
                Int32 cantidadOriginal = valores.Count;
                for (int i = 0; i < cantidadOriginal; i++)
                    valores[i] += subValores[i];
                for (int i = cantidadOriginal; i < subValores.Count; i++)
                    valores.Add(primero + subValores[i]);
            }
            else if (valores.Count > subValores.Count)
            {
                for (int i = 0; i < valores.Count; i++)
                    valores[i] += subValores[0];
            }
            else
            {
                for (int i = 0; i < subValores.Count; i++)
                    valores[i] += subValores[i];
            }
        }

        /// <summary>
        /// Counts how many records at the shallowest matching level hold each field, descending to
        /// children only when there is no match. Returns the largest count across all fields.
        /// </summary>
        internal Int32 GetCantidad(System.Collections.Generic.List<CampoID> inFields)
        {
            Int32 r = 0;
            foreach (CampoID inField in inFields)
            {
                //Obtiene el valor del mapeo de este registro y de sus hijos, si no es de este, 
                //es porque está repetido
                Int32 retReg = 0;
                foreach (ERPRecord rFather in this)
                {
                    foreach (ERPField f in rFather.Campos)
                        if (inField == f.CampoID)
                        {
                            retReg++;
                            break;
                        }
                }
                if (retReg == 0)
                    foreach (ERPRecord rFather in this)
                    {
                        retReg += rFather.Subregistros.GetCantidad(new System.Collections.Generic.List<CampoID>() { inField });
                    }

                //Si contó mas veces un parámetro que otros, entonces vale lo mas que contó
                if (retReg > r) r = retReg;
            }
            return r;
        }
    }
}
