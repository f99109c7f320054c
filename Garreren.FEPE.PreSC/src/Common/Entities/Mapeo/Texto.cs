/*
 * Describes a text input layout as an ordered list of record types, plus a sample file loaded as
 * lines. ValidarRegistros checks the record definitions against the sample. It checks the order of
 * prefixes and that each prefix is found. It checks equal lengths for fixed-width layouts and
 * equal field counts for delimited ones. As it goes, it fills Longitud and Ejemplo on each
 * registro. LlenarCamposRegistros then rebuilds each registro's Campos from the sample lines. Both
 * methods need FileContentsEjemplo set, since the constructor leaves it null.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Common.Support;

namespace Common.Entities.Mapeo
{
    [Serializable]
    public sealed class Texto
    {
        private Registros registros;
        private bool anchoFijo;
        private String fileNameEjemplo;
        private string[] fileContentsEjemplo;
        private bool ignorarEspacios;
        private string charAperturaCampo;
        private string charCierreCampo;

        /// <summary>
        /// IgnorarEspacios defaults to true and the enclosing characters default to empty.
        /// </summary>
        public Texto()
        {
            this.registros = new Registros();
            this.anchoFijo = false;
            this.fileNameEjemplo = String.Empty;
            this.ignorarEspacios = true;
            this.charAperturaCampo = string.Empty;
            this.charCierreCampo = string.Empty;
        }

        public Registros Registros
        {
            get { return registros; }
            set { registros = value; }
        }

        [XmlAttribute]
        public bool AnchoFijo
        {
            get { return anchoFijo; }
            set { anchoFijo = value; }
        }

        [XmlAttribute]
        public bool RegistroUnico
        {
            // This is true only while no registro is defined.
            get { return registros.Count == 0; }
        }

        public string FileNameEjemplo
        {
            get { return fileNameEjemplo; }
            set { fileNameEjemplo = value; }
        }

        public string[] FileContentsEjemplo
        {
            get { return fileContentsEjemplo; }
            set { fileContentsEjemplo = value; }
        }

        [XmlAttribute]
        public bool IgnorarEspacios
        {
            get { return ignorarEspacios; }
            set { this.ignorarEspacios = value; }
        }

        [XmlAttribute]
        public string CharAperturaCampo
        {
            get { return charAperturaCampo; }
            set { charAperturaCampo = value; }
        }

        [XmlAttribute]
        public string CharCierreCampo
        {
            get { return charCierreCampo; }
            set { charCierreCampo = value; }
        }

        public bool ValidarRegistros(out String errores)
        {
            bool isValid = true;
            errores = string.Empty;

            // obtiene los prefijos de registros 
            List<string> lista = registros.GetPrefijosList();
            List<string> prefijosEncontrados = new List<string>();
            List<int> linea = new List<int>();
            int iCount = 0;
            // For each prefix except the user prefix, only the first sample line that starts with
            // it, ignoring case, is recorded. So prefix "A" also matches a line starting "AB".
            foreach (string prefijo in lista)
                if (prefijo != Constantes.REGISTRO_USUARIO_PREFIJO)
                {
                    for (int i = 0; i < this.FileContentsEjemplo.Length; i++)
                        if (this.FileContentsEjemplo[i].ToLower().StartsWith(prefijo.ToLower()))
                        {
                            iCount++;
                            linea.Add(i);
                            break;
                        }
                }

            // Valida orden de prefijos registros 
            for (int i = 0; i < linea.Count - 1; i++)
                if (linea[i] > linea[i + 1])
                {
                    isValid = false;
                    errores += "Se ha detectado al menos un registro en el archivo ejemplo que no está en el mismo orden que los registros consignados" + Constantes.CSCRLF;
                    break;
                }

            // Valida que reconoce todos los prefijso 
            if (iCount != lista.Count - 1) // Registro sin prefijo USR
            {
                isValid = false;
                errores += "No se han encontrado todos los registros consignados en el archivo indicado como ejemplo" + Constantes.CSCRLF;
            }

            // Valida separador de campos, largo de campos
            foreach (Registro registro in this.registros)
            {
                int cuentaCampos = 0;
                bool primero = false;

                for (int i = 0; i < this.FileContentsEjemplo.Length; i++)
                    if (this.FileContentsEjemplo[i].ToLower().StartsWith(registro.Prefijo.ToLower()))
                        if (anchoFijo)
                        {
                            if (registro.Longitud == null || registro.Longitud == 0)
                            {
                                // Validation also writes to the registro here. The first matching
                                // line sets the expected length and the example, and an existing
                                // nonzero Longitud is compared instead.
                                registro.Longitud = this.fileContentsEjemplo[i].Length;
                                registro.Ejemplo = this.fileContentsEjemplo[i];
                            }
                            else if (registro.Longitud != this.fileContentsEjemplo[i].Length)
                            {
                                isValid = false;
                                errores += "Se han encontrado al menos dos registros con el mismo prefijo [" + registro.Prefijo + "] que no tienen la misma longitud" + Constantes.CSCRLF;
                                break;
                            }
                        }
                        else // no es anchoFijo
                        {
                            // Here the registro's own enclosing characters are used.
                            // LlenarCamposRegistros uses the Texto-level ones instead.
                            String[] campos = UtilsStrings.SplitRegistroDelimiter(this.fileContentsEjemplo[i], registro.Separador, registro.CharAperturaCampo, registro.CharCierreCampo);
                            // A single piece means the line holds only its prefix or the separator
                            // never occurs.
                            if (campos.Length < 2)
                            {
                                isValid = false;
                                errores += "Se ha encontrado al menos un registro con prefijo [" + registro.Prefijo + "] que no tiene campos o el separador [" + registro.Separador + "] es incorrecto" + Constantes.CSCRLF;
                                break;
                            }
                            
                            // From the second matching line onward, each line's field count must
                            // equal the one before it, and so the first line's count.
                            if (primero)
                            {
                                if (campos.Length != cuentaCampos)
                                {
                                    isValid = false;
                                    errores += "Se ha encontrado al menos un registro con prefijo [" + registro.Prefijo + "] que no tiene tiene la misma cantidad de campos que otro de su mismo tipo" + Constantes.CSCRLF;
                                    break;
                                }
                            }
                            primero = true;
                            cuentaCampos = campos.Length;
                        }
            }
                    
            return isValid;
        }

        // # Llena los campos en los registros con los campos del fileContentsEjemplo cortados
        // # Finalizado el proceso, los registros obtendran los valores que se tomarán como ejemplo de respuesta en prefijo + "000"
        public void LlenarCamposRegistros()
        {
            foreach (Registro registro in this.registros)
            {
                Campos campos = new Campos();
                bool primero = true;
                foreach (string linea in FileContentsEjemplo)
                {
                    // Here the Texto-level enclosing characters are used, and the trimmed first
                    // piece must equal the prefix exactly, ignoring case, unlike the StartsWith
                    // test in validation.
                    string[] campoDelimiter = UtilsStrings.SplitRegistroDelimiter(linea, registro.Separador,charAperturaCampo,charCierreCampo);
                    if (campoDelimiter.Length != 0 && campoDelimiter[0].Trim().ToLower() == registro.Prefijo.ToLower())
                    {
                        int cuenta = 0;
                        foreach (string valor in campoDelimiter)
                            if (primero)
                            {
                                Campo campo = new Campo();
                                campo.Prefijo = registro.Prefijo;
                                campo.Nombre = registro.Prefijo + UtilsStrings.Fill0(cuenta++, 3);
                                campo.Valor = new List<string>();
                                campo.Valor.Add(valor);
                                campos.Add(campo);
                            }
                            else if (cuenta < campos.Count)
                                campos[cuenta++].Valor.Add(valor);
                        primero = false;
                    }
                }
                // This replaces the old Campos entirely, losing any settings on them. A registro
                // with no matching line ends with an empty Campos.
                registro.Campos = campos;
            }
        }
 
    }
}
