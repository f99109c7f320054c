/*
 * Renders a segment by reflection: every public property whose type implements IFEPE_Standard_Item
 * and whose value is not null becomes a part, sorted by its Order and joined with the separator.
 * GetText puts Identifier and the separator in front of the result. GetItemsString catches mapping
 * errors from parts and rethrows them with this type's full name and, for element errors, the name
 * of the failing property. Validate uses the same property scan to reject required sections that
 * report no data. Fields with Visible set to false are left out of both rendering and the name
 * lookup.
 */
using Common;
using Garreren.FEPE.PreSC.Exceptions;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;

namespace Garreren.FEPE.PreSC.Entities.PlanoStandard.Elements
{
    public class FEPE_Standard_Base : IFEPE_Standard_Item
    {
        public int Order { get; set; }
        public string Identifier { get; set; }
        public string Separator { get; set; }
        public bool IsRequired { get; set; }
        
        public FEPE_Standard_Base()
        {
            Order = 1;
            Separator = ",";
        }

        public FEPE_Standard_Base(int order)
        {
            Order = order;
            Separator = ",";
        }

        /// <summary>
        /// Without the flag argument IsRequired stays false, so Validate never rejects the section.
        /// </summary>
        public FEPE_Standard_Base(int order, string separator)
        {
            Order = order;
            Separator = separator;
        }
        public FEPE_Standard_Base(int order, string separator,bool isRequired)
        {
            Order = order;
            Separator = separator;
            IsRequired = isRequired;
        }
        public virtual string GetText()
        {
            return Identifier + Separator + GetItemsString(Separator);
        }
        public virtual void Validate()
        {
            Type OwnType = GetType();

            PropertyInfo[] OwnPropertyInfos = OwnType.GetProperties();
            for (int i = 0; i < OwnPropertyInfos.Length; i++)
            {
                // The interface is matched by simple name against the property's declared type. A
                // property declared as a type that lacks the interface is not scanned.
                Type TheInterface = OwnPropertyInfos[i].PropertyType.GetInterface("IFEPE_Standard_Item");
                if (TheInterface != null)
                {
                    IFEPE_Standard_Item TheProperty = (IFEPE_Standard_Item)OwnPropertyInfos[i].GetValue(this, null);
                    if (TheProperty != null)
                    {
                        // Only properties that are a FEPE_Standard_Base are checked; others,
                        // such as a plain element, are skipped.
                        if (TheProperty is FEPE_Standard_Base && ((FEPE_Standard_Base)TheProperty).IsRequired && !TheProperty.HasData())
                        {
                            string ErrorMessage = "La sección " + OwnPropertyInfos[i].Name + " es obligatoria.";
                            throw new EntityMappingException(ErrorMessage);
                        }
                    }
                }
            }
        }
        public virtual bool HasData()
        {
            return true;
        }
        /// <summary>
        /// Keys are the parts' Order values, so two parts with the same Order make SortedList.Add
        /// throw ArgumentException.
        /// </summary>
        protected SortedList<int, IFEPE_Standard_Item> GetItems()
        {
            Type OwnType = GetType();

            SortedList<int, IFEPE_Standard_Item> Items = new SortedList<int, IFEPE_Standard_Item>();
            PropertyInfo[] OwnPropertyInfos = OwnType.GetProperties();
            for (int i = 0; i < OwnPropertyInfos.Length; i++)
            {
                Type TheInterface = OwnPropertyInfos[i].PropertyType.GetInterface("IFEPE_Standard_Item");
                if (TheInterface != null)
                {
                    IFEPE_Standard_Item TheProperty = (IFEPE_Standard_Item)OwnPropertyInfos[i].GetValue(this, null);
                    if (TheProperty != null)
                    {
                        // Only a FEPE_Element can be hidden; other parts are always included.
                        if (TheProperty is FEPE_Element && !((FEPE_Element)TheProperty).Visible)
                            continue;
                        Items.Add(TheProperty.Order, TheProperty);
                    }
                }
            }
            return Items;
        }
        public virtual string GetItemsString(string separator)
        {
            SortedList<int, IFEPE_Standard_Item> Items = GetItems();
            StringBuilder result = new StringBuilder();
            for (int i = 0; i < Items.Values.Count; i++)
            {
                try
                {
                    // Parts whose HasData is false are left out entirely. With the base HasData
                    // always returning true, every part is written.
                    if (Items.Values[i].HasData())
                    {
                        if (i > 0)
                        {
                            result.Append(separator);
                        }
                        result.Append(Items.Values[i].GetText());
                    }
                }
                catch (EntityMappingException ex)
                {
                    // The rethrown message is the type's full name, then the property name for
                    // element errors, then the inner message, each on its own line.
                    Type ThisObjetType = GetType();
                    string ErrorMessage = ThisObjetType.FullName;
                    if (ex.IsElement)
                        ErrorMessage = ErrorMessage + Constantes.CSCRLF + GetPropertyName(i);

                    throw new EntityMappingException(ErrorMessage + Constantes.CSCRLF + ex.Message);
                }
            }
            return result.ToString();
        }
        /// <summary>
        /// Rebuilds the same visible, non-null, Order-sorted set as GetItems, so index i from
        /// GetItemsString names the property that failed. For example, with visible parts at Orders
        /// 2, 5 and 9, index 1 gives the property at Order 5.
        /// </summary>
        private string GetPropertyName(int propertyIndex)
        {
            Type OwnType = GetType();

            // Sorted by Order like GetItems, so the index of a rendered item names its property.
            SortedList<int, PropertyInfo> properties = new SortedList<int, PropertyInfo>();
            PropertyInfo[] OwnPropertyInfos = OwnType.GetProperties();
            for (int i = 0; i < OwnPropertyInfos.Length; i++)
            {
                Type TheInterface = OwnPropertyInfos[i].PropertyType.GetInterface("IFEPE_Standard_Item");
                if (TheInterface != null)
                {
                    IFEPE_Standard_Item TheProperty = (IFEPE_Standard_Item)OwnPropertyInfos[i].GetValue(this, null);
                    if (TheProperty != null)
                    {
                        if (TheProperty is FEPE_Element && !((FEPE_Element)TheProperty).Visible)
                            continue;
                        properties.Add(TheProperty.Order, OwnPropertyInfos[i]);
                    }
                }
            }
            // An index beyond the list gives an empty name instead of an exception.
            if (properties.Count > propertyIndex)
                return properties.Values[propertyIndex].Name;
            return "";
        }
    }
}
