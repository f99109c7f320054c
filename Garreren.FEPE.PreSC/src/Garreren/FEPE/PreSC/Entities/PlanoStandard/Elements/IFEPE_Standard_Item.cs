/*
 * Contract for an ordered item that validates itself, reports whether it holds data, and renders
 * text.
 */
namespace Garreren.FEPE.PreSC.Entities.PlanoStandard.Elements
{
    public interface IFEPE_Standard_Item
    {
        int Order { get; set; }

        string GetText();
        void Validate();
        bool HasData();
    }
}
