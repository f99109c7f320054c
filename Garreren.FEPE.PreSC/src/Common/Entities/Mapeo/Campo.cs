/*
 * Describes one field of a record layout for XmlSerializer, with its prefix, name and visibility
 * as attributes and the rest as child elements. Desde and Largo give an optional start and length,
 * which Registro.CampoSolapado reads. They reach XML only through their text properties.
 */
using System;
using System.Xml.Serialization;
using Common.Entities.Base;

namespace Common.Entities.Mapeo
{
    using System.Collections.Generic;
    [Serializable]
    public class Campo : Entity
    {
        private String prefijo;
        private String nombre;
        /// <summary>
        /// Texto.LlenarCamposRegistros adds one sample value here per matching sample line. Both
        /// constructors create the list.
        /// </summary>
        private List<string> valor;
        private EvalJSFunction funcion;
        private bool visible;
        private int? desde;
        private int? largo;
        private string pathName;
        private CampoID modificaA;
        private string descripcion;

        [XmlAttribute]
        public string Prefijo
        {
            get { return prefijo; }
            set { prefijo = value; }
        }

        [XmlAttribute]
        public string Nombre
        {
            get { return nombre; }
            set { nombre = value; }
        }

        public List<string> Valor
        {
            get { return valor; }
            set { valor = value; }
        }

        public EvalJSFunction Funcion
        {
            get { return funcion; }
            set { funcion = value; }
        }

        [XmlAttribute]
        public bool Visible
        {
            get { return visible; }
            set { visible = value; }
        }

        // al ser nullable, este campo se serializa como texto a través de la propiedad AsText
        [XmlIgnore]
        public int? Desde
        {
            get { return desde; }
            set { desde = value; }
        }
        /// <summary>
        /// A null Desde gives a null string, so XmlSerializer leaves the attribute out. On reading,
        /// a missing or empty attribute gives null, and any other text goes through int.Parse,
        /// which throws on text such as "abc".
        /// </summary>
        [XmlAttribute("Desde")]
        public string DesdeAsText
        {
            get { return Desde.HasValue ? Desde.ToString() : null; }
            set { Desde = string.IsNullOrEmpty(value) ? default(int?) : int.Parse(value); }
        }

        // al ser nullable, este campo se serializa como texto a través de la propiedad AsText
        [XmlIgnore]
        public int? Largo
        {
            get { return largo; }
            set { largo = value; }
        }
        /// <summary>
        /// Uses the same conversion as DesdeAsText: "12" sets Largo to 12, and an empty string sets
        /// it to null.
        /// </summary>
        [XmlAttribute("Largo")]
        public string LargoAsText
        {
            get { return Largo.HasValue ? Largo.ToString() : null; }
            set { Largo = string.IsNullOrEmpty(value) ? default(int?) : int.Parse(value); }
        }

        public string PathName
        {
            get { return pathName; }
            set { pathName = value; }
        }

        public CampoID ModificaA
        {
            get { return modificaA; }
            set { modificaA = value; }
        }

        public string Descripcion
        {
            get { return descripcion; }
            set { descripcion = value; }
        }

        public Campo()
        {
            this.nombre = String.Empty;
            this.valor = new List<string>();
            InitializeFields();
        }

        /// <summary>
        /// Valor starts with exactly one entry, the given valor, even when that value is null.
        /// </summary>
        public Campo(string nombre, string valor)
        {
            this.nombre = nombre;

            this.valor = new List<string>();
            this.valor.Add( valor);

            InitializeFields();
        }

        /// <summary>
        /// Visible defaults to true, so a deserialized Campo with no Visible attribute stays
        /// visible.
        /// </summary>
        private void InitializeFields()
        {
            this.visible = true;
        }

        /// <summary>
        /// For example, prefijo "H" and nombre "H001" give "H-H001". A null prefix gives "-H001".
        /// </summary>
        public override string ToString()
        {
            return this.prefijo + "-" + this.nombre;
        }

    }
}
