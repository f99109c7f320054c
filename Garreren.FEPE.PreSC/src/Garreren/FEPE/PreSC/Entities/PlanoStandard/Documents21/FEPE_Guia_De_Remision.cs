/*
 * Assembles a pipe-separated despatch document. The constructor fills CAB and positions 4 to 12,
 * while the note and reference lists (positions 2 and 3) are created only when AddNota or AddREF
 * first runs. GetText calls ValidateDocumentRulesByData before base.GetText. That validation can
 * throw, adjusts requirement flags on DEA, DEB and TPV based on the transfer reason and transport
 * mode, and drops PRO entirely when all of its fields are empty. Because the validation mutates
 * this object, the adjusted flags and a nulled PRO persist after GetText returns.
 */
using Garreren.FEPE.PreSC.Entities.PlanoStandard.Elements;
using Garreren.FEPE.PreSC.Entities.PlanoStandard.Segments21.DespatchAdvice;
using Common.Entities;

namespace Garreren.FEPE.PreSC.Entities.PlanoStandard.Documents21
{
    public class FEPE_Guia_De_Remision : FEPE_Document
    {
        private const string SEPARATOR = "|";
        /// <summary>
        /// These codes are compared against DEA.MotivoTraslado and DEB.ModalidadTraslado in the
        /// validation below.
        /// </summary>
        private const string MOTIVO_TRASLADO_IMPORTACION = "08";
        private const string TRANSPORTE_PUBLICO = "01";
        private const string TRANSPORTE_PRIVADO = "02";

        /// <summary>
        /// The new modifier hides the base members of the same name. Code that reaches this object
        /// through a FEPE_Document reference sees the base members, not these.
        /// </summary>
        public new CAB CAB { get; private set; }
        public new FEPE_Standard_BaseList<Nota> NOT { get; private set; }
        public new FEPE_Standard_BaseList<REF> REF { get; private set; }
        public FEPE_Standard_BaseList<DAM> DAM { get; private set; }
        public REM REM { get; private set; }
        public DES DES { get; private set; }
        public PRO PRO { get; private set; }
        public DEA DEA { get; private set; }
        public FEPE_Standard_BaseList<DEB> DEB { get; private set; }
        public DDP DDP { get; private set; }
        public FEPE_Standard_BaseList<TPV> TPV { get; private set; }
        public FEPE_Standard_BaseList<ITE> ITE { get; private set; }

        public FEPE_Guia_De_Remision()
        {
            CAB = new CAB(1, SEPARATOR, true);
            // DAM is created here, empty, so the rules below look at its count.
            DAM = new FEPE_Standard_BaseList<DAM>(4, SEPARATOR, false);
            REM = new REM(5, SEPARATOR, true);
            DES = new DES(6, SEPARATOR, true);
            PRO = new PRO(7, SEPARATOR, false);
            DEA = new DEA(8, SEPARATOR, false);
            DEB = new FEPE_Standard_BaseList<DEB>(9, SEPARATOR, true);
            DDP = new DDP(10, SEPARATOR, true);
            TPV = new FEPE_Standard_BaseList<TPV>(11, SEPARATOR, true);
            ITE = new FEPE_Standard_BaseList<ITE>(12, SEPARATOR, true);
        }

        public override string GetText()
        {
            ValidateDocumentRulesByData();
            return base.GetText();
        }
        public void AddNota(Nota not)
        {
            // The list is created at position 2 on the first note. Each note gets a 1-based Order
            // and has its separator forced to "|".
            if (NOT == null) NOT = new FEPE_Standard_BaseList<Nota>(2, SEPARATOR, false);
            not.Order = NOT.Count + 1;
            not.Separator = SEPARATOR;
            NOT.AddElement(not);
        }

        public void AddREF(REF Ref)
        {
            // Unlike AddNota, this leaves the reference's Order and Separator exactly as the
            // caller set them.
            if (REF == null) REF = new FEPE_Standard_BaseList<REF>(3, SEPARATOR, false);
            REF.AddElement(Ref);
        }

        public void AddDAM(DAM dam)
        {
            if (DAM == null) DAM = new FEPE_Standard_BaseList<DAM>(4, SEPARATOR, false);
            DAM.AddElement(dam);
        }

