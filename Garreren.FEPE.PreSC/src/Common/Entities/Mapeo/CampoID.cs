using System;
using System.Xml;
using System.Xml.Serialization;

using Common.Entities.Base;

namespace Common.Entities.Mapeo
{
	/// <summary>
	/// Define un campo de un documento, 
	/// que contendra un valor resultado de un tronsformador
	/// </summary>
    [Serializable()]
    public class CampoID:Entity
    {
        #region Atributos

        private string prefijo;
        private string nombre;
        
        #endregion
        #region Propiedades
        [XmlAttribute()]public string Prefijo
        {
            get
            {
                return prefijo;
            }
            set
            {
                prefijo = value;
            }
        }

        [XmlAttribute()]
        public string Nombre
        {
            get
            {
                return nombre;
            }
            set
            {
                nombre = value;
            }
        }

        #endregion
        
        /// <summary>
        /// Constructor WS
        /// </summary>
        public CampoID() 
        {
            prefijo = String.Empty;
            nombre = String.Empty;
        }

        /// <summary>
        /// Inicializa un nuevo campo a partir de un string
        /// de forma prefijo.nombre
        /// </summary>
        public CampoID(string fullName) 
        {
            // Text with exactly one dot splits into two parts, so "Cliente.Nombre" gives prefix
            // "Cliente" and name "Nombre". Text with no dot or several dots, such as "Total" or
            // "a.b.c", leaves both parts empty.
            string[] partes = fullName.Split('.');
            if (partes.Length != 2)
                prefijo = nombre = string.Empty;
            else 
            {
                prefijo = partes[0];
                nombre = partes[1];
            }
        
        }


        /// <summary>
        /// Inicializa un nuevo campo con el prefijo
        /// y el nombre
        /// </summary>
        /// <param name="prefijo">Entidad en la que se encuentra el campo</param>
        /// <param name="nombre">Nombre del campo</param>
        public CampoID(string prefijo, string nombre) 
        {
            this.prefijo = prefijo;
            this.nombre = nombre;
        }

        /// <summary>
        /// Obtiene la representación en texto del campo
        /// </summary>
        /// <returns>prefijo.nombre o nombre</returns>
        public override string ToString() 
        {
            // An empty prefix gives just the name, so ("", "Total") prints "Total". Parsing
            // "Total" back does not give that name.
            if (!String.IsNullOrEmpty(prefijo))
                return prefijo + "." + nombre;
            else
                return nombre;
        }

        public override bool Equals(object obj)
        {
            CampoID another  = (CampoID)obj;
            return this == another;
        }

        public override int GetHashCode()
        {
            // Both parts are lowercased here, as in ==, so that ids differing only in case get the
            // same hash.
            return prefijo.ToLower().GetHashCode() + nombre.ToLower().GetHashCode();
        }

        public static bool operator ==(CampoID a, CampoID b) 
        {
            // This also covers two null references, which count as equal.
            if (object.ReferenceEquals(a, b))
            {
                // Ambas son la misma referencia
                return true;
            }

            // Si a is null hay 2 opciones:
            //  1) b es null, y b.Equals falla con un error de referencia nula
            //  2) b es not null y no va a ser igual, regresa false
            // De cualquier forma hacer a.Equals(b) falla en ambos casos
            if ((object)a == null || (object)b == null)
            {
                return false;
            }

            // Case is ignored by lowercasing both sides with the current culture.
            return a.prefijo.ToLower() == b.prefijo.ToLower() && a.nombre.ToLower() == b.nombre.ToLower();
        }

        public static bool operator !=(CampoID a, CampoID b)
        {
            // Defined through == so that the two operators always agree.
            return !(a == b);
        }

    }
}
