using System;

namespace Garreren.FEPE.PreSC.Entities.PlanoStandard.Elements
{
    /// <summary>
    /// Descriptive name of a segment field, as [FEPE_Element_Data(Name = "...")].
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class FEPE_Element_DataAttribute : Attribute
    {
        public string Name { get; set; }
    }
}
