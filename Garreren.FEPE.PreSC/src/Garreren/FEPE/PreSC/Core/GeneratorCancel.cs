/*
 * Collects cancellation entries for one RUC and writes them out as a UTF-8 XML file. AddCancel
 * validates each entry and appends it. GenerateXml builds a Bajas object with GetCancelObject,
 * serializes it with GetXmlCancel and saves it under a unique name. At least one AddCancel call
 * must succeed before generating, or an exception is thrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using static Common.Constantes;
using Common.Support;
using Garreren.FEPE.PreSC.Exceptions;
using Garreren.FEPE.PreSC.Interface;

namespace Garreren.FEPE.PreSC.Core
{
    public class GeneratorCancel: IGeneratorCancel
    {
        public string Ruc { get; set; }

        private List<BajasComprobante> Cdps { get; set; } 
 
        public GeneratorCancel(string ruc)
        {
            Ruc = ruc;
        }

        public void AddCancel(CDP_TIPOS type, string serie, string number, string reason)
        {
            // The list is created before validation, so a rejected first entry still leaves an
            // empty list, and generation then fails for lack of entries.
            if (Cdps == null)
                Cdps = new List<BajasComprobante>();

            if(UtilsStrings.IsNullOrEmpty(reason))
                throw new ValidationException("Debe adicionar un motivo para la baja");

            if(UtilsStrings.IsNullOrEmpty(serie))
                throw new ValidationException("Debe adicionar un valor para la serie");

            int parsedNumber;
            // Zero, negative and non-integer numbers are rejected, but the original string is
            // stored, so "007" passes as 7 and is kept as "007".
            if(!int.TryParse(number, out parsedNumber) || !(parsedNumber > 0))
                throw new ValidationException("El número debe ser un entero positivo válido");

            // tipo is the enum's numeric value padded to two digits, so a value of 1 becomes "01".
            Cdps.Add(new BajasComprobante()
            {
                serie = serie,
                numero = number,
                motivo = reason,
                tipo = Convert.ToInt32(type).ToString("00"),
                numeroSpecified = true

            });
        }

        public void GenerateXml(string path)
        {
            if(!Directory.Exists(path))
                throw new ValidationException("No se encontró la ruta para exportar los archivos de bajas.");

            var cancels = GetCancelObject();
            var content = GetXmlCancel(cancels);

            var fileName = GetXmlFileName();
            SaveXml(content, Path.Combine(path, fileName));
        }

        public Bajas GetCancelObject()
        {
            if(Cdps == null || Cdps.Count == 0)
               throw new Exception("Debe adicionar comprobantes para generar el documento");

            var cancels = new Bajas();
            cancels.ruc = Ruc;
            cancels.Comprobantes = Cdps.ToArray();
            return cancels;
        }

        public string GetXmlCancel(Bajas cancels)
        {
            // Checks this generator's own entries rather than the Bajas object passed in.
            if (Cdps == null || Cdps.Count == 0)
                throw new Exception("Debe adicionar comprobantes para generar el documento");

            return ClassSerializer.Serialize(cancels, typeof(Bajas), Encoding.UTF8);
        }

        private void SaveXml(string xmlCancel, string pathFile)
        {
            try
            {
                File.WriteAllBytes(pathFile, Encoding.UTF8.GetBytes(xmlCancel));
            }
            catch (Exception)
            {
                throw new Exception("Error guardando el documento: Archivo: " + pathFile);
            }
        }

        private string GetXmlFileName()
        {
            // BAJAS, the RUC and a fresh GUID are joined by underscores, so repeated exports never
            // overwrite earlier files.
            return string.Format("{0}_{1}_{2}.xml", "BAJAS", Ruc, Guid.NewGuid());
        }
    }
}
