/*
 * Attribute holding one read-only string, set through its constructor and read back through Value.
 */
using System;

namespace Common.Entities.Base
{
    public class FieldName : Attribute
    {
        private string _Value;
        public FieldName(string value)
        {
            _Value = value;
        }

        public string Value
        {
            get { return _Value; }
        }
    }
}
