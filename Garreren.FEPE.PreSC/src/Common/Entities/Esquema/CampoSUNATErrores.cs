/*
 * List of per-field error groups whose Add and AddRange overloads skip null or empty input before
 * storing.
 */
using System.Collections.Generic;

namespace Common.Entities.Esquema
{
    public class CampoSUNATErrores : List<CampoSUNATError>
    {
        public bool TieneErrores { get { return Count > 0; } }

        public void Add(CampoSUNAT campo, string error)
        {
            // Returns only when both the field and the message are missing; a null field with a
            // message still records an error, and a blank message with a field is stored as is.
            if (campo == null && string.IsNullOrWhiteSpace(error)) return;
            CampoSUNATError cSUNATError = new CampoSUNATError();
            cSUNATError.Campo = campo;
            cSUNATError.Errores.Add(new CampoSUNATErrorData(error));

            this.Add(cSUNATError);
        }

        public void Add(CampoSUNATError error)
        {
            if (error == null) return;
            base.Add(error);
        }

        public void AddRange(IEnumerable<CampoSUNATError> errores)
        {
            // Unlike Add, this also drops groups with no field or no messages.
            foreach (var item in errores)
                if (item != null && item.Campo != null && item.Errores.Count > 0)
                    base.Add(item);
        }
    }
}
