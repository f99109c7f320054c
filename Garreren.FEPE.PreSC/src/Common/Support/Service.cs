using System;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Reflection;
using Common.Entities.Base;

namespace Common.Support
{
    public class Service
    {
        #region Public methods

        /// <summary>
        /// Llena la entidad utilizando los datos del IDataReader
        /// </summary>
        /// <param name="entity">La entidad</param>
        /// <param name="oReaderResponse">El IDataReader</param>
        protected void fillEntity(Entity entity, IDataReader oReaderResponse)
        {
            try
            {
                //Para cada propiedad de la entidad
                String vFieldName = null;
                // value is declared outside the loop, so a property whose column is missing
                // without an exception could keep the previous property's value.
                Object value = null;
                bool vHasFieldName = false;

                // GetUpperBound(0) is the last index, not the count, so the loop stops one short
                // and the last property returned by GetProperties is never filled.
                for (int i = 0; i < entity.GetType().GetProperties().GetUpperBound(0); i++)
                {
                    //Verificar si la propiedad cuenta con un atributo denominado FieldName
                    if (Attribute.GetCustomAttribute(entity.GetType().GetProperties()[i], typeof(FieldName)) != null)
                    {
                        FieldName vAtributo = (FieldName)Attribute.GetCustomAttribute(entity.GetType().GetProperties()[i], typeof(FieldName));
                        vFieldName = vAtributo.Value;
                        vHasFieldName = true;
                    }
                    else
                    {
                        vFieldName = entity.GetType().GetProperties()[i].Name;
                        vHasFieldName = false;
                    }

                    //Obtener el valor del campo
                    try
                    {
                        try
                        {
                            // GetOrdinal throws IndexOutOfRangeException for an unknown column
                            // instead of returning -1, which sends control to the catch below.
                            if (oReaderResponse.GetOrdinal(vFieldName) > -1)
                            {
                                if (oReaderResponse[vFieldName] != DBNull.Value)
                                    value = oReaderResponse[vFieldName];
                                else
                                    value = setPropertyValueNull(entity.GetType().GetProperties()[i].PropertyType.Name);
                            }
                        }
                        catch (IndexOutOfRangeException vExp)
                        {
                            //NOTA: ESTA EXCEPCION NO SE ESPERA, SOLO PASA POR PRUEBAS DE PANTALLA (HAY QUE SUBIR LOS DNS)
                            if (vHasFieldName)
                            {
                                // Retries with the property name when the FieldName column is
                                // absent from the reader.
                                vFieldName = entity.GetType().GetProperties()[i].Name;
                                if (oReaderResponse.GetOrdinal(vFieldName) > -1)
                                {
                                    if (oReaderResponse[vFieldName] != DBNull.Value)
                                        value = oReaderResponse[vFieldName];
                                    else
                                        value = setPropertyValueNull(entity.GetType().GetProperties()[i].PropertyType.Name);
                                }
                            }
                            else
                                value = null;
                        }
                    }
                    catch (Exception exp)
                    {
                        // Any other read failure leaves this property unset rather than aborting
                        // the fill.
                        value = null;
                    }

                    //Se establece el valor obtenido de la consulta
                    if (value != null)
                    {
                        // Decimals are parsed with a dot separator after turning commas into dots,
                        // so "12,50" and "12.50" both give 12.50.
                        CultureInfo provider = new CultureInfo("en-US");
                        provider.NumberFormat.CurrencyDecimalSeparator = ".";

                        if (entity.GetType().GetProperties()[i].PropertyType.Equals(typeof(decimal)))
                            entity.GetType().GetProperties()[i].SetValue(entity, ChangeType(decimal.Parse(value.ToString().Replace(',', '.'), provider), entity.GetType().GetProperties()[i].PropertyType), null);
                        else if (entity.GetType().GetProperties()[i].PropertyType.Equals(typeof(bool)))
                        {
                            // True when the lowered text is a substring of "true.verdadero.1", so
                            // "1", "true" and "verdadero" give true; "0" and "false" give false,
                            // and so do "e", "." or an empty string.
                            bool res = ("true.verdadero.1".IndexOf(value.ToString().ToLower()) > -1) ? true : false;
                            entity.GetType().GetProperties()[i].SetValue(entity, res, null);
                        }
                        else
                            entity.GetType().GetProperties()[i].SetValue(entity, ChangeType(value, entity.GetType().GetProperties()[i].PropertyType), null);
                    }

                }
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }

        /// <summary>
        /// Rellena la entidad proporcionada con los datos del objeto IDataReader (solo lee el primer registro)
        /// </summary>
        /// <param name="entity">La entidad objetivo</param>
        /// <param name="oReaderResponse">El objeto IDataReader que proporcionara los datos</param>
        protected void fillEntityOneRecord(Entity entity, IDataReader oReaderResponse)
        {
            // Reads only the first row; with no rows the entity is left untouched.
            if (oReaderResponse.Read())
                this.fillEntity(entity, oReaderResponse);
        }

        /// <summary>
        /// Rellena la coleccion de entidades con los datos recolectados tras la ejecucion de un nuevo Entity
        /// </summary>
        /// <param name="entityCollection">Coleccion de entidades</param>
        /// <param name="oReaderResponse">Lector de resultados proveniente de una consulta a la base de datos</param>
        /// <param name="entityType">El tipo Entity que se espera construir</param>
        protected void fillCollection(IEntityCollection entityCollection, IDataReader oReaderResponse, System.Type entityType)
        {
            // A null reader, as GetDataReader returns for no rows or on error, leaves the
            // collection empty.
            if (oReaderResponse == null) return;

            try
            {
                while (oReaderResponse.Read())
                {
                    // entityType needs a public parameterless constructor and must derive from
                    // Entity.
                    Entity tmpEntity = (Entity)Activator.CreateInstance(entityType);
                    this.fillEntity(tmpEntity, oReaderResponse);
                    entityCollection.AddEntity(tmpEntity);
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Inicializa un objeto dependiendo del tipo que tenga
        /// </summary>
        /// <param name="vPropertyType">Tipo de objeto</param>
        /// <returns>El objeto inicializado</returns>
        private static object setPropertyValueNull(string vPropertyType)
        {
            Object value = null;

            switch (vPropertyType)
            {
                case "Int32": return value = 0;
                case "String": return value = string.Empty;
                case "DateTime": return value = Convert.ToDateTime("01/01/1900");
                default: return value;
            }
        }

        /// <summary>
        /// Cambia el tipo de un objeto a otro
        /// </summary>
        /// <param name="value">Objeto a cambiar</param>
        /// <param name="conversionType">Tipo a convertir</param>
        /// <returns>El objeto convertido</returns>
        private static object ChangeType(object value, Type conversionType)
        {
            // Nullable targets are converted to their underlying type, because Convert.ChangeType
            // cannot target Nullable<T>; a null value stays null.
            if (conversionType.IsGenericType &&
            conversionType.GetGenericTypeDefinition().Equals
            (typeof(Nullable<>)))
            {

                if (value == null)
                {
                    return null;
                }

                System.ComponentModel.NullableConverter nullableConverter
                   = new System.ComponentModel.NullableConverter(conversionType);

                conversionType = nullableConverter.UnderlyingType;
            }
            return Convert.ChangeType(value, conversionType);
        }

        #endregion
    }
}
