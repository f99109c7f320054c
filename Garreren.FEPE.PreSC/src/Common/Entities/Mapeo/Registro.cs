/*
 * Describes one record type of a text layout for XmlSerializer. It holds a prefix that identifies
 * its lines, a separator and enclosing characters for delimited fields, occurrence limits, a
 * parent prefix and its Campos. It also offers the name and position checks used when its fields
 * are edited. Texto.ValidarRegistros fills Longitud and Ejemplo from the sample file, and
 * Texto.LlenarCamposRegistros replaces Campos.
 */
using System;
using System.Xml.Serialization;
using Common.Entities.Base;

namespace Common.Entities.Mapeo
{
    [Serializable]
    public class Registro : Entity
    {
        private String prefijo;
        private String nombre;
        private String separador;
        private String charAperturaCampo = String.Empty;
        private String charCierreCampo = String.Empty;
        private int minOccurs;
        private int maxOccurs;
        private String prefijoPadre = String.Empty;
        /// <summary>
        /// Campos starts as an empty collection, so lookups work before any field is added.
        /// </summary>
        private Campos campos = new Campos();
        private bool esItem = false;
        /// <summary>
        /// When this is null or 0, Texto.ValidarRegistros sets it from the first matching sample
        /// line. Later lines are then compared against it.
        /// </summary>
        private Int32? longitud;
        private string ejemplo = String.Empty;

        [XmlAttribute]
        public string Prefijo
        {
            get { return prefijo; }
            set { prefijo = value; }
        }

        [XmlAttribute]
        public String Nombre
        {
            get { return nombre; }
            set { nombre = value; }
        }

        [XmlAttribute]
        public string Separador
        {
            get { return separador; }
            set { separador = value; }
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

        [XmlAttribute]
        public int MinOccurs
        {
            get { return minOccurs; }
            set { minOccurs = value; }
        }

        [XmlAttribute]
        public int MaxOccurs
        {
            get { return maxOccurs; }
            set { maxOccurs = value; }
        }

        [XmlAttribute]
        public string PrefijoPadre
        {
            get { return prefijoPadre; }
            set { prefijoPadre = value; }
        }

        public Campos Campos
        {
            get { return campos; }
            set { campos = value; }
        }

        [XmlAttribute]
        public bool EsItem
        {
            get { return esItem; }
            set { esItem = value; }
        }

        /// <summary>
        /// Sirve solo para validación posterior
        /// </summary>
        public Int32? Longitud
        {
            get { return longitud; }
            set { longitud = value; }
        }

        /// <summary>
        /// Sirve solo para validación posterior.
        /// </summary>
        public string Ejemplo
        {
            get { return ejemplo; }
            set { ejemplo = value; }
        }

        /// <returns>Indica si el nombre nuevo ya existe en otro campo del registro</returns>
        public bool  CheckNuevoNombre(Campo campo, string nombreNuevo)
        {

            foreach (Campo c in this.campos)
                if (!object.ReferenceEquals(campo, c))
                    if (c.Nombre.ToLower() == nombreNuevo.ToLower())
                        return true;

            return false;
        }

        /// <summary>
        /// Si nombre no se encuentra devuelve null
        /// </summary>
        public Campo GetCampo(String nombre)
        {
            // The first field whose name matches, ignoring case, is returned.
            if (campos != null)
            {
                foreach (Campo campo in campos)
                    if (campo.Nombre.ToLower() == nombre.ToLower())
                        return campo;
            }
            return null;
        }

        public override string ToString()
        {
            return nombre;
        }

        /// <summary>
        /// For example, fields H000 and H001 give "H000,H001". An empty record gives an empty
        /// string.
        /// </summary>
        public String CamposToString()
        {
            string retVal = String.Empty;
            string mas = String.Empty;
            foreach (Campo campo in campos)
            {
                retVal += mas + campo.Nombre;
                mas = ",";
            }
            return retVal;
        }

        /// <summary>
        /// Comprueba si entre el desde y largo en notacion decimal se solapa con alguno de los campos 
        /// del registro excluyendo el campo dado por campoAnterior
        /// </summary>
        public bool CampoSolapado(int desde, int largo, Campo campoAnterior)
        {
            // Every other campo must have both Desde and Largo set, since their Value is read.
            if (this.campos == null)
                return false;
            
            // Ranges are inclusive. Desde 5 with largo 3 covers positions 5 to 7.
            int hasta = desde+largo-1;

            foreach (Campo campo in this.campos)
            {
                if (object.ReferenceEquals(campo, campoAnterior))
                    continue;
                
                int min = campo.Desde.Value;
                int max = campo.Desde.Value + campo.Largo.Value -1;
                // The first two tests catch an end of the new range inside an existing one. The
                // third catches an existing range wholly inside the new one. For example, new 5 to
                // 7 against existing 7 to 9 overlaps, while against 8 to 10 it does not.
                if ((desde >= min) && (desde <= max))
                    return true;
                else if ((hasta >= min) && (hasta <= max))
                    return true;
                else if ((min >= desde) && (min <= hasta))
                    return true;
            }
            return false;
        }

    }
}
