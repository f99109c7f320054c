/*
 * Links one or more input fields to a single output field. InFields starts as an empty list that
 * callers can add to at once. OutField stays null until set.
 */
using System;
using System.Xml.Serialization;
using Common.Entities.Base;

namespace Common.Entities.Mapeo
{
    using System.Collections.Generic;
    [Serializable]
    public class Mapeo : Entity
    {
        private List<CampoID> inFields;
        private CampoID outField;

        public List<CampoID> InFields
        {
            get { return inFields; }
            set { inFields = value; }
        }

        public CampoID OutField
        {
            get { return outField; }
            set { outField = value; }
        }


        public Mapeo()
        {
            this.inFields = new List<CampoID>();
        }
    }
}
