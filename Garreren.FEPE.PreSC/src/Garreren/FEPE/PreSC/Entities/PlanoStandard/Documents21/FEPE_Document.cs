/*
 * Models a document as one CAB header plus ordered lists of segments, each exposed as a settable
 * property. Callers fill the lists through the Add methods, which number each segment within its
 * own list before appending it. GetText then validates the document and asks the base class to
 * join its items into the output text, one per line.
 */
using Garreren.FEPE.PreSC.Entities.PlanoStandard.Elements;
using Garreren.FEPE.PreSC.Entities.PlanoStandard.Segments21;
using Common.Entities;
using CAB = Garreren.FEPE.PreSC.Entities.PlanoStandard.Segments21.CAB;

namespace Garreren.FEPE.PreSC.Entities.PlanoStandard.Documents21
{
    public class FEPE_Document : FEPE_Standard_Base
    {
        public CAB CAB
        {
            get;
            set;
        }

        public FEPE_Standard_BaseList<EMI> EMI
        {
            get;
            set;
        }

        public FEPE_Standard_BaseList<DEL> DEL
        {
            get;
            set;
        }

        public FEPE_Standard_BaseList<REC> REC
        {
            get;
            set;
        }

        public FEPE_Standard_BaseList<Segments21.REB> REB
        {
            get;
            set;
        }

        public FEPE_Standard_BaseList<Segments21.OCA> OCA
        {
            get;
            set;
        }

        public FEPE_Standard_BaseList<Nota> NOT
        {
            get;
            set;
        }

        public FEPE_Standard_BaseList<Leyenda> LEY
        {
            get;
            set;
        }

        public FEPE_Standard_BaseList<REM> REM
        {
            get;
            set;
        }

        public FEPE_Standard_BaseList<REF> REF
        {
            get;
            set;
        }

        public FEPE_Standard_BaseList<IMP> IMP
        {
            get;
            set;
        }

        public FEPE_Standard_BaseList<ITE> ITE
        {
            get;
            set;
        }

        public FEPE_Standard_BaseList<FDP> FDP
        {
            get;
            set;
        }

        public FEPE_Document()
        {
        }

        public FEPE_Document(int order, string separator) : base(order, separator)
        {
        }

        /// <summary>
        /// Validate runs before any text is built, so text is produced only once it returns. The
        /// items are joined with the CSCRLF constant as the separator.
        /// </summary>
        public override string GetText()
        {
            Validate();
            return base.GetItemsString(Common.Constantes.CSCRLF);
        }
        
        /// <summary>
        /// Order is one-based within the EMI list: with two emitters already present, the next one
        /// gets Order 3. The list must already be assigned, because Count is read on it; the other
        /// Add methods follow the same pattern.
        /// </summary>
        public void AddEmisor(EMI emi)
        {
            emi.Order = (this.EMI.Count + 1);
            this.EMI.AddElement(emi);
        }

        public void AddDireccionEntrega(DEL del)
        {
            del.Order = this.DEL.Count + 1;
            this.DEL.AddElement(del);
        }

        public void AddReceptor(REC rec)
        {
            rec.Order = this.REC.Count + 1;
            this.REC.AddElement(rec);
        }

        public void AddOpcional(REB reb)
        {
            reb.Order = this.REB.Count + 1;
            this.REB.AddElement(reb);
        }

        public void AddAdquiriente(OCA oca)
        {
            oca.Order = this.OCA.Count + 1;
            this.OCA.AddElement(oca);
        }

        /// <summary>
        /// Notes, like legends below, also have their separator forced to "|", which overwrites any
        /// value the caller set.
        /// </summary>
        public void AddNota(Nota not)
        {
            not.Order = this.NOT.Count + 1;
            not.Separator = "|";
            this.NOT.AddElement(not);
        }

        public void AddLeyenda(Leyenda ley)
        {
            ley.Order = this.LEY.Count + 1;
            ley.Separator = "|";
            this.LEY.AddElement(ley);
        }

        public void AddGuiaRemision(REM rem)
        {
            rem.Order = this.REM.Count + 1;
            this.REM.AddElement(rem);
        }

        public void AddReferencia(REF Ref)
        {
            Ref.Order = this.REF.Count + 1;
            this.REF.AddElement(Ref);
        }

        public void AddImpuesto(IMP imp)
        {
            imp.Order = this.IMP.Count + 1;
            this.IMP.AddElement(imp);
        }

        /// <summary>
        /// Unlike the other Add methods, this one keeps whatever Order the caller gave the segment.
        /// </summary>
        public void AddFormaDePago(FDP fdp)
        {
            this.FDP.AddElement(fdp);
        }

    }
}
