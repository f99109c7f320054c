/*
 * Sets up an invoice as seventeen numbered parts: two header segments and fifteen lists. The
 * constructor gives each part its position and separator, and it covers both the lists declared
 * here and those inherited. Rendering goes through GetText, which first hides three header fields
 * and the additional-information field of every item, then hands over to the inherited GetText.
 * The hiding runs on every GetText call, so any value a caller gives those Visible flags
 * beforehand is overridden.
 */
using Common;
using Garreren.FEPE.PreSC.Entities.PlanoStandard.Elements;
using Garreren.FEPE.PreSC.Entities.PlanoStandard.Segments;
using Common.Entities;

namespace Garreren.FEPE.PreSC.Entities.PlanoStandard.Documents
{
    public class FEPE_Factura : FEPE_Document
    {
        public FEPE_Standard_BaseList<Leyenda> Leyendas { get; set; }
        public FEPE_Standard_BaseList<DescripcionTributo> DescripcionTributos { get; set; }
        public FEPE_Standard_BaseList<ServicioHospedaje> ServiciosHospedajes { get; set; }
        public FEPE_Standard_BaseList<Item_Factura> Items { get; set; }
        public FEPE_Standard_BaseList<TrasladoBienes> Traslados { get; set; }
        public FEPE_Standard_BaseList<Segments.Anticipo> Anticipos { get; set; }
        public FEPE_Standard_BaseList<InformacionAdicional> InfoAdicional { get; set; }
        public FEPE_Standard_BaseList<InformacionDetracciones> InfoDetracciones { get; set; }
        public FEPE_Standard_BaseList<DPN> DeduccionesPersonaNatural { get; set; }
        public FEPE_Factura()
        {
            // The first constructor argument is each part's position, 1 to 17 with no repeats. An
            // ordered list keyed by position, such as the one GetItems builds, throws on a
            // duplicate key, so a new part needs an unused number.
            UNB1 = new UNB1(1, Constantes.CSPlus);
            UNB2 = new UNB2(FEPE_Document_Enums.Tipo_Documento.Factura_01, 2, Constantes.CSPlus);
            Notas = new FEPE_Standard_BaseList<Nota>(3, Constantes.CSComma);
            Leyendas = new FEPE_Standard_BaseList<Leyenda>(4, Constantes.CSComma);
            Guias = new FEPE_Standard_BaseList<GuiaRemision>(5, Constantes.CSComma);
            ReferenciasAdicionales = new FEPE_Standard_BaseList<ReferenciaAdicional>(6, Constantes.CSComma);
            Descuentos = new FEPE_Standard_BaseList<Descuento>(7, Constantes.CSComma);
            Impuestos = new FEPE_Standard_BaseList<ImpuestoDocumento>(8, Constantes.CSComma);
            Tributos = new FEPE_Standard_BaseList<Tributo>(9, Constantes.CSComma);
            DescripcionTributos = new FEPE_Standard_BaseList<DescripcionTributo>(10, Constantes.CSComma);
            ServiciosHospedajes = new FEPE_Standard_BaseList<ServicioHospedaje>(11, Constantes.CSComma);
            Items = new FEPE_Standard_BaseList<Item_Factura>(12, Constantes.CSComma);
            Traslados = new FEPE_Standard_BaseList<TrasladoBienes>(13, Constantes.CSComma);
            Anticipos = new FEPE_Standard_BaseList<Segments.Anticipo>(14, Constantes.CSComma);
            InfoAdicional = new FEPE_Standard_BaseList<InformacionAdicional>(15, Constantes.CSComma);
            InfoDetracciones = new FEPE_Standard_BaseList<InformacionDetracciones>(16, Constantes.CSComma);
            DeduccionesPersonaNatural = new FEPE_Standard_BaseList<DPN>(17, Constantes.CSComma);
        }
        public override string GetText()
        {
            // This call must come before base.GetText so the hidden fields are already flagged
            // when the text is built.
            InvoiceBehavior();

            return base.GetText();
        }
        void InvoiceBehavior()
        {
            UNB2.SumatoriaDescuentosItemsMasGlobal.Visible = false;
            UNB2.HoraEmisionNotas.Visible = false;
            UNB2.CodigoLocalAnexoNotas.Visible = false;

            // i runs from 1 to Count inclusive and is passed to GetElement unchanged. A null
            // result is skipped instead of being dereferenced.
            for (int i = 1; i <= Items.Count; i++)
            {
                Item_Factura item = Items.GetElement(i);
                if(item != null)
                    item.Item.InformacionAdicional.Visible = false;
            }



        }
    }
}
