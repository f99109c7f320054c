/*
 * Assembles a pipe-separated invoice out of ordered segment lists. The constructor fills the base
 * document's slots and this class's extra lists, giving each a position number and the "|"
 * separator. The Add methods number each element as the list's current count plus one before
 * appending it, so elements come out 1-based in the order they were added. GetText first clears
 * one requirement flag on qualifying item tax lines and then hands off to the base output.
 */
using Garreren.FEPE.PreSC.Entities.PlanoStandard.Elements;
using Garreren.FEPE.PreSC.Entities.PlanoStandard.Segments21;
using Common.Entities;

namespace Garreren.FEPE.PreSC.Entities.PlanoStandard.Documents21
{
    public class FEPE_Factura : FEPE_Document
    {
        private const string SEPARATOR = "|";

        public FEPE_Standard_BaseList<CYD> CYD { get; private set; }
        public FEPE_Standard_BaseList<ITE_Factura> ITE { get; private set; }
        public FEPE_Standard_BaseList<INA> INA { get; private set; }
        public FEPE_Standard_BaseList<BGR> BGR { get; private set; }
        public FEPE_Standard_BaseList<ANT> ANT { get; private set; }
        /// <summary>
        /// Unlike the other extra lists, DTR has a public setter, so a caller can swap in another
        /// list, and AddDetraccion then numbers and appends into that replacement.
        /// </summary>
        public FEPE_Standard_BaseList<DTR> DTR { get; set; }

        public FEPE_Factura() : base()
        {
            // Positions run 1 to 18 in declaration order. CYD through DTR (12 to 18) are the lists
            // this class adds beyond the base slots. Some calls pass a third argument of true and
            // the rest leave it out.
            CAB = new CAB(1, SEPARATOR, true);
            EMI = new FEPE_Standard_BaseList<EMI>(2, SEPARATOR, true);
            DEL = new FEPE_Standard_BaseList<DEL>(3, SEPARATOR);
            REC = new FEPE_Standard_BaseList<REC>(4, SEPARATOR, true);
            REB = new FEPE_Standard_BaseList<REB>(5, SEPARATOR);
            OCA = new FEPE_Standard_BaseList<OCA>(6, SEPARATOR);
            NOT = new FEPE_Standard_BaseList<Nota>(7, SEPARATOR);
            LEY = new FEPE_Standard_BaseList<Leyenda>(8, SEPARATOR, true);
            REM = new FEPE_Standard_BaseList<REM>(9, SEPARATOR);
            REF = new FEPE_Standard_BaseList<REF>(10, SEPARATOR);
            IMP = new FEPE_Standard_BaseList<IMP>(11, SEPARATOR, true);
            CYD = new FEPE_Standard_BaseList<CYD>(12, SEPARATOR);
            FDP = new FEPE_Standard_BaseList<FDP>(13, SEPARATOR);
            ITE = new FEPE_Standard_BaseList<ITE_Factura>(14, SEPARATOR, true);
            INA = new FEPE_Standard_BaseList<INA>(15, SEPARATOR);
            BGR = new FEPE_Standard_BaseList<BGR>(16, SEPARATOR);
            ANT = new FEPE_Standard_BaseList<ANT>(17, SEPARATOR);
            DTR = new FEPE_Standard_BaseList<DTR>(18, SEPARATOR);
        }

        public void AddCargoDescuento(CYD cyd)
        {
            // Order comes from the count before appending, so with two CYD entries already present
            // the next one gets Order 3.
            cyd.Order = CYD.Count + 1;
            CYD.AddElement(cyd);
        }

        public void AddItem(ITE_Factura ite_factura)
        {
            ite_factura.Order = ITE.Count + 1;
            // NumeroItem repeats Order as text, so the third item added carries "3". It has to be
            // set after Order is assigned, or it would take a stale value.
            ite_factura.ITE.NumeroItem.Value = ite_factura.Order.ToString();
            ITE.AddElement(ite_factura);
        }

        public void AddInformacionAdicional(INA ina)
        {
            ina.Order = INA.Count + 1;
            INA.AddElement(ina);
        }

        public void AddGuiaResumen(BGR bgr)
        {
            bgr.Order = BGR.Count + 1;
            BGR.AddElement(bgr);
        }

        public void AddAnticipo(ANT ant)
        {
            ant.Order = ANT.Count + 1;
            ANT.AddElement(ant);
        }

        public void AddDetraccion(DTR dtr)
        {
            dtr.Order = DTR.Count + 1;
            DTR.AddElement(dtr);
        }

        public override string GetText()
        {
            // FacturaBehavior runs first so its flag changes are already in place when
            // base.GetText runs.
            FacturaBehavior();
            return base.GetText();
        }
        
        private void FacturaBehavior()
        {
            // Both loops go from 1 to Count inclusive, matching the 1-based GetElement indexing
            // used throughout.
            for (int i = 1; i <= ITE.Count; i++)
            {
                //VALIDA ATTR CONDICION
                for (int ii = 1; ii <= ITE.GetElement(i).IIM.Count; ii++)
                {
                    // Any item tax line with a non-empty SistemaISC has TipoAfectacionIGV marked
                    // not required. Lines with an empty SistemaISC keep their flag. The flag is
                    // only ever cleared here, never restored, so it stays cleared on later GetText
                    // calls.
                    if (!string.IsNullOrEmpty(ITE.GetElement(i).IIM.GetElement(ii).SistemaISC.Value)) ITE.GetElement(i).IIM.GetElement(ii).TipoAfectacionIGV.IsRequeried = false;
                }
            }
        }
    }
}