        private void ValidateDocumentRulesByData()
        {
            // An import transfer with no DAM entries throws EntityMappingException before any flag
            // is changed.
            if (DEA.MotivoTraslado.Value == MOTIVO_TRASLADO_IMPORTACION && DAM.Count == 0)
            {
                throw new Exceptions.EntityMappingException("La sección DAM es obligatoria");
            }

            // For imports, the bundle and pallet count becomes required on DEA.
            if (DEA.MotivoTraslado.Value == MOTIVO_TRASLADO_IMPORTACION) DEA.NumeroBultosPallets.IsRequeried = true;

            int deb = DEB.Count;

            // Only the first DEB entry is read, and it is read unconditionally, so DEB is expected
            // to hold at least one entry. Public transport makes the carrier delivery date
            // required, private transport makes the start date required, and any other value
            // leaves both flags alone.
            if (DEB.GetElement(1).ModalidadTraslado.Value == TRANSPORTE_PUBLICO) DEB.GetElement(1).FechaEntregaBienesTransportista.IsRequeried = true;
            else if (DEB.GetElement(1).ModalidadTraslado.Value == TRANSPORTE_PRIVADO) DEB.GetElement(1).FechaInicioTraslado.IsRequeried = true;

            // Entries 2 through deb get their mode and both dates marked not required. For deb =
            // 3, x takes the values 2 and 3. With a single entry the block is skipped.
            if (deb >= 2)
            {
                int i = 2;
                for (int x = i; x < deb + 1; x++)
                {
                    DEB.GetElement(x).ModalidadTraslado.IsRequeried = false;
                    DEB.GetElement(x).FechaEntregaBienesTransportista.IsRequeried = false;
                    DEB.GetElement(x).FechaInicioTraslado.IsRequeried = false;
                }
            }

            int tpv = TPV.Count;

            if (tpv >= 1)
            {
                // For imports, only the first TPV entry has its container number made required.
                if (DEA.MotivoTraslado.Value == MOTIVO_TRASLADO_IMPORTACION) TPV.GetElement(1).NumeroContenedor.IsRequeried = true;

                // From the second TPV entry onward, all eight vehicle and driver fields are marked
                // not required. With tpv = 1 the loop does not run.
                int i = 2;
                for (int x = i; x < tpv + 1; x++)
                {
                    TPV.GetElement(x).NumeroDocumentoIdentidad.IsRequeried = false;
                    TPV.GetElement(x).TipoDocumentoIdentidad.IsRequeried = false;
                    TPV.GetElement(x).Denominacion.IsRequeried = false;
                    TPV.GetElement(x).PlacaVehiculo.IsRequeried = false;
                    TPV.GetElement(x).NumeroDocumentoIdentidadConductor.IsRequeried = false;
                    TPV.GetElement(x).TipoDocumentoIdentidadConductor.IsRequeried = false;
                    TPV.GetElement(x).PlacaVehiculoSecundario.IsRequeried = false;
                    TPV.GetElement(x).NumeroContenedor.IsRequeried = false;
                }
            }

            // PRO is discarded only when all eleven listed fields are null or empty. Once it is
            // null, the null check skips this test on later calls, and callers reading PRO get
            // null.
            if (PRO != null &&
                string.IsNullOrEmpty(PRO.NumeroDocumentoIdentidad.Value) &&
                string.IsNullOrEmpty(PRO.TipoDocumentoIdentidad.Value) &&
                string.IsNullOrEmpty(PRO.Denominacion.Value) &&
                string.IsNullOrEmpty(PRO.CorreoElectronico.Value) &&
                string.IsNullOrEmpty(PRO.CodigoUbigueo.Value) &&
                string.IsNullOrEmpty(PRO.Direccion.Value) &&
                string.IsNullOrEmpty(PRO.Urbanizacion.Value) &&
                string.IsNullOrEmpty(PRO.Departamento.Value) &&
                string.IsNullOrEmpty(PRO.Provincia.Value) &&
                string.IsNullOrEmpty(PRO.Distrito.Value) &&
                string.IsNullOrEmpty(PRO.CodigoPais.Value))
            {
                PRO = null;
            }
        }

    }
}
