/*
 * Assembles a pipe-separated note document. Its positions 1 to 14 place MOT and DOC right after
 * CAB, ahead of the issuer and receiver segments. Add methods give each element a 1-based Order
 * from the list's current count. GetText runs NoteBehavior, which clears requirement flags on
 * several CAB fields, on every DEL entry's issuer location fields, on item tax lines that have a
 * SistemaISC, and on every item's TRA entries, and then calls base.GetText.
 */
using Garreren.FEPE.PreSC.Entities.PlanoStandard.Elements;
using Garreren.FEPE.PreSC.Entities.PlanoStandard.Segments21;
using Common.Entities;

namespace Garreren.FEPE.PreSC.Entities.PlanoStandard.Documents21
{
    public class FEPE_Nota : FEPE_Document
    {
        private const string SEPARATOR = "|";

        public FEPE_Standard_BaseList<MOT> MOT { get; private set; }
        public FEPE_Standard_BaseList<DOC> DOC { get; private set; }
        public FEPE_Standard_BaseList<ITE_Nota> ITE { get; private set; }

        public FEPE_Standard_BaseList<DTR> DTR { get; set; }

        public FEPE_Nota() : base()
        {
            CAB = new CAB(1, SEPARATOR, true);
            MOT = new FEPE_Standard_BaseList<MOT>(2, SEPARATOR, true);
            // DOC passes false explicitly, whereas lists such as DEL leave the third argument out.
            DOC = new FEPE_Standard_BaseList<DOC>(3, SEPARATOR, false);
            EMI = new FEPE_Standard_BaseList<EMI>(4, SEPARATOR, true);
            DEL = new FEPE_Standard_BaseList<DEL>(5, SEPARATOR);
            REC = new FEPE_Standard_BaseList<REC>(6, SEPARATOR, true);
            NOT = new FEPE_Standard_BaseList<Nota>(7, SEPARATOR);
            LEY = new FEPE_Standard_BaseList<Leyenda>(8, SEPARATOR, true);
            REM = new FEPE_Standard_BaseList<REM>(9, SEPARATOR);
            REF = new FEPE_Standard_BaseList<REF>(10, SEPARATOR);
            IMP = new FEPE_Standard_BaseList<IMP>(11, SEPARATOR, true);
            FDP = new FEPE_Standard_BaseList<FDP>(12, SEPARATOR);
            ITE = new FEPE_Standard_BaseList<ITE_Nota>(13, SEPARATOR, true);
            DTR = new FEPE_Standard_BaseList<DTR>(14, SEPARATOR);
        }

        public void AddDetraccion(DTR dtr)
        {
            dtr.Order = DTR.Count + 1;
            DTR.AddElement(dtr);
        }

        public override string GetText()
        {
            NoteBehavior();
            return base.GetText();
        }

        private void NoteBehavior()
        {
            // These CAB flags are cleared on every GetText call, whatever their values.
            CAB.TotalValorVenta.IsRequeried = false;
            CAB.TotalPrecioVenta.IsRequeried = false;
            CAB.ImporteTotalDescuentos.IsRequeried = false;
            CAB.OrdenCompra.IsRequeried = false;
            CAB.CondicionesPago.IsRequeried = false;
            CAB.FechaVencimiento.IsRequeried = false;
            CAB.TipoOperacion.IsRequeried = false;
            CAB.TotalAnticipos.IsRequeried = false;
            CAB.INCOTERM.IsRequeried = false;

            // The catch swallows any exception from the loops. A failure partway leaves the
            // earlier flags cleared and the later ones untouched, and GetText still goes on to
            // base.GetText.
            try
            {
                // Every DEL entry has all seven of its issuer location fields marked not required.
                for (int e = 1; e <= DEL.Count; e++)
                {
                    DEL.GetElement(e).CodigoUbigeoEmisor.IsRequeried = false;
                    DEL.GetElement(e).DireccionEmisor.IsRequeried = false;
                    DEL.GetElement(e).UrbanizacionEmisor.IsRequeried = false;
                    DEL.GetElement(e).DepartamentoEmisor.IsRequeried = false;
                    DEL.GetElement(e).ProvinciaEmisor.IsRequeried = false;
                    DEL.GetElement(e).DistritoEmisor.IsRequeried = false;
                    DEL.GetElement(e).CodigoPaisEmisor.IsRequeried = false;
                }

                for (int i = 1; i <= ITE.Count; i++)
                {
                    //VALIDA ATTR CONDICION
                    for (int ii = 1; ii <= ITE.GetElement(i).IIM.Count; ii++)
                    {
                        // Same rule as on invoices: a non-empty SistemaISC makes TipoAfectacionIGV
                        // not required on that tax line.
                        if (!string.IsNullOrEmpty(ITE.GetElement(i).IIM.GetElement(ii).SistemaISC.Value)) ITE.GetElement(i).IIM.GetElement(ii).TipoAfectacionIGV.IsRequeried = false;
                    }
                }

                // Every TRA entry of every item has these seven fields cleared, whatever their
                // contents.
                for (int i = 1; i <= ITE.Count; i++)
                {
                    for (int ii = 1; ii <= ITE.GetElement(i).TRA.Count; ii++)
                    {
                        ITE.GetElement(i).TRA.GetElement(ii).HoraInicio.IsRequeried = false;
                        ITE.GetElement(i).TRA.GetElement(ii).FechaDescarga.IsRequeried = false;
                        ITE.GetElement(i).TRA.GetElement(ii).CantidadEspecieVendida.IsRequeried = false;
                        ITE.GetElement(i).TRA.GetElement(ii).NumeroDiasPermanencia.IsRequeried = false;
                        ITE.GetElement(i).TRA.GetElement(ii).FormaPago.IsRequeried = false;
                        ITE.GetElement(i).TRA.GetElement(ii).NumeroAutorizacionTransaccion.IsRequeried = false;
                        ITE.GetElement(i).TRA.GetElement(ii).FechaPagoFin.IsRequeried = false;
                    }
                }
            }
            catch { }
        }

        public void AddMotivo(MOT mot)
        {
            // The first reason added gets Order 1 and the next gets 2.
            mot.Order = MOT.Count + 1;
            MOT.AddElement(mot);
        }

        public void AddReferencia(DOC doc)
        {
            doc.Order = DOC.Count + 1;
            DOC.AddElement(doc);
        }


        public void AddItem(ITE_Nota ITE_Nota)
        {
            ITE_Nota.Order = ITE.Count + 1;
            // NumeroItem repeats the new Order as text, so the second item added carries "2".
            ITE_Nota.ITE.NumeroItem.Value = ITE_Nota.Order.ToString();
            ITE.AddElement(ITE_Nota);
        }
    }
}
