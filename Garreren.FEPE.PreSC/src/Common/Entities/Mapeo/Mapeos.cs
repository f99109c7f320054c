/*
 * Keeps the mappings of a map and answers queries and edits on them by field. Each lookup compares
 * CampoID values with the == operator and walks the list in order. RemoveFromInFields also drops
 * any mapping whose input list ends up empty. NuevoMapeoEventArgs carries one input and one output
 * field.
 */
using System;
using System.Xml.Serialization;
using Common.Entities.Base;


namespace Common.Entities.Mapeo
{
    using System.Collections.Generic;
    [Serializable]
    public class Mapeos : List<Mapeo>, IEntityCollection
    {
       void IEntityCollection.AddEntity(Entity entity)
       {
           this.Add((Mapeo) entity);
       }

       public void RemoveEntityByIndex(int index)
       {
           this.RemoveAt(index);
       }

       /// <summary>
       /// Each mapping adds its output field at most once, because the inner loop breaks on the
       /// first match. For example, if mappings A to X and B to Y both read the field, the result
       /// is "X", the reference separator, then "Y". With no match the result is empty.
       /// </summary>
       public string GetReferencesOfInField(CampoID campoId)
       {
           string returnValue = String.Empty;
           string coma = String.Empty;

           foreach (Mapeo mapeo in this)
               foreach (CampoID campo in mapeo.InFields)
               {
                   if (campo == campoId)
                   {
                       returnValue = returnValue + coma + mapeo.OutField;
                       coma = Constantes.separadorReferencias;
                       break;
                   }
               }
           return returnValue;
       }

       /// <summary>
       /// Only the first mapping whose output matches is used. Its input fields are joined with the
       /// concatenation separator, in list order.
       /// </summary>
       public string GetReferencesOfOutField(CampoID campoID)
       {
           string returnValue = String.Empty;
           string mas = String.Empty;

           // Debe haber sólo un mapeo posible de indexar
           foreach (Mapeo mapeo in this)
               if (mapeo.OutField == campoID)
               {
                   foreach (CampoID campo in mapeo.InFields)
                   {
                        returnValue = returnValue + mas + campo;
                        mas = Constantes.separadorConcatenacion;
                   }
                   break;
               }
           return returnValue;
       }

       /// <summary>
       /// This changes Nombre on the matching CampoID objects themselves, so anything else that
       /// holds those objects sees the new name. Output fields are left untouched. It returns true
       /// if any input field matched.
       /// </summary>
       public bool RenombrarCampo(CampoID campoID, string newName)
       {
           bool returnValue = false;

           foreach (Mapeo mapeo in this)
           {
               foreach (CampoID campo in mapeo.InFields)
                   if (campoID == campo)
                   {
                       campo.Nombre = newName;
                       returnValue = true;
                   }
           }
           return returnValue;
       }

       /// <returns>Indica si se ha encontrado y removido el campo</returns>
       public bool RemoveFromInFields(CampoID campoID)
       {
           bool returnValue = false;
           List<Mapeo> removeList = new List<Mapeo>();

           foreach (Mapeo mapeo in this)
           {
               List<int> indexes = new List<int>();
               // remueve todos los campos iguales, No debería haber más de 1
               for (int i = mapeo.InFields.Count - 1; i >= 0; i--)
                   if (campoID == mapeo.InFields[i])
                       indexes.Add(i);

               if (indexes.Count > 0)
               {
                   returnValue = true;
                   // actualiza la lista de campos referencia
                   foreach (int index in indexes)
                       mapeo.InFields.RemoveAt(index);
               }

               // anota lo que queda sin nada para eliminar
               if (mapeo.InFields.Count == 0)
                   removeList.Add(mapeo);
           }

           // elimina los mapeos que queden sin campos
           foreach (Mapeo mapeo in removeList)
               this.Remove(mapeo);

           return returnValue;
       }

       /// <summary>
       /// Returns the mapping's own list, not a copy, so changes to it change the mapping. Returns
       /// null when no mapping outputs that field.
       /// </summary>
       public List<CampoID> GetInFieldsOfOutField(CampoID campoID)
       {
           foreach (Mapeo mapeo in this)
               if (mapeo.OutField == campoID)
                   return mapeo.InFields;
           return null;
       }
    }
// fin Mapeos

    public class NuevoMapeoEventArgs : EventArgs
    {
        private CampoID inField;
        private CampoID outField;

        public CampoID InField
        {
            get { return inField; }
            set { inField = value; }
        }

        public CampoID OutField
        {
            get { return outField; }
            set { outField = value; }
        }

    }
}
