/*
 * Contract for collecting cancellations under a RUC, one at a time, then producing them as an XML
 * file, an XML string or a Bajas object.
 */
using Common;

namespace Garreren.FEPE.PreSC.Interface
{
    public interface IGeneratorCancel
    {
        string Ruc { get; set; }

        void AddCancel(Constantes.CDP_TIPOS type, string serie, string number, string reason);
        void GenerateXml(string path);
        string GetXmlCancel(Bajas cancels);
        Bajas GetCancelObject();
    }
}
