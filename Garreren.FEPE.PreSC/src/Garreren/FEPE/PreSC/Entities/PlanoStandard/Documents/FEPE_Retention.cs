/*
 * Sets up a retention document as six numbered parts, with the document type fixed to Retencion_20
 * at construction. GetText writes the note code R020 into the header on every call and returns the
 * parts in position order joined by CR LF, instead of calling the inherited GetText.
 */
using Common;
using Garreren.FEPE.PreSC.Entities.PlanoStandard.Elements;
using Garreren.FEPE.PreSC.Entities.PlanoStandard.Segments;
using Common.Entities;

namespace Garreren.FEPE.PreSC.Entities.PlanoStandard.Documents
{
    public class FEPE_Retention : FEPE_Document
    {
        public Encabezado Encabezado { get; set; }
        public InformacionEmisor InformacionEmisor { get; set; }
        public InformacionProveedor InformacionProveedor { get; set; }
        public DatosRetencionComprobante DatosRetencionComprobante { get; set; }
        public FEPE_Standard_BaseList<Item_Retencion> Items { get; set; }

        public FEPE_Retention()
        {
            Encabezado = new Encabezado(1, Constantes.CSComma);
            Encabezado.TipoDocumento.Value = Common.Entities.FEPE_Document_Enums.Tipo_Documento.Retencion_20;

            InformacionEmisor = new InformacionEmisor(2, Constantes.CSComma);
            InformacionProveedor = new InformacionProveedor(3, Constantes.CSComma);
            DatosRetencionComprobante = new DatosRetencionComprobante(4, Constantes.CSComma);
            // The inherited Notas list sits at position 5, after the retention data and before the
            // items.
            Notas = new FEPE_Standard_BaseList<Nota>(5, Constantes.CSComma);
            Items = new FEPE_Standard_BaseList<Item_Retencion>(6, Constantes.CSComma);
        }
        public override string GetText()
        {
            //Se define el código de la Nota 
            Encabezado.CodigoNota.Value = "R020";

            return GetItemsString(Constantes.CSCRLF);
        }
    }
}
