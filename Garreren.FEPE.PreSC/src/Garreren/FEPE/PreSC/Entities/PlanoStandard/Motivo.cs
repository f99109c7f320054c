/*
 * Defines the reason record tagged "MOT" with three elements at positions 1 to 3: a reference
 * document number of up to 13 characters, a code of up to two characters and a description of up
 * to 250.
 */
using Garreren.FEPE.PreSC.Entities.PlanoStandard.Elements;

namespace Garreren.FEPE.PreSC.Entities.PlanoStandard
{
    public class Motivo : FEPE_Standard_Base
    {
        [FEPE_Element_Data(Name = "Número de documento de la referencia")]
        public FEPE_StringElement NumeroDocumento     { get; set; }
        [FEPE_Element_Data(Name = "Clasificación de motivo de emisión de las notas débito y créditos")]
        public FEPE_StringElement CodigoMotivo        { get; set; }
        [FEPE_Element_Data(Name = "Motivo")]
        public FEPE_StringElement Descripcion         { get; set; }

        /// <summary>
        /// All three elements receive true as third argument. Each pattern still accepts the empty
        /// string, because its length range starts at zero.
        /// </summary>
        public Motivo()
        {

            this.Identifier = "MOT";
            
            NumeroDocumento = new FEPE_StringElement(
                                1,
                                "^.{0,13}$",
                                true
                                );

            CodigoMotivo = new FEPE_StringElement(
                                2,
                                "^.{0,2}$",
                                true
                                );
           
            Descripcion = new FEPE_StringElement(
                                3,
                                "^.{0,250}$",
                                true
                                );

      



               
        }


    }
}
