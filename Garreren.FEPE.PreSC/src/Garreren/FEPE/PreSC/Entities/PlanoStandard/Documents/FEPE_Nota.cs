/*
 * Builds a note document as a set of sections, each given an Order that fixes its place in the
 * output, and hides fields that do not belong in a note just before rendering. The constructor
 * creates every section with Orders 1 to 11. GetText then calls NoteBehavior, which sets Visible
 * to false on header fields and on fields inside items, references, guides and taxes, and only
 * then hands off to the inherited rendering. This order matters because visibility is read while
 * the text is built.
 */
using Common;
using Garreren.FEPE.PreSC.Entities.PlanoStandard.Elements;
using Garreren.FEPE.PreSC.Entities.PlanoStandard.Segments;
using Common.Entities;

namespace Garreren.FEPE.PreSC.Entities.PlanoStandard.Documents
{
    public class FEPE_Nota : FEPE_Document
    {
        public FEPE_Standard_BaseList<Motivo> Motivos { get; set; }
        public FEPE_Standard_BaseList<DocumentoReferencia> DocumentosReferencia { get; set; }
        public FEPE_Standard_BaseList<Item_Nota> Items { get; set; }
        /// <summary>
        /// Motivos takes Order 3 ahead of Notas, and DocumentosReferencia sits at 7 between the
        /// additional references and the discounts. These values must stay distinct, because
        /// sections are keyed by Order.
        /// </summary>
        public FEPE_Nota()
        {
            UNB1 = new UNB1(1, Constantes.CSPlus);
            UNB2 = new UNB2(FEPE_Document_Enums.Tipo_Documento.Nota_Debito_08, 2, Constantes.CSPlus);
            Motivos = new FEPE_Standard_BaseList<Motivo>(3, Constantes.CSComma);
            Notas = new FEPE_Standard_BaseList<Nota>(4, Constantes.CSComma);
            Guias = new FEPE_Standard_BaseList<GuiaRemision>(5, Constantes.CSComma);
            ReferenciasAdicionales = new FEPE_Standard_BaseList<ReferenciaAdicional>(6, Constantes.CSComma);
            DocumentosReferencia = new FEPE_Standard_BaseList<DocumentoReferencia>(7, Constantes.CSComma);
            Descuentos = new FEPE_Standard_BaseList<Descuento>(8, Constantes.CSComma);
            Impuestos = new FEPE_Standard_BaseList<ImpuestoDocumento>(9, Constantes.CSComma);
            Tributos = new FEPE_Standard_BaseList<Tributo>(10, Constantes.CSComma);
            Items = new FEPE_Standard_BaseList<Item_Nota>(11, Constantes.CSComma);
        }
        /// <summary>
        /// NoteBehavior runs on every call and never restores visibility, so repeated renders hide
        /// the same fields again and produce the same layout.
        /// </summary>
        public override string GetText()
        {
            NoteBehavior();
            return base.GetText();
        }

        /// <summary>
        /// Hides fields that apply only to invoices; each hidden field also removes its separator
        /// from the line.
        /// </summary>
        public void NoteBehavior()
        {
            UNB2.PerfilFactura.Visible = false;
            UNB2.FechaVencimiento.Visible = false;
            UNB2.CondicionesPago.Visible = false;
            UNB2.DireccionReceptor.Visible = false;
            UNB2.TotalDescuentos.Visible = false;
            UNB2.TipoOperacion.Visible = false;
            UNB2.Codigo_FISE.Visible = false;
            UNB2.Valor_FISE.Visible = false;
            UNB2.UrbanizacionUsuario.Visible = false;
            UNB2.ProvinciaUsuario.Visible = false;
            UNB2.CodigoUbigeoUsuario.Visible = false;
            UNB2.DepartamentoUsuario.Visible = false;
            UNB2.DistritoUsuario.Visible = false;
            UNB2.CodigoPaisUsuario.Visible = false;
            UNB2.Incoterm.Visible = false;
            UNB2.HoraEmisionFactura.Visible = false;
            UNB2.CodigoLocalAnexoFactura.Visible = false;

            // Null elements are skipped; any other exception from these loops is swallowed, so later
            // lists may stay visible and the header changes above still stand.
            try
            {
                for (int i = 1; i <= Items.Count; i++)
                {
                    // As in the invoice, a missing item is skipped so the loops that follow still run.
                    var itemNota = Items.GetElement(i);
                    // Each level is checked for null, so an item without a plate-number field is
                    // left as it is.
                    if (itemNota != null && itemNota.Item != null && itemNota.Item.NumeroPlacaVehiculo != null)
                        itemNota.Item.NumeroPlacaVehiculo.Visible = false;
                }

                // Additional references and guides are both walked by position from 1 to Count,
                // and only their issue-date field is hidden.
                for (int i = 1; i <= ReferenciasAdicionales.Count; i++)
                {
                    var referencia = ReferenciasAdicionales.GetElement(i);
                    if (referencia != null && referencia.FechaEmision != null)
                        referencia.FechaEmision.Visible = false;
                }

                for (int i = 1; i <= Guias.Count; i++)
                {
                    var guia = Guias.GetElement(i);
                    if (guia != null && guia.FechaEmision != null)
                        guia.FechaEmision.Visible = false;
                }

                // Each of the three tax fields has its own null check, so a missing one does not
                // keep the others from being hidden. A null tax entry is passed over with
                // continue.
                for (int i = 1; i <= Tributos.Count; i++)
                {
                    var tributo = Tributos.GetElement(i);
                    if (tributo == null)
                        continue;
                    if (tributo.BaseImponiblePercepcion != null)
                        tributo.BaseImponiblePercepcion.Visible = false;
                    if (tributo.PorcentajeDetraccion != null)
                        tributo.PorcentajeDetraccion.Visible = false;
                    if (tributo.CodigoRegimenPercepcion != null)
                        tributo.CodigoRegimenPercepcion.Visible = false;
                }
            }
            catch
            { }
        }

    }
}
