/*
 * Serializable entity that records a referenced document by its series text, numeric number and
 * type text.
 */
using Common.Entities.Base;
using System;

namespace Common.Entities
{
    [Serializable]
    public class ReferenceDocument: Entity
    {
        public String Serie { get; set; }
        public Int64 Number { get; set; }
        public String Type  { get; set; }


        public ReferenceDocument
            ()
        {

        }


    }
}
