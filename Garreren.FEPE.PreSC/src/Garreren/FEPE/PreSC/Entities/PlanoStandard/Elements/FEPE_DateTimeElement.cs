/*
 * A date field that renders as year-month-day text using the DATE_YYYY_MM_DD format, with
 * DateTime.MinValue meaning that no value is set.
 */
using Garreren.FEPE.PreSC.Exceptions;
using System;

namespace Garreren.FEPE.PreSC.Entities.PlanoStandard.Elements
{
    public class FEPE_DateTimeElement : FEPE_Element
    {
        public FEPE_DateTimeElement(int order, string pattern)
            : base(order, pattern)
        {
            Value = DateTime.MinValue;
        }
        public FEPE_DateTimeElement(int order, string pattern, bool isRequeried)
            : base(order, pattern, isRequeried)
        {
            Value = DateTime.MinValue;
        }
        public DateTime Value { get; set; }
        public override string GetText()
        {
            // An unset required date throws an element-level error, which GetItemsString turns
            // into a message naming the property. An unset optional date renders as an empty
            // string.
            if (IsRequeried && Value == DateTime.MinValue)
            {
                throw new EntityMappingException("El campo es obligatorio.", true);
            }
            if (Value == DateTime.MinValue)
                return "";
            return Value.ToString(Common.Constantes.DATE_YYYY_MM_DD);
        }
    }
}
