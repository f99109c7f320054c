/*
 * Turns the text of an ERP file into a tree of ERPRecord nodes shaped by the record hierarchy in a
 * Mapa, after checking the order of its lines. Parse splits the text into lineas and builds an
 * empty template tree from the map's Registros: roots first, then children found by PrefijoPadre.
 * It checks each line's prefix, field count and position against that tree, and only if no error
 * was collected does it fill the tree with the lines, cloning nodes for repeated records. The
 * fields nivel and max_nivel are shared by tree building and filling, and errores accumulates
 * messages. Mapa and File must be set before Parse, and the query methods at the end read
 * registros, so they need a prior Parse.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Microsoft.JScript;
using Common.Entities.Mapeo;
using System.Xml.Serialization;
using Common.Entities.Esquema;
using log4net;

namespace Common.Entities.Parser
{
    [Serializable]
    public class ERPFile
    {
        private string fileName;
        /// <summary>
        /// Raw text of the file; Parse and AplicarPreprocessJS both rewrite it in place.
        /// </summary>
        private string file;
        /// <summary>
        /// Tree built by ArmarEstructuraBase; its roots are the map records with no parent prefix,
        /// and the first root is the header the file must contain.
        /// </summary>
        private ERPRecords registros;
        private Mapa mapa;
        /// <summary>
        /// Non-blank lines of file, so line numbers in error messages count only non-blank lines.
        /// </summary>
        private string[] lineas;
        /// <summary>
        /// Shared depth counter: GetDescendants raises and lowers it while building, and
        /// AparearFileConEstructura uses it as the level being filled.
        /// </summary>
        private int nivel = 0;
        private Registro registroUsuario= new Registro();
        /// <summary>
        /// Deepest level reached by GetDescendants; it is never reset, so it only grows across
        /// calls.
        /// </summary>
        private int max_nivel = 0;
        /// <summary>
        /// Collects messages from AddError; it is not cleared between Parse calls.
        /// </summary>
        private CampoSUNATErrores errores = new CampoSUNATErrores();

        public int Nivel { get => nivel; set => nivel = value; }

        public string FileName { get => fileName; set => fileName = value; }
        public string File { get => file; set => file = value; }
        public ERPRecords Registros { get => registros; set => registros = value; }
        public Mapa Mapa { get => mapa;
            set
            {
                mapa = value;
                // Setting the map also picks up the record whose prefix is
                // REGISTRO_USUARIO_PREFIJO; when none exists, registroUsuario keeps its previous
                // value.
                IEnumerable<Registro> reg = from h in mapa.ParsingData.Texto.Registros where h.Prefijo == Constantes.REGISTRO_USUARIO_PREFIJO select h;
                if (reg.Count()>0)
                    registroUsuario = reg.First();
            }

        }
        [XmlIgnore()]
        public Registro RegistroUsuario { get => registroUsuario; set => registroUsuario = value; }


        /// <summary>
        /// Returns true and an empty errs when the file passes ValidarOrdenRegistros and the tree
        /// is filled; otherwise returns false with errs set to the accumulated errores.
        /// </summary>
        public bool Parse(out CampoSUNATErrores errs)
        {
            errs = new CampoSUNATErrores();
            // CSCRLF is replaced first so that only CSLF remains as a separator.
            file = file.Replace(Constantes.CSCRLF, Constantes.CSCR).Replace(Constantes.CSCR, Constantes.CSLF);
            // RemoveEmptyEntries drops blank lines, so indexes into lineas skip them.
            lineas = file.Split(new string[] { Constantes.CSLF }, StringSplitOptions.RemoveEmptyEntries);

            // The template tree must exist before validation, which walks it to match prefixes.
            ArmarEstructuraBase();

            if (ValidarOrdenRegistros())
            {
                Debug.WriteLine("No hay errores");
                // Filling, cleaning and filling fields run only on a file with no order errors, so
                // they can rely on the expected structure.
                AparearFileConEstructura();
                registros.CleanTree();
                registros.FillCampos();
                
            }
            else
            {
                errs = this.errores;
                foreach (CampoSUNATError c in errores)
                    Debug.WriteLine(c);

                return false;
            }

            return true;
        }


        /// <summary>
        /// Fills the template tree one level per pass: each pass scans every line and acts only on
        /// lines whose record is at the current level, so parents get their lines and clones before
        /// their children are placed.
        /// </summary>
        private void AparearFileConEstructura()
        {
            // Level of the last matched line across passes; it starts at -1 so the first match
            // never looks like a step up.
            int prevLevel = -1;
            nivel = 0;
            // With a root and one child level, max_nivel is 2, giving passes for levels 0 and 1.
            while (nivel < max_nivel)
            {
                int i = 0;
                foreach (string l in lineas)
                {
                    // Resolves which tree node line i belongs to; lines with no node are ignored.
                    ERPRecord e = Registros.GetEsquemaForLinea(i, ref lineas);
                    if(e != null)
                    {
                        if (e.Nivel == nivel)
                        {
                            //inserto si está vacío
                            if (e.lineaERP == string.Empty)
                            {
                                // First occurrence fills the template node itself, with Item
                                // recording its index in lineas.
                                e.lineaERP = l;
                                e.Item = i;
                            }
                            else //si no está vacío, lo duplico (según tipo minOccurs-MaxOccurs)
                            {
                                // A repeat gets its own node with cloned fields and children, so
                                // the later passes can fill its children apart from the first
                                // occurrence's.
                                ERPRecord nuevo = new ERPRecord();
                                nuevo.Campos = e.Campos.Clone();
                                nuevo.Subregistros = e.Subregistros.Clone();
                                nuevo.lineaERP = l;
                                nuevo.Item = i;
                                nuevo.Esquema = e.Esquema;
                                nuevo.Nivel = e.Nivel;
                                ERPRecord padre = registros.GetPadreByPosition(nuevo);
                                
                                // The clone goes right after the parent's last child with the same
                                // prefix, keeping occurrences in file order.
                                int indice = padre.LastIndexOfSon(e.Esquema.Prefijo);
                                padre.Subregistros.Insert(indice + 1, nuevo);
                            }
                        }
                        else
                        {
                            // A line one level above the current level, right after a line at the
                            // current level, closes the previous sibling group, so its unfilled
                            // children are pruned.
                            if (e.Nivel == prevLevel - 1 && prevLevel == nivel)
                                LimpiarHermanoMayor(e, i);
                            // When the parent-level record is followed directly by a line with its
                            // own prefix, its template children are cleared.
                            if (e.Nivel == nivel-1 && i < lineas.Length - 1 && lineas[i + 1].ToLower().StartsWith(e.Esquema.Prefijo.ToLower()))
                                e.Subregistros.Clear();
                        }
                        prevLevel = e.Nivel;
                    }
                    
                    i++;
                }
                nivel++;
            }
        }

        /// <summary>
        /// Creates one node per root record, skipping the user record, with empty fields named from
        /// the map's Campo entries, then recursively attaches the children.
        /// </summary>
        private void ArmarEstructuraBase()
        {
            Registros = new ERPRecords();
            nivel = 0;
            // Roots are records with a null or empty PrefijoPadre.
            IEnumerable<Registro> reg = from h in mapa.ParsingData.Texto.Registros where string.IsNullOrEmpty(h.PrefijoPadre) && h.Prefijo != Constantes.REGISTRO_USUARIO_PREFIJO select h;
            foreach (Registro r in reg)
            {
                ERPRecord e = new ERPRecord();
                e.Nivel = nivel;
                e.Esquema = r;
                e.Campos = new ERPFields();
                foreach (Campo c in r.Campos)
                {
                    ERPField f = new ERPField();
                    f.CampoID = new CampoID(c.Prefijo, c.Nombre);
                    e.Campos.Add(f);
                }
                Registros.Add(e);
                // GetDescendants raises nivel before building, so children of a root get level 1.
                e.Subregistros = GetDescendants(r.Prefijo);
            }
        }

        /// <summary>
        /// Removes children without a line from the last child of esquema's parent whose Item is
        /// before itemNo, treating the children as ordered by Item.
        /// </summary>
        private void LimpiarHermanoMayor(ERPRecord esquema, int itemNo)
        {
            ERPRecord padre = registros.GetPadreByPosition(esquema);
            ERPRecord hermanoMayor = null;
            if (padre != null)
            {
                // Stops at the first child at or after itemNo, so hermanoMayor is the closest
                // earlier one.
                foreach (ERPRecord r in padre.Subregistros)
                    if (r.Item < itemNo)
                        hermanoMayor = r;
                    else
                        break;
            }
            if (hermanoMayor != null)
                hermanoMayor.Subregistros.RemoveAll(x => string.IsNullOrEmpty(x.lineaERP));
        }

        /// <summary>
        /// Valida el orden de los registros del archivo con respecto a la estructura definida en mapa
        /// </summary>
        /// <returns></returns>
        private bool ValidarOrdenRegistros()
        {
            // Each entry stores a grouping record entered when descending a level, so the walk can
            // go back to it when a line climbs up.
            Stack<NivelAgrupacion> pilaRegistroAnt = new Stack<NivelAgrupacion>();
            ERPRecord registroAnt = null;
            // Consecutive occurrences of the current record, compared with MaxOccurs.
            int occurs = 0;
            //primero busco la línea cabecera del archivo (identificada según el prefijo del primer registro)
            int i = 0;
            // Lines before the first one starting with the header prefix (case-insensitive) are
            // skipped and never validated.
            while (i < lineas.Length && !lineas[i].ToLower().StartsWith(Registros[0].Esquema.Prefijo.ToLower()))
                i++;
            if (i >= lineas.Length || !lineas[i].ToLower().StartsWith(Registros[0].Esquema.Prefijo.ToLower()))
            {
                AddError(1, "ERROR FATAL. NO SE DETECTÓ LA LINEA CABECERA DEL ARCHIVO", Registros[0].Esquema);
                return false;
            }
                
            while (true)
            {
                // Lowercased because prefixes are compared in lower case.
                string l = lineas[i].ToLower();
                // The first line always resolves to Registros[0], the first node searched, so
                // registroAnt is set after the first pass.
                ERPRecord esq = GetEsquemaOfLine(l, Registros);
                if (esq == null)
                {
                    if(registroAnt == null)
                        AddError(i,"No coincide el registro principal del archivo", esq.Esquema);
                }
                else
                {
                    // Field count is checked for every recognised line, regardless of its
                    // position.
                    if (!ValidarEstructuraRegistro(l,esq.Esquema))
                        AddError(i,"Se ha detectado una diferencia de cantidad de campos (o en el en separador de campos) con respecto a la estructura" +
                                                            Constantes.CSCRLF + l + Constantes.CSCRLF +  esq.Esquema.CamposToString(),esq.Esquema);
                }

                // Order checks need a previous recognised record; unrecognised lines leave
                // registroAnt unchanged.
                if (registroAnt != null)
                {
                    if (esq != null)
                    {
                        //mantengo todavía dentro del mismo registro agrupador
                        if (esq == registroAnt)
                        {
                            occurs++;
                            // With MaxOccurs 2, the third consecutive line of the same record
                            // makes occurs 3 and raises the error.
                            if (occurs > esq.Esquema.MaxOccurs)
                                AddError(i, "Se ha superado la cantidad máxima de ocurrencias", esq.Esquema);
                        }
                        else
                            occurs = 1;

                        //entro en un registro agrupador de nivel mayor o agrupador menor
                        if (registroAnt.Nivel < esq.Nivel)
                        {
                            //meto en la pila el registro agrupador del que salgo
                            pilaRegistroAnt.Push(new NivelAgrupacion(registroAnt, occurs));
                            //si el prefijo del registro nuevo no corresponde que sea un SubRegistro de registroAnt -> Error
                            if (esq.Nivel - registroAnt.Nivel >= 2)
                                AddError(i, "Se ha omitido registros en la cadena jeráquica de registros", esq.Esquema);
                            // Position of the new record among registroAnt's template children;
                            // earlier mandatory children (MinOccurs > 0) were skipped. For
                            // children [A min 1, B, C], starting with C gives position 2 and an
                            // error for A.
                            int posRegPadre = registroAnt.IndexOfSon(esq.Esquema.Prefijo);
                            if (posRegPadre == -1)
                                AddError(i, "El registro no es registro dependiente directo de " + registroAnt.Esquema.Prefijo, esq.Esquema);
                            //si hay uno o más hermanos mayores que estén incompletos en cuanto a su cantidad mínima -> Error
                            if (posRegPadre > 0)
                            {
                                for (int j = 0; j < posRegPadre; j++)
                                    if (registroAnt.Subregistros[j].Esquema.MinOccurs > 0)
                                        AddError(i, "Registro fuera de orden. Falta antes un registro obligatorio " + registroAnt.Subregistros[j].Esquema.Prefijo, esq.Esquema);
                            }
                        }

                        //si sigo en el mismo registro agrupador pero es diferente registro del anterior...
                        if (registroAnt.Nivel == esq.Nivel && esq != registroAnt && pilaRegistroAnt.Count > 0)
                        {
                            //recupero el registro agrupador del que vengo
                            NivelAgrupacion nivelAnt = pilaRegistroAnt.Peek();
                            // The top of the stack is the parent shared by the previous and
                            // current records at this level.
                            ERPRecord regAgrupAnt = nivelAnt.registroAgrupador;
                            // Positions in the parent's template order decide whether the current
                            // record may follow the previous one.
                            int posPadreAnt = regAgrupAnt.IndexOfSon(registroAnt.Esquema.Prefijo);
                            int posPadreAct = regAgrupAnt.IndexOfSon(esq.Esquema.Prefijo);
                            //si el registro actual va antes que el anterior -> Error
                            if (posPadreAct < posPadreAnt)
                                AddError(i, "Registro fuera de orden. No puede ir detrás de registro " + registroAnt.Esquema.Prefijo, esq.Esquema);
                            //verifico si en la posición del actual existe uno y/o varios hermanos incompletos anteriores
                            else if (Math.Abs(posPadreAct-posPadreAnt) > 1)
                            {
                                // For previous position 0 and current 3, children 1 and 2 are
                                // checked for being mandatory.
                                for (int j = posPadreAnt+1; j < posPadreAct; j++)
                                    if (regAgrupAnt.Subregistros[j].Esquema.MinOccurs > 0)
                                            AddError(i, "Registro fuera de orden. Falta antes un registro obligatorio " + regAgrupAnt.Subregistros[j].Esquema.Prefijo, esq.Esquema);
                            }

                        }

                        //me salgo de un registro agrupador de nivel menor o de un agrupador mayor
                        if (registroAnt.Nivel > esq.Nivel)
                        {
                            //restauro desde la cima de la pila el estado del registro al que vuelvo. No importa cuantos pops de pila
                            //me queden por hacer...
                            NivelAgrupacion nivelAnt= null;
                            // Pops until it finds the saved grouping record at the current line's
                            // level, or one shallower, which means the line is out of order. With
                            // H(0) → D(1) → X(2) and a line at level 1 after X, the stack holds H
                            // and D, and D is popped.
                            for (; ; )
                            {
                                //si la pila está vacía, el registro actual es un hijo directo del registro principal del archivo -> salgo del for
                                if (pilaRegistroAnt.Count == 0)
                                {
                                    nivelAnt = null;
                                    break;
                                }

                                //en caso contrario, sigo salteando...
                                nivelAnt = pilaRegistroAnt.Pop();
                                //si el elemento al que saltee es de nivel menor -> Error. 
                                if (nivelAnt.registroAgrupador.Nivel < esq.Nivel)
                                {
                                    AddError(i, "Registros fuera del orden de la estructura definida", esq.Esquema);
                                    break;
                                }
                                //si llegué a un registro de igual nivel al que estoy accediendo, termino.
                                if (nivelAnt.registroAgrupador.Nivel == esq.Nivel)
                                {
                                    break;
                                }
                            }
                            //tengo que volver a analizar el registro actual. Lo pongo como nuevo anterior
                            esq = registroAnt = nivelAnt.registroAgrupador;
                            occurs = nivelAnt.occurs;
                            // Cancels the i++ at the end of the loop so the same line is read
                            // again.
                            i--; //hago un step back para no saltearme la línea actual
                            
                        }
                    }
                    
                }
                // Unrecognised lines keep the last recognised record as the reference for the next
                // line.
                registroAnt = esq != null ? esq : registroAnt;
                i++;
                // At end of input each still-open group is checked for mandatory children after
                // the last one seen.
                if (i >= lineas.Length)
                {
                    //chequeo el resto de la pila para verificar si falta algún registro obligatorio
                    while (pilaRegistroAnt.Count > 0)
                    {
                        NivelAgrupacion nivelAnt = pilaRegistroAnt.Pop();
                        ERPRecord regAgrupAnt = nivelAnt.registroAgrupador;
                        // Position of the last record seen inside this group; the mandatory
                        // children after it never appeared.
                        int posPadreAnt = regAgrupAnt.IndexOfSon(registroAnt.Esquema.Prefijo);
                        if (posPadreAnt != -1)
                            //si hay uno o más hermanos mayores que estén incompletos en cuanto a su cantidad mínima -> Error
                            for (int j = posPadreAnt+1; j < regAgrupAnt.Subregistros.Count; j++)
                                if (regAgrupAnt.Subregistros[j].Esquema.MinOccurs > 0)
                                    AddError(-1, "Falta un registro obligatorio", regAgrupAnt.Subregistros[j].Esquema);
                        // Moving up lets the next popped group find its own child that was just
                        // closed.
                        registroAnt = regAgrupAnt;
                    }
                    break;
                }
            }
            // True only when no error has been recorded so far, including from earlier calls.
            return errores.Count == 0;
        }

        /// <summary>
        /// Depth-first search returning the first node whose lowercased prefix starts the line; a
        /// parent is tested before its children, so with prefixes "d" and "de" the first one met
        /// wins.
        /// </summary>
        private ERPRecord GetEsquemaOfLine(string linea, ERPRecords registros)
        {
            foreach (ERPRecord reg in registros)
            {
                if (linea.StartsWith(reg.Esquema.Prefijo.ToLower()))
                    return reg;
                else
                {
                    ERPRecord result = GetEsquemaOfLine(linea, reg.Subregistros);
                    if (result != null)
                        return result;
                }
            }
            return null;
        }
        private void AddError(int linea, string mensaje, Registro esquema)
        {
            // linea is an index into lineas shown 1-based; -1 is shown as EOF. Example: index 4
            // gives "Línea #5 - Registro P: ...".
            errores.Add(null, (linea == -1 ? "EOF": "Línea #" + (linea+1).ToString()) + " - Registro " + esquema.Prefijo + ": " + mensaje);
        }


        /// <summary>
        /// Verifica si la cantidad de campos separados por el cád señlado en el mapa, en una línea del ERP, coincide
        /// con respecto al esquema mapeado.
        /// </summary>
        /// <param name="linea"></param>
        /// <returns></returns>
        private bool ValidarEstructuraRegistro(string linea, Registro registro)
        {
            // Split with None keeps empty parts, so "a|b|" with "|" gives 3 parts and matches a
            // 3-field record.
            string[] campos = linea.Split(new string[] { registro.Separador }, StringSplitOptions.None);
            return campos.Length == registro.Campos.Count;
        }

        /// <summary>
        /// Retorna los registros hijos del prefijo padre dado.
        /// </summary>
        /// <param name="padre"></param>
        /// <returns></returns>
        private ERPRecords GetDescendants(string padre)
        {
            // Children sit one level below the caller; after a leaf, max_nivel is one more than
            // the deepest record level.
            nivel++;
            if (nivel > max_nivel)
                max_nivel = nivel;
            ERPRecords result = new ERPRecords();
            // Parent prefixes are matched case-insensitively.
            IEnumerable<Registro> reg = from h in mapa.ParsingData.Texto.Registros where h.PrefijoPadre.ToLower() == padre.ToLower() select h;
            foreach (Registro r in reg)
            {
                ERPRecord e = new ERPRecord();
                e.Nivel = nivel;
                e.Esquema = r;
                e.Campos = new ERPFields();
                foreach (Campo c in r.Campos)
                {
                    ERPField f = new ERPField();
                    f.CampoID = new CampoID(c.Prefijo, c.Nombre);
                    e.Campos.Add(f);
                }
                result.Add(e);
                //recursividad
                e.Subregistros = GetDescendants(r.Prefijo);
            }
            // Restores the level so siblings built after this call get the same level.
            nivel--;
            return result;
        }

        /// <summary>
        /// Static, so only one preprocess runs at a time across all instances.
        /// </summary>
        private static readonly object ErpFilePreprocessorLock = new object();
        public void AplicarPreprocessJS()
        {
            lock (ErpFilePreprocessorLock)
            {
                EvalJSPreprocess jsPreprocessor = new EvalJSPreprocess();
                // Replaces the raw text, so it affects parsing only when called before Parse.
                file = jsPreprocessor.PreProcess(mapa.PreprocessJS, file);
            }
        }
        /// <summary>
        /// Finds the mapping whose output is HEADER/CDP_TIPO, takes its first input field, and
        /// returns that field's value from the first root record, or an empty string when none is
        /// found.
        /// </summary>
        public string GetCDPTipo()
        {
            CampoID CampoSerie = new CampoID("HEADER", "CDP_TIPO");
            CampoID CampoOrigen = null;
            // No break: when several mappings match, the last one wins.
            foreach (Mapeo.Mapeo m in mapa.Mapeos)
                if (m.OutField == CampoSerie)
                    CampoOrigen = new CampoID(m.InFields[0].Prefijo, m.InFields[0].Nombre);
            if (CampoOrigen == null)
                return string.Empty;
            // Only the first root record's fields are searched.
            foreach (ERPField e in registros[0].Campos)
                if (CampoOrigen == e.CampoID)
                    return e.Valor;
            return string.Empty;
        }

        /// <summary>
        /// Counts every tree record marked EsItem; for a root with two groups of three items each,
        /// the result is 6.
        /// </summary>
        public int GetCantidadRenglones() {
            return GetCantidadRenglonesHijos(registros);
        }

        private int GetCantidadRenglonesHijos(ERPRecords padre) {
            int renglon = 0;
            foreach (ERPRecord hijo in padre) {
                // An item is counted and its children are not searched; other records are searched
                // only through their children.
                if (hijo.Esquema.EsItem)
                    renglon++;
                else if (hijo.Subregistros.Count > 0)
                    renglon += GetCantidadRenglonesHijos(hijo.Subregistros);
            }
            return renglon;
        }

        /// <summary>
        /// Collects the prefix of every tree node, including clones made for repeats.
        /// </summary>
        public ERPRecordsSummary GetResumenRegistros(){
            ERPRecordsSummary resumen = new ERPRecordsSummary();
            return GetResumenRegistros(registros, resumen);
        }

        /// <summary>
        /// Pre-order walk: each node's prefix is added before those of its children.
        /// </summary>
        private ERPRecordsSummary GetResumenRegistros(ERPRecords padre, ERPRecordsSummary lista) {
            foreach (ERPRecord hijo in padre) {
                lista.Add(hijo.Esquema.Prefijo);
                if (hijo.Subregistros.Count > 0)
                    GetResumenRegistros(hijo.Subregistros, lista);
            }
            return lista;
        }

        /// <summary>
        /// Same lookup as GetCDPTipo but for any output section and field; a mapping must target
        /// them, and the value is read only from the first root record.
        /// </summary>
        public string GetFieldValueFromERPFile(string section, string field)
        {
            CampoID CampoSerie = new CampoID(section, field);
            CampoID CampoOrigen = null;
            foreach (Mapeo.Mapeo m in mapa.Mapeos)
                if (m.OutField == CampoSerie)
                    CampoOrigen = new CampoID(m.InFields[0].Prefijo,m.InFields[0].Nombre);
            if (CampoOrigen == null)
                return string.Empty;
            foreach (ERPField e in registros[0].Campos)
                if (CampoOrigen == e.CampoID)
                    return e.Valor;
            return string.Empty;
        }

        /// <summary>
        /// Stack entry saved when validation descends a level: the grouping record and the
        /// occurrence count restored on climbing back to it.
        /// </summary>
        private class NivelAgrupacion
        {
            public ERPRecord registroAgrupador;
            public int occurs;
            public NivelAgrupacion(ERPRecord registroAnt, int occurs)
            {
                this.registroAgrupador = registroAnt;
                this.occurs = occurs;
            }
        }
    }
 

}
