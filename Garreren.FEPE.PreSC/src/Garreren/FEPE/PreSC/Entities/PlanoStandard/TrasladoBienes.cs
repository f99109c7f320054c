/*
 * Defines the record tagged "TRA" for moving goods. Departure point fields sit at positions 1 to 7
 * and arrival point fields at 8 to 14. Vehicle, carrier and transport mode fields follow at 15 to
 * 22, then total gross weight and its unit at 23 and 24. The numbered comments above the
 * properties match the positions the constructor assigns. Every element gets false as third
 * argument, and all but TotalPesoBruto are checked only by length, so any characters pass within
 * the limit, the empty string included.
 */
using Garreren.FEPE.PreSC.Entities.PlanoStandard.Elements;

namespace Garreren.FEPE.PreSC.Entities.PlanoStandard
{
    public class TrasladoBienes : FEPE_Standard_Base
    {
        //1
       public FEPE_StringElement CodigoUbigeoPuntoPartida { get; set; }

        //2
        public FEPE_StringElement DireccionPuntoPartida { get; set; }

        //3
        public FEPE_StringElement UrbanizacionPuntoPartida { get; set; }

        //4
        public FEPE_StringElement ProvinciaPuntoPartida { get; set; }

        //5
        public FEPE_StringElement DepartamentoPuntoPartida { get; set; }

        //6
        public FEPE_StringElement DistritoPuntoPartida { get; set; }

        //7
        public FEPE_StringElement CodigoPaisPuntoPartida { get; set; }

        //8
        public FEPE_StringElement CodigoUbigeoPuntoLlegada { get; set; }

        //9
        public FEPE_StringElement DireccionPuntoLlegada { get; set; }

        //10
        public FEPE_StringElement UrbanizacionPuntoLlegada { get; set; }

        //11
        public FEPE_StringElement ProvinciaPuntoLlegada { get; set; }

        //12
        public FEPE_StringElement DepartamentoPuntoLlegada { get; set; }

        //13
        public FEPE_StringElement DistritoPuntoLlegada { get; set; }

        //14
        public FEPE_StringElement CodigoPaisPuntoLlegada { get; set; }

        //15
        public FEPE_StringElement PlacaVehiculoTransporte { get; set; }

        //16
        public FEPE_StringElement ConstanciaInscripcion { get; set; }

        //17
        public FEPE_StringElement MarcaVehiculo { get; set; }

        //18
        public FEPE_StringElement NumeroLicencia { get; set; }

        //19
        public FEPE_StringElement NumeroIdentificacionTransportista { get; set; }

        //20
        public FEPE_StringElement TipoDocumentoTransportista { get; set; }

        //21
        public FEPE_StringElement RazonSocialTransportista { get; set; }

        //22
        public FEPE_StringElement CodigoModalidadTransporte { get; set; }

        //23
        public FEPE_DecimalElement TotalPesoBruto { get; set; }

        //24
        public FEPE_StringElement CodigoUnidadMedida { get; set; }

        public TrasladoBienes()
        {
            
            this.Identifier = "TRA";

            // Ubigeo codes at 1 and 8 allow up to six characters. The pattern does not require
            // digits, so "15010A" passes as well as "150101".
            this.CodigoUbigeoPuntoPartida = new FEPE_StringElement(
                1,
                "^.{0,6}$",
                false);

            this.DireccionPuntoPartida = new FEPE_StringElement(
                2,
                "^.{0,100}$",
                false);

            // Urbanizacion fields are capped at 25 characters, shorter than the 30 allowed for
            // province, department and district.
            this.UrbanizacionPuntoPartida = new FEPE_StringElement(
                3,
                "^.{0,25}$",
                false);

            this.ProvinciaPuntoPartida = new FEPE_StringElement(
                4,
                "^.{0,30}$",
                false);

            this.DepartamentoPuntoPartida = new FEPE_StringElement(
                5,
                "^.{0,30}$",
                false);

            this.DistritoPuntoPartida = new FEPE_StringElement(
                6,
                "^.{0,30}$",
                false);

            // Country codes at 7 and 14 allow at most two characters, so "PE" fits and "PER" is
            // rejected.
            this.CodigoPaisPuntoPartida = new FEPE_StringElement(
                7,
                "^.{0,2}$",
                false);

            this.CodigoUbigeoPuntoLlegada = new FEPE_StringElement(
                8,
                "^.{0,6}$",
                false);

            this.DireccionPuntoLlegada = new FEPE_StringElement(
                9,
                "^.{0,100}$",
                false);

            this.UrbanizacionPuntoLlegada = new FEPE_StringElement(
                10,
                "^.{0,25}$",
                false);

            this.ProvinciaPuntoLlegada = new FEPE_StringElement(
                11,
                "^.{0,30}$",
                false);

            this.DepartamentoPuntoLlegada = new FEPE_StringElement(
                12,
                "^.{0,30}$",
                false);

            this.DistritoPuntoLlegada = new FEPE_StringElement(
                13,
                "^.{0,30}$",
                false);

            this.CodigoPaisPuntoLlegada = new FEPE_StringElement(
                14,
                "^.{0,2}$",
                false);

            // The plate field allows eight characters, the same limit TRB uses for its vehicle
            // plates.
            this.PlacaVehiculoTransporte = new FEPE_StringElement(
                15,
                "^.{0,8}$",
                false);

            this.ConstanciaInscripcion = new FEPE_StringElement(
                16,
                "^.{0,30}$",
                false);

            this.MarcaVehiculo = new FEPE_StringElement(
                17,
                "^.{0,30}$",
                false);

            this.NumeroLicencia = new FEPE_StringElement(
                18,
                "^.{0,16}$",
                false);

            // Carrier identification takes up to 11 characters, and its document type at position
            // 20 up to two.
            this.NumeroIdentificacionTransportista = new FEPE_StringElement(
                19,
                "^.{0,11}$",
                false);

            this.TipoDocumentoTransportista = new FEPE_StringElement(
                20,
                "^.{0,2}$",
                false);

            this.RazonSocialTransportista = new FEPE_StringElement(
                21,
                "^.{0,100}$",
                false);

            this.CodigoModalidadTransporte = new FEPE_StringElement(
                22,
                "^.{0,2}$",
                false);

            // Up to 15 integer digits and at most two decimals: "1250.75" and "0.5" match, while
            // "1250.755" and "1,250" do not. The empty string matches too.
            this.TotalPesoBruto = new FEPE_DecimalElement(
                23,
                "^\\d{0,15}([\\.]\\d{1,2})?$",
                false);

            // Unit code of up to three characters, the same limit as Item.UnidadMedida.
            this.CodigoUnidadMedida = new FEPE_StringElement(
                24,
                "^.{0,3}$",
                false);
        }
    }
}
